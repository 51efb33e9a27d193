using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CommonLib.IO
{
    /// <summary>
    /// 文件和目录的常用操作
    /// </summary>
    public static class CommonFile
    {
        /// <summary>
        /// Default folder of the models (one sub folder per model).
        /// </summary>
        private const string DefaultModelPath = ".\\mtp\\";

        /// <summary>
        /// Files of one folder (not its sub folders) whose name matches the pattern ("*.pattern").
        /// The match ignores case, so "*.XMLRecipe" also finds "a.xmlRecipe". A missing folder gives an empty list.
        /// </summary>
        public static List<FileInfo> GetAllFilesInDirectory(string dir, string pattern)
        {
            List<FileInfo> list = new List<FileInfo>();
            DirectoryInfo info = new DirectoryInfo(dir);
            if (!info.Exists) return list;

            Regex r = WildcardRegex(pattern);
            foreach (FileInfo file in info.GetFiles())
            {
                if (r.IsMatch(file.Name)) list.Add(file);
            }
            return list.OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// A file name pattern ("*.pattern", "a?.xml") as a regex that ignores case, as on Windows.
        /// </summary>
        internal static Regex WildcardRegex(string pattern)
        {
            return new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Deletes a folder with everything in it, read-only files included.
        /// </summary>
        public static void ForceDeleteDirectory(string dir)
        {
            DirectoryInfo info = new DirectoryInfo(dir);
            if (!info.Exists) return;
            foreach (FileSystemInfo item in info.GetFileSystemInfos("*", SearchOption.AllDirectories))
            {
                item.Attributes = FileAttributes.Normal;
            }
            info.Attributes = FileAttributes.Normal;
            info.Delete(true);
        }

        /// <summary>
        /// Creates the folder when it is missing; true when it exists afterwards.
        /// </summary>
        public static bool TestAndCreateDir(string dir)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                return Directory.Exists(dir);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The model folders under modelPath (an empty modelPath is set to .\mtp\).
        /// </summary>
        public static string[] LoadModelInfo(ref string modelPath)
        {
            if (string.IsNullOrEmpty(modelPath)) modelPath = DefaultModelPath;
            if (!Directory.Exists(modelPath)) return new string[0];
            return Directory.GetDirectories(modelPath).OrderBy(d => d, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>
        /// Full paths of the recipe files (*.xmlRecipe) of one model folder.
        /// </summary>
        public static string[] LoadXMLRecipeWithFullPathFromModelPath(string modelPath)
        {
            return GetAllFilesInDirectory(modelPath, "*.xmlRecipe").Select(f => f.FullName).ToArray();
        }
    }
}
