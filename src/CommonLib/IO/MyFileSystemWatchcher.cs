using System;
using System.IO;
using System.Text.RegularExpressions;

namespace CommonLib.IO
{
    /// <summary>
    /// 目录监视: a FileSystemWatcher that starts watching when it is created. The file name
    /// filter ("*.Pattern") ignores case, as on Windows, also where the file system does not.
    /// A folder that does not exist is not watched.
    /// </summary>
    public class MyFileSystemWatchcher : IDisposable
    {
        private readonly FileSystemWatcher watcher = new FileSystemWatcher();
        private readonly Regex filter;

        public event FileSystemEventHandler Changed;
        public event FileSystemEventHandler Created;
        public event FileSystemEventHandler Deleted;
        public event RenamedEventHandler Renamed;

        public MyFileSystemWatchcher(string path, string filter, NotifyFilters notifyFilters)
        {
            this.filter = new Regex("^" + Regex.Escape(filter).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
            watcher.Filter = "*";
            watcher.NotifyFilter = notifyFilters;
            watcher.IncludeSubdirectories = false;
            watcher.Changed += (s, e) => { if (Match(e.Name)) Changed?.Invoke(this, e); };
            watcher.Created += (s, e) => { if (Match(e.Name)) Created?.Invoke(this, e); };
            watcher.Deleted += (s, e) => { if (Match(e.Name)) Deleted?.Invoke(this, e); };
            watcher.Renamed += (s, e) => { if (Match(e.Name) || Match(e.OldName)) Renamed?.Invoke(this, e); };
            if (Directory.Exists(path))
            {
                watcher.Path = path;
                watcher.EnableRaisingEvents = true;
            }
        }

        public bool EnableRaisingEvents
        {
            get { return watcher.EnableRaisingEvents; }
            set { if (watcher.Path != string.Empty) watcher.EnableRaisingEvents = value; }
        }

        public void Start()
        {
            EnableRaisingEvents = true;
        }

        public void Stop()
        {
            EnableRaisingEvents = false;
        }

        public void Dispose()
        {
            watcher.EnableRaisingEvents = false;
            watcher.Dispose();
        }

        private bool Match(string name)
        {
            return name != null && filter.IsMatch(Path.GetFileName(name));
        }
    }
}
