/*
 * Lets the operator pick a model folder and one of its XMLRecipe files, or takes a recipe name set
 * by a caller, then downloads that recipe's patterns to every connected PG host while one progress
 * bar per host shows its progress. The constructor builds the per-host bars, the recipe grid and
 * the model list in that order. BtnDownLoad_Click is reached from the button or once from the
 * timer; it does the download and then saves and sends a recipe parameter report. Progress events
 * from each PGHost are marshalled onto the UI thread, and the subscriptions made in InitProgress
 * are removed when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using CommonLib.Crypt;
using CommonLib.IO;
using CommonLib.LOG;
using CommonLib.Progress;
using CommonLib.Windows;
using PG_SERVER2.EDITOR;
using PG_SERVER2.PGHOST;


namespace PG_SERVER2
{
    public partial class FormRecipeChage : Form
    {
        /// <summary>
        /// Write-only switch: true enables the 100 ms timer whose Tick runs BtnDownLoad_Click, so
        /// the automatic download starts shortly after, and that handler turns the timer off again
        /// so it runs once per enable.
        /// </summary>
        public bool bAutoChangeRecipe { set{ timerAutoDownload.Enabled = value; } }
        /// <summary>
        /// When not empty, BtnDownLoad_Click takes the automatic path: the name is matched against
        /// all recipe files and, once found, is replaced by that file's full path.
        /// </summary>
        public string AutoRecipeName { get; internal set; } = string.Empty;


        /// <summary>
        /// Recipe信息显示表
        /// </summary>
        DataTable dtRecipe = new DataTable();
        /// <summary>
        /// One bar per PG host, keyed by the host's key in ConnManager.DicPGHost; OnProgressChange
        /// looks bars up by the sender's TagName, so the two must agree.
        /// </summary>
        Dictionary<string, TextProgressBar> DicBar = new Dictionary<string, TextProgressBar>(12);

        /// <summary>
        /// 显示所有模型中得Recipe名称
        /// </summary>
        public FormRecipeChage()
        {
            InitializeComponent();

            // InitProgress needs progressBarSample from InitializeComponent, and InitRecipeInfo
            // must run before LoadModelInfo because selecting a model fills dtRecipe rows, which
            // need the Recipe column.
            InitProgress();
            InitRecipeInfo();
            LoadModelInfo();

        }
        #region 初始化
        void InitRecipeInfo()
        {
            dtRecipe.Columns.Add(new DataColumn("Recipe"));
            dataGridViewRecipe.DataSource = dtRecipe;
            dataGridViewRecipe.RowHeadersVisible = false;
            CustomWindows.AutoColumnSize(dataGridViewRecipe, true);
            dataGridViewRecipe.AllowUserToAddRows = false;
            dataGridViewRecipe.AllowUserToDeleteRows = false;
        }
        /// <summary>
        /// Collects the full paths of recipe files across all models returned by
        /// CommonFile.LoadModelInfo; the model path it fills is not used here. Order follows the
        /// model list, so when two models hold the same recipe name the automatic search matches
        /// the first.
        /// </summary>
        private string[] GetAllRecipeName()
        {
            List<string> listRecipeName = new List<string>(100);
            string strModelPath = string.Empty;
            string[] strModelFileNames = CommonFile.LoadModelInfo(ref strModelPath);

            foreach (var item in strModelFileNames)
            {
                string[] strRecipeNames = CommonFile.LoadXMLRecipeWithFullPathFromModelPath(item);
                listRecipeName.AddRange(strRecipeNames);
            }

            return listRecipeName.ToArray();
        }
        /// <summary>
        /// Restores the auto-recipe checkbox from config; when it is on, the manual controls stay
        /// disabled so only the automatic path can start a download.
        /// </summary>
        private void RecipeChage_Load(object sender, EventArgs e)
        {
            dataGridViewRecipe.ReadOnly = true;

            chkAutoRecipe.Checked = (FormMain.configvalue.bchkAutoRecipe > 0);
            if (chkAutoRecipe.Checked)
            {
                dataGridViewRecipe.Enabled = false;
                BtnLoad.Enabled = false;
                BtnCancel.Enabled = false;
            }

        }

        /// <summary>
        /// Creates one hidden TextProgressBar per PG host, stacked below progressBarSample with 5
        /// pixel gaps: with Y 69 and height 23 the bars sit at Y 69, 97, 125 and so on. Each host's
        /// ProgressChange is subscribed here and removed in FormRecipeChage_FormClosing.
        /// </summary>
        private void InitProgress()
        {
            TextProgressBar progressBar = null;
            var pghostarray = FormMain.ConnManager.DicPGHost.ToArray();

            for (int i = 0; i < FormMain.ConnManager.DicPGHost.Count; i++)
            {
                progressBar = new TextProgressBar();
                progressBar.Size = progressBarSample.Size;
                progressBar.Location = new Point(progressBarSample.Location.X,
                                                 progressBarSample.Location.Y + i * (progressBarSample.Size.Height + 5));

                progressBar.DisplayStyle = TextProgressBar.ProgressBarDisplayText.CustomText;
                progressBar.Name = "progressBar" + i;
                progressBar.Tag = pghostarray[i].Key;
                progressBar.Visible = false;
                // This maximum is only a default; ShowAllProgress sets it to the pattern count
                // before each download.
                progressBar.Maximum = 15;
                progressBar.Minimum = 0;
                pghostarray[i].Value.ProgressChange += OnProgressChange;
                Controls.Add(progressBar);

                DicBar.Add(pghostarray[i].Key, progressBar);

            }
            // Fits the form to the last bar: with three hosts the last Y is 125, so Height becomes
            // 225. With no hosts no bar is made and the height stays as designed.
            if (progressBar != null) Height = progressBar.Location.Y + 100;

        }

        #endregion

        #region 进度条

        /// <summary>
        /// Resets every host bar to 0 on a 0..maxValue scale and shows or hides them; the download
        /// passes the pattern count, and 100 is passed when hiding.
        /// </summary>
        private void ShowAllProgress(int maxValue, bool bShow)
        {
            foreach (var item in DicBar.Values)
            {
                item.Visible = bShow;
                item.Minimum = 0;
                item.Maximum = maxValue;
                item.Value = 0;
            }

        }
        /// <summary>
        /// Progress callback raised by each PGHost: e is the zero-based index of the pattern being
        /// downloaded, or negative when the host is offline.
        /// </summary>
        void OnProgressChange(object sender, int e)
        {
            try
            {
                // Events may arrive off the UI thread; Invoke re-enters this method on the UI
                // thread and waits for it, so the bars are only touched there.
                if (this.InvokeRequired)

                {
                    EventHandler<int> call = new EventHandler<int>(OnProgressChange);//定义回调函数
                    this.Invoke(call, sender, e);//调用回调函数

                }
                else
                {
                    PGHost pgHost = sender as PGHost;
                    string pGHostTag = pgHost.TagName;
                    // Index 0 shows as value 1 with the text for pattern 1; a value above the
                    // bar's Maximum would throw and be logged below.
                    if (e >= 0)
                    {
                        DicBar[pGHostTag].Value = e + 1;
                        DicBar[pGHostTag].CustomText = pGHostTag + "下载第" + (e + 1).ToString() + "幅Pattern";

                    } 
                    else
                    {
                        // On failure only the text changes; the bar keeps its last value.
                        DicBar[pGHostTag].CustomText = pGHostTag + "没有联机，下载失败!";
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a TagName with no bar in DicBar, is logged and not passed
                // back to the host.
                LogStorage.Logs.Add(LogLevel.Error, ex.Message + ex.StackTrace);

            }
        }
        #endregion

        #region Recipe切换
        /// <summary>
        /// Handles both the Load button and the timer Tick. The timer is switched off first so the
        /// next tick cannot start the download again while this one runs.
        /// </summary>
        private void BtnDownLoad_Click(object sender, EventArgs e)
        {
            try
            {
                timerAutoDownload.Enabled = false;
                // With no model or no grid cell selected the manual path has nothing to download.
                // The automatic path needs neither.
                string modelName = CmbModel.SelectedItem?.ToString() ?? string.Empty;
                string recipeName = dataGridViewRecipe.CurrentCell?.Value?.ToString() ?? string.Empty;

                // && binds tighter than ||: runs when an automatic name is set, or when both a
                // model and a grid recipe are selected; otherwise nothing happens.
                if (AutoRecipeName != string.Empty || modelName != string.Empty && recipeName != string.Empty)
                {
                    // Manual path: model A and recipe R1 give strMtpPath\A\R1.XMLRecipe; the
                    // automatic branch below replaces it.
                    string recipeMainFile = Path.Combine(PGHost.strMtpPath, modelName, recipeName) + ".XMLRecipe";

                    if (AutoRecipeName != string.Empty) //自动切换Recipe

                    {
                        bool bFound = false;
                        var recipeFileNames = GetAllRecipeName();
                        foreach (var item in recipeFileNames)
                        {
                            // Comparison is on the trimmed, upper-cased file name without
                            // extension, so " r1 " matches R1.XMLRecipe in any model folder.
                            string recipefilename = Path.GetFileNameWithoutExtension(item).Trim().ToUpper();
                            if (recipefilename == AutoRecipeName.Trim().ToUpper())
                            {
                                AutoRecipeName = item;
                                // The file's parent folder is the model name; it is written to
                                // config after a successful download.
                                CmbModel.Text = Path.GetFileName(Path.GetDirectoryName(item));
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            // Reports the missing recipe to the Gamma work stage as an alarm, then
                            // closes without downloading.
                            var eClientID = global::EQHost.Host.eClientID.eClient_Gamma;
                            string stationKey = ConnectManager.stationType[(int)eClientID];
                            FormMain.DicWorkStage[stationKey].SendAlarm(Convert.ToByte(PG_SERVER2.EQHost.WorkStage.EQErrorCode.ErrorRecipeNotFound),
                                "没有找到Recipe" + AutoRecipeName);

                            LogStorage.Logs.Add(LogLevel.Error, AutoRecipeName + "没有找到,下载失败!");
                            this.Close();
                            return;
                        }
                        recipeMainFile = AutoRecipeName;
                    }
                    else
                    {
                        // The manual path asks first; Cancel leaves everything as it was, with the
                        // timer already off.
                        if (MessageBox.Show("是否确定切换Recipe?如果确定，pattern将下载到PG盒", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                        {
                            return;
                        }
                    }

                    // The grid covers the area where the host bars are stacked from Y 97 down, so
                    // it is hidden while they show.
                    dataGridViewRecipe.Visible = false;

                    #region Load xml Recipe File

                    DataSetRecipe dsRecipe = new DataSetRecipe();
                    dsRecipe.ReadXml(recipeMainFile);
                    var pgpatterntable = dsRecipe.Tables["PGPattern"];
                    // A recipe without a PGPattern table (read as an empty one) is not downloaded;
                    // the catch below handles it as a failed download.
                    if (pgpatterntable == null || pgpatterntable.Rows.Count == 0)
                    {
                        throw new InvalidDataException(recipeMainFile + "不存在 PGPattern,请检查编辑列表是否正确");
                    }
                    // Each bar's maximum becomes the pattern count, matching the 1-based values
                    // OnProgressChange sets.
                    ShowAllProgress(pgpatterntable.Rows.Count, true);

                    #endregion

                    // Called on the UI thread; per-host progress arrives through OnProgressChange.
                    FormMain.ConnManager.SilentDownload(recipeMainFile);
                    dataGridViewRecipe.Visible = true;

                    ShowAllProgress(100, false);
                    // After the download: record the current recipe, report it under its name
                    // without extension, remember the model, and close if automatic mode is on.
                    FormMain.configvalue.strRecipeNow = recipeMainFile;
                    SendRecipeParameterReport(dsRecipe, Path.GetFileNameWithoutExtension(recipeMainFile));
                    Config.WriteConfig("model_select", CmbModel.Text);
                    if (chkAutoRecipe.Checked)//自动Recipe
                    {
                        this.Close();
                    }

                }

            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.Error, ex.Message + ex.StackTrace);
                // A failed download shows the list again; the automatic caller gets an alarm and
                // the dialog closes.
                dataGridViewRecipe.Visible = true;
                ShowAllProgress(100, false);
                if (AutoRecipeName != string.Empty)
                {
                    var eClientID = global::EQHost.Host.eClientID.eClient_Gamma;
                    string stationKey = ConnectManager.stationType[(int)eClientID];
                    FormMain.DicWorkStage[stationKey].SendAlarm(Convert.ToByte(PG_SERVER2.EQHost.WorkStage.EQErrorCode.ErrorCommon),
                        "下载失败Recipe" + Path.GetFileNameWithoutExtension(AutoRecipeName));
                    this.Close();
                }
            }
        }

        /// <summary>
        /// 发送Recipe报告
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="RecipeName"></param>
        public void SendRecipeParameterReport(DataSetRecipe ds, string RecipeName)
        {
            try
            {
                // Builds the report from the recipe dataset with the recipe name as RecipeID,
                // starts the local save in the background, then sends the report.
                RMSData RecipeParameterReport = new RMSData();
                RecipeParameterReport.recipeParameterReport.RecipeID = RecipeName;


                RecipeParameterReport.ImportDataset(ds);
                SaveRMS(RecipeParameterReport, RecipeName);
                //发送到EAP
                FormMain.ConnManager.SendRecipeParameterReport(RecipeParameterReport.recipeParameterReport);
            }
            catch (Exception er)
            {
                // Failures are only logged, so the download already done stays in effect.
                LogStorage.Logs.Add(LogLevel.Error, er.Message + "\n" + er.StackTrace);
            }
        }
        #endregion

        #region 按键响应函数
        /// <summary>
        /// 读取所有配方信息
        /// </summary>
        private void LoadModelInfo()
        {
            try
            {
                // Each subfolder of strMtpPath is a model; CreateDirectory leaves an existing
                // folder as it is, so this makes sure the folder exists before listing.
                string strfolder = PGHost.strMtpPath;
                if (!File.Exists(strfolder))
                {
                    Directory.CreateDirectory(strfolder);
                }
                DirectoryInfo directory = new DirectoryInfo(strfolder);
                var foldInfo = directory.GetDirectories();
                CmbModel.Items.Clear();
                foreach (var item in foldInfo)
                {
                    CmbModel.Items.Add(item.Name);
                }

                // Restores the last model saved by a successful download; in a DropDownList this
                // selects the matching item, if any, whose SelectedIndexChanged reloads recipes,
                // and the call below refreshes the grid even when the selection did not change.
                CmbModel.Text = Config.ReadConfig("model_select");
                LoadRecipeInfo();

            }
            catch (Exception er)
            {
                // Errors here are shown to the user rather than logged.
                MessageBox.Show(er.Message);
            }

        }

        /// <summary>
        /// 读取里面所有XMLRecipe格式的配方名称
        /// 选择一个具体的Model名称
        /// </summary>
        private void LoadRecipeInfo()
        {
            try
            {
                // Rows are only cleared and refilled when this path check passes; otherwise the
                // grid keeps its rows.
                if (Directory.Exists(PGHost.strMtpPath + CmbModel.Text))
                {
                    dtRecipe.Rows.Clear();

                    // With a model selected only its recipes are listed; with none, recipes from
                    // every model are listed together.
                    if (CmbModel.SelectedItem != null)
                    {
                        List<FileInfo> files = CommonFile.GetAllFilesInDirectory(PGHost.strMtpPath + CmbModel.SelectedItem.ToString(), "*.XMLRecipe");
                        foreach (var item in files)
                        {
                            DataRow dr = dtRecipe.NewRow();
                            // Drops the extension at the last dot: R1.XMLRecipe gives R1.
                            string strname = item.Name.Remove(item.Name.LastIndexOf("."));
                            dr["Recipe"] = strname;
                            dtRecipe.Rows.Add(dr);
                        }
                    }



                    else
                    {
                        foreach (var item in CmbModel.Items)
                        {
                            List<FileInfo> files = CommonFile.GetAllFilesInDirectory(PGHost.strMtpPath + item.ToString(),
                                "*.XMLRecipe");
                            foreach (var file in files)
                            {
                                DataRow dr = dtRecipe.NewRow();
                                string strname = file.Name.Remove(file.Name.LastIndexOf("."));
                                dr["Recipe"] = strname;
                                dtRecipe.Rows.Add(dr);
                            }
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }


        }
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally.
            this.DialogResult = DialogResult.Cancel;
        }

        private void BtnAutoRecipe_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Refills the recipe grid for the newly chosen model.
        /// </summary>
        private void CmbModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadRecipeInfo();
        }

        private void chkAutoRecipe_CheckedChanged(object sender, EventArgs e)
        {
            // Stores the mode in the shared config as 1 or 0 and locks the manual controls while
            // automatic mode is on; turning it off also shows the grid again.
            FormMain.configvalue.bchkAutoRecipe = chkAutoRecipe.Checked ? 1 : 0;
            dataGridViewRecipe.Enabled = !chkAutoRecipe.Checked;
            BtnLoad.Enabled = !chkAutoRecipe.Checked;
            BtnCancel.Enabled = !chkAutoRecipe.Checked;
            if (!chkAutoRecipe.Checked)
            {
                dataGridViewRecipe.Visible = true;
            }
        }
        #endregion

        private void FormRecipeChage_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Removes the handlers added in InitProgress so hosts no longer call into this form
            // after it closes.
            var pghostarray = FormMain.ConnManager.DicPGHost.ToArray();
            for (int i = 0; i < FormMain.ConnManager.DicPGHost.Count; i++)
            {
                pghostarray[i].Value.ProgressChange -= OnProgressChange;
            }
        }
        /// <summary>
        /// 将Recipe存本地
        /// </summary>
        /// <param name="recipeParameterReport"></param>
        public async void SaveRMS(RMSData recipeParameterReport, string RecipeName)
        {
            try
            {
                // TaskSaveRMS returns an unstarted task, so it is started here; the method returns
                // without waiting, and a failure inside the task is logged there, not by this
                // catch.
                Task task = TaskSaveRMS(recipeParameterReport, RecipeName);
                task.Start();
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.Error, ex.Message + "\n" + ex.StackTrace);
            }
        }
        public Task TaskSaveRMS(RMSData recipeParameterReport, string RecipeName)
        {

            // The task is created unstarted; the caller must start it.
            Task task = new Task(new Action(() =>
            {
                try
                {
                    ConfigValue cfg = FormMain.configvalue;
                    string filename = cfg.IniLocalPath;
                    // The file name comes from the IniLocalPath pattern, filled by
                    // PGHost.EncodeFilePath with the config, the current time and the recipe name.
                    filename = PGHost.EncodeFilePath(filename, cfg, DateTime.Now, RecipeName);

                    string path = Path.GetDirectoryName(filename);
                    // Creates the target folder before saving.
                    CommonFile.TestAndCreateDir(path);

                    recipeParameterReport.SaveRMSFile(filename);

                    LogStorage.Logs.Add(LogLevel.Trace, filename + "保存成功！");
                }
                catch (Exception error)
                {
                    LogStorage.Logs.Add(LogLevel.Error, error.Message + "\n" + error.StackTrace);
                    // Rethrows after logging so the task ends faulted.
                    throw;
                }
            }));

            return task;
        }

    }
}
