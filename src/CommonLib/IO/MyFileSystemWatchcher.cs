using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace CommonLib.IO
{
    /// <summary>
    /// 目录监视: a FileSystemWatcher that starts watching when it is created. The file name
    /// filter ("*.Pattern") ignores case, as on Windows, also where the file system does not.
    /// A folder that does not exist is not watched.
    /// Created, Deleted and Renamed come from comparing the folder's matching file names with
    /// the last look at them, taken at each event of the system watcher, so a rename is reported
    /// as Renamed also where the system watcher reports it as a create and a delete (Mono on
    /// Linux, where a move also shows the new name for a moment before the old one goes): one
    /// name gone and one new name in the same look is a rename. Changes made while stopped are
    /// not reported.
    /// </summary>
    public class MyFileSystemWatchcher : IDisposable
    {
        /// <summary>Wait after an event before looking, so a move is seen done.</summary>
        private const int SettleMs = 100;
        private readonly FileSystemWatcher watcher = new FileSystemWatcher();
        private readonly Regex filter;
        private readonly object snapLock = new object();
        private HashSet<string> snapshot = new HashSet<string>();
        private bool disposed;

        public event FileSystemEventHandler Changed;
        public event FileSystemEventHandler Created;
        public event FileSystemEventHandler Deleted;
        public event RenamedEventHandler Renamed;

        public MyFileSystemWatchcher(string path, string filter, NotifyFilters notifyFilters)
        {
            this.filter = CommonFile.WildcardRegex(filter);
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
            get { return !disposed && watcher.EnableRaisingEvents; }
            set
            {
                if (disposed || watcher.Path == string.Empty) return;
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

        /// <summary>
        /// Stops and releases the watcher; may be called again (the editor disposes it before it
        /// deletes a model folder, and again when another model is chosen).
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            watcher.EnableRaisingEvents = false;
            watcher.Dispose();
        }

        private bool Match(string name)
        {
            return name != null && filter.IsMatch(Path.GetFileName(name));
        }

        /// <summary>
        /// Names of the matching files of the folder.
        /// </summary>
        private HashSet<string> Scan()
        {
            return new HashSet<string>(new DirectoryInfo(watcher.Path).GetFiles().Select(f => f.Name).Where(Match));
        }

        private void Rescan()
        {
            Thread.Sleep(SettleMs);
            var events = new List<FileSystemEventArgs>();
            lock (snapLock)
            {
                HashSet<string> now;
                try
                {
                    now = Scan();
                }
                catch (IOException)
                {
                    // the folder itself is gone
                    return;
                }
                List<string> gone = snapshot.Where(n => !now.Contains(n)).ToList();
                List<string> added = now.Where(n => !snapshot.Contains(n)).ToList();
                if (gone.Count == 1 && added.Count == 1)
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
