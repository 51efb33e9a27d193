using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CommonLib.Localization
{
    /// <summary>
    /// 界面翻译: the table Translate.csv in the working folder, one "key,text" a line. A key
    /// without an entry comes back as it is.
    /// </summary>
    public class Translate
    {
        private const string FileName = "Translate.csv";
        private Dictionary<string, string> table;

        public string GetTranslate(string key)
        {
            if (key == null) return null;
            if (table == null) table = Load();
            string text;
            return table.TryGetValue(key, out text) ? text : key;
        }

        private static Dictionary<string, string> Load()
        {
            var dic = new Dictionary<string, string>(StringComparer.Ordinal);
            if (!File.Exists(FileName)) return dic;
            foreach (string line in File.ReadAllLines(FileName, Encoding.UTF8))
            {
                int comma = line.IndexOf(',');
                if (comma <= 0) continue;
                dic[line.Substring(0, comma)] = line.Substring(comma + 1);
            }
            return dic;
        }
    }
}
