using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CommonLib.IO
{
    /// <summary>
    /// Ini 文件: SaveIniFile writes the public fields and properties of the derived object.
    /// Members of a simple type (string, number, bool, enum, DateTime) go as "key=value" under
    /// [TypeName]; a member that holds an object becomes its own [MemberName] section with that
    /// object's simple members.
    /// </summary>
    public class IniFile
    {
        protected string iniPath = string.Empty;

        public IniFile()
        {
        }

        public IniFile(string path)
        {
            iniPath = path;
        }

        /// <summary>
        /// Writes the file (an empty path takes the one given to the constructor); the folder is
        /// created when missing.
        /// </summary>
        public void SaveIniFile(string path)
        {
            if (string.IsNullOrEmpty(path)) path = iniPath;
            StringBuilder sb = new StringBuilder();
            List<KeyValuePair<string, object>> members = PublicMembers(this);

            var simple = members.Where(m => IsSimple(m.Value)).ToList();
            if (simple.Count > 0)
            {
                sb.AppendLine("[" + GetType().Name + "]");
                foreach (var m in simple) sb.AppendLine(m.Key + "=" + Text(m.Value));
            }
            foreach (var m in members.Where(m => m.Value != null && !IsSimple(m.Value)))
            {
                sb.AppendLine("[" + m.Key + "]");
                foreach (var inner in PublicMembers(m.Value).Where(i => IsSimple(i.Value)))
                {
                    sb.AppendLine(inner.Key + "=" + Text(inner.Value));
                }
            }

            DBCSVFile.CreateFolderOf(path);
            File.WriteAllText(path, sb.ToString(), Encoding.Default);
        }

        /// <summary>
        /// Public instance fields and readable properties (no indexers), in declaration order.
        /// </summary>
        private static List<KeyValuePair<string, object>> PublicMembers(object obj)
        {
            var list = new List<KeyValuePair<string, object>>();
            Type type = obj.GetType();
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                list.Add(new KeyValuePair<string, object>(f.Name, f.GetValue(obj)));
            }
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;
                list.Add(new KeyValuePair<string, object>(p.Name, p.GetValue(obj)));
            }
            return list;
        }

        private static bool IsSimple(object value)
        {
            if (value == null) return true;
            Type t = value.GetType();
            return t.IsPrimitive || t.IsEnum || value is string || value is decimal || value is DateTime;
        }

        private static string Text(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }
    }
}
