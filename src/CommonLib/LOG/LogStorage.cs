using System;
using System.IO;
using System.Windows.Forms;

namespace CommonLib.LOG
{
    public enum LogLevel
    {
        ERROR = 0,
        Error = ERROR,
        WARN = 1,
        WARNING = WARN,
        Warning = WARN,
        INFO = 2,
        INFORMATION = INFO,
        Msg = INFO,
        Process = INFO,
        DEBUG = 3,
        Trace = DEBUG,
    }

    public enum LogType
    {
        NORMAL = LogLevel.INFO,
    }

    public class LogEventArgs : EventArgs
    {
        public string Msg;
        public int ErrorLevel;
    }

    /// <summary>
    /// 日志: one file per day under .\LOG\, and the LogAdded event for the window
    /// </summary>
    public class LogStorage
    {
        public static readonly LogStorage Logs = new LogStorage();

        public string LogPath = "LOG";

        public event EventHandler<LogEventArgs> LogAdded;

        private readonly object fileLock = new object();

        public string TodayFile
        {
            get { return Path.Combine(LogPath, DateTime.Now.ToString("yyyy-MM-dd") + ".log"); }
        }

        public void Add(LogLevel level, string msg)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, msg);
            lock (fileLock)
            {
                try
                {
                    Directory.CreateDirectory(LogPath);
                    File.AppendAllText(TodayFile, line + Environment.NewLine);
                }
                catch (Exception)
                {
                }
            }
            LogAdded?.Invoke(this, new LogEventArgs { Msg = line, ErrorLevel = (int)level });
        }

        public void Add(LogLevel level, string fmt, params object[] args)
        {
            Add(level, string.Format(fmt, args));
        }

        /// <summary>
        /// 记录界面操作: every button or menu click of the control and its children
        /// </summary>
        public void HookAllCtrlLogHandler(Control ctrl)
        {
            foreach (Control c in ctrl.Controls)
            {
                if (c is ButtonBase)
                    c.Click += (s, e) => Add(LogLevel.Trace, "{0}: click {1} \"{2}\"", ctrl.FindForm()?.Name, c.Name, c.Text);
                HookAllCtrlLogHandler(c);
            }
        }
    }
}
