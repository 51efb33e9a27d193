using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CommonLib.IO
{
    /// <summary>
    /// 目录监视: a FileSystemWatcher that starts watching when it is created. The file name
    /// filter ("*.Pattern") ignores case, as on Windows, also where the file system does not.
    /// A folder that does not exist is not watched.
    /// Created, Deleted and Renamed come from comparing the folder's matching files with the
    /// last look at them, so a rename is reported as Renamed also where the system watcher
    /// reports it as a delete and a create (Mono on Linux): one file gone and one new file of
    /// the same size and time is a rename. Changes made while stopped are not reported.
    /// </summary>
    public class MyFileSystemWatchcher : IDisposable
    {
        private readonly FileSystemWatcher watcher = new FileSystemWatcher();
        private readonly Regex filter;
        private readonly object snapLock = new object();
        private Dictionary<string, Tuple<long, DateTime>> snapshot = new Dictionary<string, Tuple<long, DateTime>>();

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
            watcher.Created += (s, e) => Rescan();
            watcher.Deleted += (s, e) => Rescan();
            watcher.Renamed += (s, e) => Rescan();
            // the program writes Windows paths (".\mtp\A"); the system watcher takes them as they are
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (Directory.Exists(path))
            {
                watcher.Path = path;
                EnableRaisingEvents = true;
            }
        }

        public bool EnableRaisingEvents
        {
            get { return watcher.EnableRaisingEvents; }
            set
            {
                if (watcher.Path == string.Empty) return;
                if (value && !watcher.EnableRaisingEvents)
                {
                    lock (snapLock) snapshot = Scan();
                }
                watcher.EnableRaisingEvents = value;
            }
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

        /// <summary>
        /// Name, size and time of each matching file of the folder.
        /// </summary>
        private Dictionary<string, Tuple<long, DateTime>> Scan()
        {
            var files = new Dictionary<string, Tuple<long, DateTime>>();
            foreach (FileInfo info in new DirectoryInfo(watcher.Path).GetFiles())
            {
                if (Match(info.Name)) files[info.Name] = Tuple.Create(info.Length, info.LastWriteTimeUtc);
            }
            return files;
        }

        private void Rescan()
        {
            var events = new List<FileSystemEventArgs>();
            lock (snapLock)
            {
                Dictionary<string, Tuple<long, DateTime>> now;
                try
                {
                    now = Scan();
                }
                catch (IOException)
                {
                    // the folder itself is gone
                    return;
                }
                List<string> gone = snapshot.Keys.Where(k => !now.ContainsKey(k)).ToList();
                List<string> added = now.Keys.Where(k => !snapshot.ContainsKey(k)).ToList();
                if (gone.Count == 1 && added.Count == 1 && snapshot[gone[0]].Equals(now[added[0]]))
                {
                    events.Add(new RenamedEventArgs(WatcherChangeTypes.Renamed, watcher.Path, added[0], gone[0]));
                }
                else
                {
                    events.AddRange(gone.Select(n => new FileSystemEventArgs(WatcherChangeTypes.Deleted, watcher.Path, n)));
                    events.AddRange(added.Select(n => new FileSystemEventArgs(WatcherChangeTypes.Created, watcher.Path, n)));
                }
                snapshot = now;
            }
            foreach (FileSystemEventArgs e in events)
            {
                if (e is RenamedEventArgs) Renamed?.Invoke(this, (RenamedEventArgs)e);
                else if (e.ChangeType == WatcherChangeTypes.Deleted) Deleted?.Invoke(this, e);
                else Created?.Invoke(this, e);
            }
        }
    }
}
