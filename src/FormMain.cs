/*
 * Main window that starts the server parts when it loads and stops them when it closes. StartUp
 * reads the config, starts four analysers, each connecting on its own thread, starts the PG
 * connection manager and a background thread that opens the PGs, then builds the Gamma work stage
 * on the manager's PG dictionary and connects it to the EQ. The static fields hold this shared
 * state for other code. Events raised on other threads reach the controls only through UI, which
 * posts them to the form's thread. ShutDown stops the parts in roughly the reverse order and saves
 * the config.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CommonLib.LOG;
using CommonLib.Localization;
using CommonLib.UserDB;
using EQHost;
using PG_SERVER2.EDITOR;
using PG_SERVER2.EQHost;
using PG_SERVER2.INST;
using PG_SERVER2.PGHOST;

namespace PG_SERVER2
{
    /// <summary>
    /// 主界面: starts the server parts and shows the log, the PGs and the Gamma results
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// Holds a default instance until StartUp replaces it with the loaded file. ShutDown and
        /// the analyser settings dialog write it back.
        /// </summary>
        public static ConfigValue configvalue = new ConfigValue();
        /// <summary>
        /// Null until StartUp runs, which is why ShutDown checks it.
        /// </summary>
        public static ConnectManager ConnManager;
        /// <summary>
        /// Only the "Gamma" entry is added here; ShutDown disconnects the EQ of every entry.
        /// </summary>
        public static IDictionary<string, WorkStage> DicWorkStage = new Dictionary<string, WorkStage>();
        /// <summary>
        /// Filled by CreateInst in a fixed order: index 0 to 3 follows the tags array there.
        /// </summary>
        public static List<CAnalyseDevice> ListInst = new List<CAnalyseDevice>();
        public static UserInfoDB userDB = new UserInfoDB();
        public static Translate translate = new Translate();

        /// <summary>
        /// Analyser types that have a settings panel
        /// </summary>
        public static readonly string[] InstTypes = { "CA410", "CDC", "Hera01", "Hyperion" };

        private readonly MenuStrip menuMain = new MenuStrip();
        private readonly TabControl tabMain = new TabControl();
        private readonly ListBox lstLog = new ListBox();
        private readonly DataGridView dgvPG = new DataGridView();
        private readonly DataGridView dgvGamma = new DataGridView();
        private readonly Label lblStage = new Label();

        public FormMain()
        {
            Text = "PG_SERVER2";
            Size = new Size(1200, 800);

            lstLog.Dock = DockStyle.Fill;
            lstLog.HorizontalScrollbar = true;
            AddPage("LOG", lstLog);
            dgvPG.Dock = DockStyle.Fill;
            dgvPG.ReadOnly = true;
            AddPage("PG", dgvPG);
            dgvGamma.Dock = DockStyle.Fill;
            dgvGamma.ReadOnly = true;
            lblStage.Dock = DockStyle.Top;
            // AddPage returns the page, so the stage label goes on the same tab as the Gamma grid.
            AddPage("Gamma", dgvGamma).Controls.Add(lblStage);
            tabMain.Dock = DockStyle.Fill;

            // The editor and statistics windows are modeless; the recipe change window is modal.
            menuMain.Items.Add("Recipe Editor", null, (s, e) => new FormRecipeEditor().Show(this));
            menuMain.Items.Add("Recipe Change", null, (s, e) => new FormRecipeChage().ShowDialog(this));
            menuMain.Items.Add("Statistics", null, (s, e) => new FormStatistics().Show(this));
            menuMain.Items.Add("Scan PG", null, (s, e) => ScanPG());
            menuMain.Items.Add("Analyser Settings", null, (s, e) => ShowInstSettings());

            Controls.Add(tabMain);
            Controls.Add(menuMain);
            MainMenuStrip = menuMain;

            Load += FormMain_Load;
            FormClosing += FormMain_FormClosing;
        }

        private TabPage AddPage(string text, Control ctrl)
        {
            TabPage page = new TabPage(text);
            page.Controls.Add(ctrl);
            tabMain.TabPages.Add(page);
            return page;
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            StartUp();
        }

        /// <summary>
        /// 启动: Config.XML, the analysers, the PG server and PGs, RabbitMQ, the EQ link
        /// </summary>
        public void StartUp()
        {
            // The load event has already created the handle, so UI lets even this first start
            // message reach the log list.
            LogStorage.Logs.LogAdded += Logs_LogAdded;
            configvalue = ConfigValue.Load(ConfigValue.ConfigFile);
            LogStorage.Logs.Add(LogLevel.INFO, "PG_SERVER2 start, recipe: " + configvalue.strRecipeNow);

            // The analysers are created before the connection manager, and their connections
            // proceed on their own threads while the rest starts.
            CreateInst();

            ConnManager = new ConnectManager(this);
            ConnManager.AddMsgEvent += AddMsg;
            ConnManager.EventServerStageChange += (s, e) => UI(() => Text = "PG_SERVER2  Server: " + e.connectState);
            ConnManager.EventPGStageChange += (s, e) => UI(() => ShowPG(s as PGHost));
            ConnManager.ServerConnectEvent();
            ConnManager.dtPGLoadXML();
            ConnManager.ServerStart();
            ConnManager.ConnRabbitMQ();
            // Bound after dtPGLoadXML, so the grid shows the loaded PG rows.
            dgvPG.DataSource = ConnManager.dtPG;
            // PGs are opened once the MAC scan has seen every address
            new Thread(() =>
            {
                // Polls every 100 ms until the MAC scan has one entry per PG row. If fewer
                // addresses ever arrive, it keeps polling; as a background thread, it does not
                // keep the process alive.
                while (ConnManager.dicIPMAC.Count < ConnManager.dtPG.Rows.Count)
                    Thread.Sleep(100);
                ConnManager.OpenPG();
            }) { IsBackground = true, Name = "OpenPG" }.Start();

            // DicConnect2PGLink is given the manager's own PG dictionary, so a lookup by stage tag
            // finds the PGs the manager holds.
            WorkStage ws = new WorkStage(Host.eClientID.eClient_Gamma);
            DicWorkStage["Gamma"] = ws;
            ws.DicConnect2PGLink = ConnManager.DicPGHost;
            ws.BindDataGridView += (s, dt) => UI(() => dgvGamma.DataSource = dt);
            // The label reads result[0] and result[1], so EQResult must hold at least two results
            // when this event fires.
            ws.EventStageInfoChange += (s) => UI(() => lblStage.Text = string.Format("{0}  {1}: {2}  {3}: {4}", ws.cellLoadRPT.strRecipeID,
                ws.EQResult.result[0].workStageID, ws.EQResult.result[0].cellID, ws.EQResult.result[1].workStageID, ws.EQResult.result[1].cellID));
            ws.EQ.OnAddMsgEvent += AddMsg;
            ws.EQ.RecipeChangeInfo += RecipeChangeRequest;
            // Requests from the EQ and from the connection manager go through the same handler, so
            // both are refused in manual mode.
            ConnectManager.RecipeChangeInfo = RecipeChangeRequest;
            ws.Connect(ws.EQ, configvalue.strEQIP, (ushort)configvalue.nEQPort);
            ws.EQ.SysIPCConnect();

            PG_SERVER2.RabbitMQ.Common.IsUInit = true;
        }

        /// <summary>
        /// 分析仪: [0] stage 1 main, [1] stage 1 flex, [2] stage 2 main, [3] stage 2 flex
        /// </summary>
        private void CreateInst()
        {
            ConfigValue c = configvalue;
            // Each tag shares its index with the port or IP arrays below. For example, i = 2 takes
            // the third entry, "1-2 Main".
            string[] tags = { "1-1 Main", "1-1 Flex", "1-2 Main", "1-2 Flex" };
            ListInst.Clear();
            for (int i = 0; i < 4; i++)
            {
                CAnalyseDevice inst;
                // Any type other than CDC, Hera01 or Hyperion, including an empty one, builds a
                // CA410.
                switch (c.strInstType)
                {
                    case "CDC":
                        inst = new CDC_BVTEK(new[] { c.nCDC1MainPort, c.nCDC1FlexPort, c.nCDC2MainPort, c.nCDC2FlexPort }[i]);
                        break;
                    case "Hera01":
                        inst = new Hera01(new[] { c.strHera01_1_1IP, c.strHera01_1_2IP, c.strHera01_2_1IP, c.strHera01_2_2IP }[i]);
                        break;
                    case "Hyperion":
                        inst = new Hyperion(new[] { c.nHyp1MainPort, c.nHyp1FlexPort, c.nHyp2MainPort, c.nHyp2FlexPort }[i]);
                        break;
                    default:
                        inst = new CA410(new[] { c.nCA410_1MainPort, c.nCA410_1FlexPort, c.nCA410_2MainPort, c.nCA410_2FlexPort }[i]);
                        break;
                }
                inst.Tag = tags[i];
                inst.OnAddMsgEvent += AddMsg;
                ListInst.Add(inst);
                // inst is declared inside the loop, so each thread connects its own analyser. A
                // slow connection does not hold up the others.
                new Thread(() => inst.InitConnect()) { IsBackground = true, Name = "Inst " + tags[i] }.Start();
            }
        }

        /// <summary>
        /// Recipe change asked by the EQ or the host: refused while automatic recipe change is off,
        /// else the recipe change dialog downloads it by itself
        /// </summary>
        private bool RecipeChangeRequest(object sender, ushort nBufType, string recipe)
        {
            // A value of 0 means manual mode. Returning false tells the caller that the change is
            // refused.
            if (configvalue.bchkAutoRecipe == 0)
            {
                LogStorage.Logs.Add(LogLevel.WARN, "手动模式运行,禁止切换 Recipe " + recipe);
                return false;
            }
            // The dialog is created on the form's thread. True is returned as soon as the dialog
            // is posted, not after the download. The auto-change flag is set right after the
            // window is shown.
            UI(() =>
            {
                FormRecipeChage frm = new FormRecipeChage { AutoRecipeName = recipe };
                frm.Show(this);
                frm.bAutoChangeRecipe = true;
            });
            return true;
        }

        private void AddMsg(string msg, int msgLevel)
        {
            // Levels above DEBUG are clamped to DEBUG. For example, a msgLevel above the numeric
            // value of DEBUG logs as DEBUG.
            LogStorage.Logs.Add((LogLevel)Math.Min(msgLevel, (int)LogLevel.DEBUG), msg);
        }

        private void UI(Action action)
        {
            // Actions are dropped while the handle does not exist yet or after disposal.
            // BeginInvoke does not block the calling thread.
            if (!IsDisposed && IsHandleCreated)
                BeginInvoke(action);
        }

        private void Logs_LogAdded(object sender, LogEventArgs e)
        {
            UI(() =>
            {
                lstLog.Items.Add(e.Msg);
                // Keeps at most 2000 entries by dropping the oldest, and scrolls so that the
                // newest entry stays visible.
                if (lstLog.Items.Count > 2000)
                    lstLog.Items.RemoveAt(0);
                lstLog.TopIndex = lstLog.Items.Count - 1;
            });
        }

        /// <summary>
        /// PG状态: the PG's row of the PG table
        /// </summary>
        private void ShowPG(PGHost pg)
        {
            if (pg == null)
                return;
            // The PG's row is matched by Stage_ID against its tag. Every matching row gets the
            // same values.
            foreach (DataRow dr in ConnManager.dtPG.Select(string.Format("Stage_ID='{0}'", pg.TagName)))
            {
                dr["PGConnect"] = pg.bConnect ? "ON" : "OFF";
                dr["OutState"] = pg.GetOutputState() ? "ON" : "OFF";
                // VDD and the current come from supply index 3, and VSS from index 4. Each is
                // shown with three decimals.
                dr["VDD"] = pg.powerInfo.vol_cur[3].Voltage.ToString("F3");
                dr["VSS"] = pg.powerInfo.vol_cur[4].Voltage.ToString("F3");
                dr["Current"] = pg.powerInfo.vol_cur[3].Current.ToString("F3");
                dr["CurrentPattern"] = pg.CurrentPattern;
            }
        }

        /// <summary>
        /// 扫描PG: the driver's IP list dialog, then the PG table follows it and the PGs are opened again
        /// (the table's PGs are made anew)
        /// </summary>
        private void ScanPG()
        {
            string[] ips = ConnManager.ScanPG();
            // The PGs are closed before the table changes, then the table is saved and they are
            // opened again from the new list.
            ConnManager.ClosePG();
            ConnManager.dtAddIPs(ips);
            ConnManager.dtSaveXML();
            ConnManager.OpenPG();
        }

        /// <summary>
        /// 分析仪设置: the panel of the chosen type; OK saves Config.XML
        /// </summary>
        private void ShowInstSettings()
        {
            using (Form dlg = new Form())
            {
                ComboBox cmbType = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
                Panel pnl = new Panel { Dock = DockStyle.Fill };
                Button btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                cmbType.Items.AddRange(InstTypes);
                cmbType.SelectedIndexChanged += (s, e) =>
                {
                    pnl.Controls.Clear();
                    pnl.Controls.Add(NewInstPanel((string)cmbType.SelectedItem));
                };
                dlg.Text = "Analyser Settings";
                dlg.Size = new Size(520, 420);
                dlg.Controls.Add(pnl);
                dlg.Controls.Add(cmbType);
                dlg.Controls.Add(btnOK);
                dlg.AcceptButton = btnOK;
                // Setting SelectedItem fires SelectedIndexChanged, which builds the saved type's
                // panel before the dialog shows. If the saved type is not in InstTypes, nothing is
                // selected, the panel stays empty and OK saves nothing.
                cmbType.SelectedItem = configvalue.strInstType;
                if (dlg.ShowDialog(this) == DialogResult.OK && pnl.Controls.Count > 0)
                {
                    // Only the cast that matches the panel's type calls SetValues. The running
                    // analysers are not rebuilt; CreateInst runs only from StartUp.
                    Control panel = pnl.Controls[0];
                    (panel as InstCA410)?.SetValues();
                    (panel as InstCDC)?.SetValues();
                    (panel as InstHera01)?.SetValues();
                    (panel as InstHyperion)?.SetValues();
                    configvalue.strInstType = (string)cmbType.SelectedItem;
                    configvalue.Save(ConfigValue.ConfigFile);
                }
            }
        }

        /// <summary>
        /// Any other name falls back to CA410, the same fallback CreateInst uses.
        /// </summary>
        private static Control NewInstPanel(string type)
        {
            switch (type)
            {
                case "CDC": return new InstCDC();
                case "Hera01": return new InstHera01();
                case "Hyperion": return new InstHyperion();
                default: return new InstCA410();
            }
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every close of the main window stops all parts through ShutDown.
            ShutDown();
        }

        /// <summary>
        /// 关闭: the server, the PGs, the EQ link and the analysers; Config.XML is saved
        /// </summary>
        public void ShutDown()
        {
            LogStorage.Logs.Add(LogLevel.INFO, "PG_SERVER2 stop");
            // The handler is unhooked only after the stop message, so that message still reaches
            // the log list.
            LogStorage.Logs.LogAdded -= Logs_LogAdded;
            if (ConnManager != null)
            {
                ConnManager.ServerStop();
                ConnManager.CloseMQ();
                ConnManager.ClosePG();
            }
            foreach (WorkStage ws in DicWorkStage.Values)
                ws.Disconnect(ws.EQ);
            foreach (CAnalyseDevice inst in ListInst)
                inst.Stop();
            // The config is saved last, keeping whatever values it holds at shutdown.
            configvalue.Save(ConfigValue.ConfigFile);
        }
    }
}
