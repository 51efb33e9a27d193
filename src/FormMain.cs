using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib.LOG;

namespace PG_SERVER2
{
    /// <summary>
    /// 主界面: starts the server parts and shows the log
    /// </summary>
    public class FormMain : Form
    {
        public static ConfigValue configvalue = new ConfigValue();

        private readonly MenuStrip menuMain = new MenuStrip();
        private readonly TabControl tabMain = new TabControl();
        private readonly ListBox lstLog = new ListBox();

        public FormMain()
        {
            Text = "PG_SERVER2";
            Size = new Size(1200, 800);

            TabPage pageLog = new TabPage("LOG");
            lstLog.Dock = DockStyle.Fill;
            lstLog.HorizontalScrollbar = true;
            pageLog.Controls.Add(lstLog);
            tabMain.TabPages.Add(pageLog);
            tabMain.Dock = DockStyle.Fill;

            Controls.Add(tabMain);
            Controls.Add(menuMain);
            MainMenuStrip = menuMain;

            Load += FormMain_Load;
            FormClosing += FormMain_FormClosing;
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            StartUp();
        }

        /// <summary>
        /// 启动: load Config.XML, then start the parts
        /// </summary>
        public void StartUp()
        {
            LogStorage.Logs.LogAdded += Logs_LogAdded;
            configvalue = ConfigValue.Load(ConfigValue.ConfigFile);
            LogStorage.Logs.Add(LogLevel.INFO, "PG_SERVER2 start, recipe: " + configvalue.strRecipeNow);
        }

        private void Logs_LogAdded(object sender, LogEventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            BeginInvoke((Action)(() =>
            {
                lstLog.Items.Add(e.Msg);
                if (lstLog.Items.Count > 2000)
                    lstLog.Items.RemoveAt(0);
                lstLog.TopIndex = lstLog.Items.Count - 1;
            }));
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogStorage.Logs.Add(LogLevel.INFO, "PG_SERVER2 stop");
            LogStorage.Logs.LogAdded -= Logs_LogAdded;
            configvalue.Save(ConfigValue.ConfigFile);
        }
    }
}
