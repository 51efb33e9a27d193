/*
 * Edits the recipes of a model, where a model is a subdirectory of PGHost.strMtpPath holding
 * ".pattern" files and ".xmlRecipe" files. The open recipe lives in dsRecipePatternList: a
 * PGPattern table bound to the pattern grid, five station tables bound to their grids, and an
 * Align table shown through text boxes. All of these tables are defined once at load and then
 * refilled by reading recipe XML into them. Load builds the schemas, lists models and recipes and
 * opens the current recipe, and clicking another recipe first offers to save the open one. Saving
 * copies the align boxes into their row, sorts every table by "No." and writes the whole dataset
 * back. A file watcher on the model directory, started when a model is picked in the combo,
 * carries pattern files being created, renamed or deleted into the other recipe files on disk and
 * into the open dataset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLib.Crypt;
using CommonLib.IO;
using CommonLib.LOG;
using CommonLib.UserDB;
using CommonLib.Windows;
using PG_SERVER2.PGHOST;
using pgdriver;

namespace PG_SERVER2.EDITOR
{
    public partial class FormRecipeEditor : Form
    {
        /// <summary>
        /// Name of the definition file that AddModal writes into each new model directory, with a
        /// default PIN block and white pattern entry.
        /// </summary>
        private static string strOledDefName = "OLEDDef.xml";
        /// <summary>
        /// Set to true by the constructor on every path and handed on to FormWave and FormPinMap.
        /// </summary>
        public bool IsAdmin { get; private set; }
        /// <summary>
        /// One "Recipe" column and one row per ".xmlRecipe" file of the current model, holding the
        /// file name without its extension; bound to DataGridRecipe.
        /// </summary>
        public DataTable dtRecipe = new DataTable();
        /// <summary>
        /// One "Name" column listing the model's ".pattern" files without extension. It is not
        /// bound to a grid here; BtnAddRecipe_Click copies it into a new recipe and
        /// LoadAllPatternInfo compares it with the PGPattern table.
        /// </summary>
        public DataTable dtAllPattern = new DataTable();
        /// <summary>
        /// The PGPattern table. The same instance is bound to DataGridPatternList and added to
        /// dsRecipePatternList, so loading a recipe into the dataset refills the grid.
        /// </summary>
        public DataTable dtRecipePatternList = new DataTable();

        /// <summary>
        /// Driver whose current pattern directory LoadRecipeInfo points at the model directory; the
        /// same instance is passed to FormWave.
        /// </summary>
        PGDriver host = new PGDriver();
        /// <summary>
        /// The open recipe. Its tables are named Align, Gamma, AOI, Mura, TP, Manual and PGPattern;
        /// ReadXml fills rows into existing tables whose names match the XML elements, so these
        /// names must stay as they are for saved recipes to load.
        /// </summary>
        public DataSet dsRecipePatternList = new DataSet();

        /// <summary>
        /// The recipe's name without extension ("Default" before one is loaded); MakeAbsolutePath
        /// appends ".xmlRecipe".
        /// </summary>
        string strDatasetRecipePatternsList = "Default";

        /// <summary>
        /// File name handed to FormWave as its exampleName.
        /// </summary>
        readonly string PG_PIN_DEF_FILE_EXAMPLE = "Pattern.EXAMPLE.xml";

        /// <summary>
        /// Model directory name relative to PGHost.strMtpPath. It is taken from the configuration
        /// at load and from the combo afterwards, and every path in the form is built from it.
        /// </summary>
        private string ModalName = string.Empty;

        /// <summary>
        /// Stays null until CmbModel_SelectedIndexChanged creates it through EnableWatchDirectory,
        /// which also disposes of any earlier watcher.
        /// </summary>
        private MyFileSystemWatchcher FileWatcher = null;


        /// <summary>
        /// The designer layout is built first, and admin mode is then switched on unconditionally.
        /// </summary>
        public FormRecipeEditor()
        {
            InitializeComponent();
            IsAdmin = true;
        }

        /// <summary>
        /// The order matters: InitDataset and InitRecipePatternList create the dataset tables, and
        /// InitRecipeInfo and InitPatternInfo give dtRecipe and dtAllPattern their columns, all
        /// before LoadModelInfo reads any files into them.
        /// </summary>
        private void FormRecipe_Load(object sender, EventArgs e)
        {
            // ModalName has to be set before any method below builds a path from it.
            ModalName = FormMain.configvalue.model_select;
            InitDataset();
            InitRecipeInfo();
            InitPatternInfo();
            InitRecipePatternList();
            LoadModelInfo();
        }

        /// <summary>
        /// Refills dtAllPattern from the "*.pattern" files of the model directory. When the
        /// directory does not exist, the table is left empty; any exception is logged and shown
        /// rather than thrown.
        /// </summary>
        private void GetAllPatternsName()
        {
            try
            {
                // Clear drops the rows but keeps the "Name" column defined by InitPatternInfo.
                dtAllPattern.Clear();
                // The path is built by plain concatenation, so strMtpPath must end with a
                // separator. MakeAbsolutePath uses Path.Combine instead.
                if (Directory.Exists(PGHost.strMtpPath + ModalName))
                {
                    List<FileInfo> infos = CommonFile.GetAllFilesInDirectory(PGHost.strMtpPath + ModalName, "*.pattern");
                    foreach (var info in infos)
                    {
                        DataRow dr = dtAllPattern.NewRow();
                        // The extension is dropped, so a file "W.pattern" gives the row "W".
                        dr["Name"] = Path.GetFileNameWithoutExtension(info.FullName);
                        dtAllPattern.Rows.Add(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonLib.LOG.LogStorage.Logs.Add(LogLevel.ERROR, ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Defines the single "Name" column and then fills it; GetAllPatternsName writes
        /// dr["Name"], so the column must exist first.
        /// </summary>
        private void InitPatternInfo()
        {
            dtAllPattern.Columns.Clear();
            DataColumn pattern = new DataColumn("Name", typeof(string));
            dtAllPattern.Columns.Add(pattern);
            GetAllPatternsName();
        }

        /// <summary>
        /// Builds "&lt;strMtpPath&gt;\&lt;model&gt;\&lt;name&gt;.xmlRecipe" with Path.Combine; for
        /// model "A" and recipe "R1" the file is A\R1.xmlRecipe under the root. Creating the model
        /// directory here means a save never fails because the directory is missing.
        /// </summary>
        private string MakeAbsolutePath(string strDsRecipePatternsListName)
        {
            string modalPath = Path.Combine(PGHost.strMtpPath, ModalName);
            if (!Directory.Exists(modalPath))
            {
                Directory.CreateDirectory(modalPath);
            }

            string filePath = Path.Combine(modalPath, strDsRecipePatternsListName + ".xmlRecipe");
            return filePath;
        }

        /// <summary>
        /// Adds the six station and align tables to dsRecipePatternList. DataSet rejects a second
        /// table with the same name, so this may run only once per form.
        /// </summary>
        private void InitDataset()
        {
            InitAlignPatternList();
            InitGammaPatternList();
            InitAOIPatternList();
            InitMuraPatternList();
            InitTPPatternList();
            InitManualPatternList();
        }

        /// <summary>
        /// Manual station table: an int "No." that defaults to 0 and a string "Name", bound to its
        /// grid with a narrow fixed-width number column and a read-only name.
        /// </summary>
        private void InitManualPatternList()
        {
            var dt = new DataTable();
            dt.Columns.Clear();
            dt.TableName = "Manual";
            dsRecipePatternList.Tables.Add(dt);
            DataColumn pattern = new DataColumn("No.", typeof(int));
            dt.Columns.Add(pattern);
            // The default is set after the column is added to the table, and it still applies to
            // every row created later.
            pattern.DefaultValue = 0;

            pattern = new DataColumn("Name", typeof(string));
            dt.Columns.Add(pattern);

            dataGridViewManual.DataSource = dt;

            dataGridViewManual.AutoColumnSize(true);
            dataGridViewManual.Columns["No."].Width = 30;
            dataGridViewManual.Columns["No."].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewManual.Columns["Name"].ReadOnly = true;
            dataGridViewManual.EnableColumnSort(false);
            dataGridViewManual.Columns[1].SortMode = DataGridViewColumnSortMode.Automatic;
        }

        /// <summary>
        /// TP station table, built the same way as the Manual one.
        /// </summary>
        private void InitTPPatternList()
        {
            var dt = new DataTable();
            dt.Columns.Clear();
            dt.TableName = "TP";
            dsRecipePatternList.Tables.Add(dt);
            DataColumn pattern = new DataColumn("No.", typeof(int));
            pattern.DefaultValue = 0;
            dt.Columns.Add(pattern);

            pattern = new DataColumn("Name", typeof(string));
            dt.Columns.Add(pattern);

            dataGridViewTP.DataSource = dt;

            dataGridViewTP.AutoColumnSize(true);
            dataGridViewTP.Columns["No."].Width = 30;
            dataGridViewTP.Columns["No."].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTP.Columns["Name"].ReadOnly = true;
            dataGridViewTP.EnableColumnSort(false);
            dataGridViewTP.Columns["No."].SortMode = DataGridViewColumnSortMode.Automatic;
        }

        /// <summary>
        /// AOI station table, built the same way as the other station tables.
        /// </summary>
        private void InitAOIPatternList()
        {
            var dt = new DataTable();
            dt.Columns.Clear();
            dt.TableName = "AOI";
            dsRecipePatternList.Tables.Add(dt);
            DataColumn pattern = new DataColumn("No.", typeof(int));
            dt.Columns.Add(pattern);
            pattern.DefaultValue = 0;

            pattern = new DataColumn("Name", typeof(string));
            dt.Columns.Add(pattern);

            dataGridViewAOI.DataSource = dt;
            dataGridViewAOI.Columns["No."].Width = 30;
            dataGridViewAOI.AutoColumnSize(true);
            dataGridViewAOI.Columns["No."].Width = 30;
            dataGridViewAOI.Columns["No."].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewAOI.Columns["Name"].ReadOnly = true;
            dataGridViewAOI.EnableColumnSort(false);
            dataGridViewAOI.Columns["No."].SortMode = DataGridViewColumnSortMode.Automatic;
        }

        /// <summary>
        /// Mura station table, built the same way as the other station tables.
        /// </summary>
        private void InitMuraPatternList()
        {
            var dt = new DataTable();
            dt.Columns.Clear();
            dt.TableName = "Mura";
            dsRecipePatternList.Tables.Add(dt);
            DataColumn pattern = new DataColumn("No.", typeof(int));
            dt.Columns.Add(pattern);
            pattern.DefaultValue = 0;

            pattern = new DataColumn("Name", typeof(string));
            dt.Columns.Add(pattern);

            dataGridViewMura.DataSource = dt;

            dataGridViewMura.AutoColumnSize(true);
            dataGridViewMura.Columns["No."].Width = 30;
            dataGridViewMura.Columns["No."].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewMura.Columns["Name"].ReadOnly = true;
            dataGridViewMura.EnableColumnSort(false);
            dataGridViewMura.Columns["No."].SortMode = DataGridViewColumnSortMode.Automatic;
        }

        /// <summary>
        /// Gamma station table. It holds the number and name, the target luminance and chromaticity
        /// with their min and max limits, check flags, the check colour, and the result columns,
        /// which are hidden below but still saved with the recipe.
        /// </summary>
        private void InitGammaPatternList()
        {
            var dt = new DataTable();
            dt.Columns.Clear();
            dt.TableName = "Gamma";
            dsRecipePatternList.Tables.Add(dt);

            // List of column definitions: name, type, default value
            List<Tuple<string, Type, string>> columns = new List<Tuple<string, Type, string>>
                {
                    new Tuple<string, Type, string>("No.", typeof(int),"0"),
                    new Tuple<string, Type, string>("Name", typeof(string),""),
                    new Tuple<string, Type, string>("Target-Lv", typeof(float), "0"),
                    new Tuple<string, Type, string>("Target-X", typeof(float), "0"),
                    new Tuple<string, Type, string>("Target-Y", typeof(float), "0"),
                    new Tuple<string, Type, string>("Lv Min", typeof(float), "0"),
                    new Tuple<string, Type, string>("Lv Max", typeof(float), "0"),
                    new Tuple<string, Type, string>("X Min", typeof(float), "0"),
                    new Tuple<string, Type, string>("X Max", typeof(float), "0"),
                    new Tuple<string, Type, string>("Y Min", typeof(float), "0"),
                    new Tuple<string, Type, string>("Y Max", typeof(float), "0"),
                    new Tuple<string, Type, string>("CIMUSE", typeof(bool), "True"),
                    new Tuple<string, Type, string>("CHECK", typeof(bool), "True"),
                    new Tuple<string, Type, string>("CHECKType",typeof(string), "WHITE"),
                    new Tuple<string, Type, string>("CHECKRange",typeof(bool), "True"),
                    new Tuple<string, Type, string>("Result L", typeof(string), ""),
                    new Tuple<string, Type, string>("Result LX", typeof(string), ""),
                    new Tuple<string, Type, string>("Result LY", typeof(string), ""),
                    new Tuple<string, Type, string>("Flex L", typeof(string), ""),
                    new Tuple<string, Type, string>("Flex LX", typeof(string), ""),
                    new Tuple<string, Type, string>("Flex LY", typeof(string), ""),
                    new Tuple<string, Type, string>("Voltage R", typeof(string), ""),
                    new Tuple<string, Type, string>("Voltage G", typeof(string), ""),
                    new Tuple<string, Type, string>("Voltage B", typeof(string), ""),
                    new Tuple<string, Type, string>("CostTime", typeof(string), ""),
                    new Tuple<string, Type, string>("AdjCnt", typeof(int), ""),
                    new Tuple<string, Type, string>("SUCCESSED", typeof(bool), "False")
                };

            // Each tuple becomes a column. A non-empty default string is converted by DataColumn
            // to the column type, so "0" becomes 0 in a float column and "True" becomes true in a
            // bool column.
            foreach (var column in columns)
            {
                DataColumn dataColumn = new DataColumn(column.Item1, column.Item2);
                // In this list only "Name", the result and flex strings, the voltage and time
                // strings and the int "AdjCnt" have an empty default, so they end up with "" or 0;
                // the float and bool fallbacks are not reached by the entries above.
                if (column.Item3 == string.Empty)
                {
                    if (column.Item2 == typeof(float))
                        dataColumn.DefaultValue = 0;
                    if (column.Item2 == typeof(bool))
                        dataColumn.DefaultValue = true;
                    if (column.Item2 == typeof(int))
                        dataColumn.DefaultValue = 0;
                    if (column.Item2 == typeof(string))
                        dataColumn.DefaultValue = "";
                }
                else
                {
                    dataColumn.DefaultValue = column.Item3;
                }
                dt.Columns.Add(dataColumn);
            }

            // Binding generates one text column per table column; "CHECKType" is replaced with a
            // combo box column next.
            dataGridViewGamma.DataSource = dt;

            // The combo box column is bound to the same field and inserted at the old column's
            // index, so the column order and the data binding stay unchanged.
            var str = dataGridViewGamma.Columns["CHECKType"].DataPropertyName;

            int colIndex = dataGridViewGamma.GetColumnIndex(str);//获取指定列的索引

            dataGridViewGamma.Columns.Remove(str);  //移除列

            DataGridViewComboBoxColumn cbbx = new DataGridViewComboBoxColumn();  //创建combox列

            if (cbbx != null)
            {
                cbbx.DataPropertyName = str;   //数据绑定字段，相当于这一列绑定数据源哪一列
                cbbx.HeaderText = str;  //标题
                cbbx.Name = str; //设置列名

                // Only these four values can be chosen. A stored value outside them makes the grid
                // raise DataError, which dataGridView_DataError reports.
                cbbx.Items.Add("RED");
                cbbx.Items.Add("GREEN");
                cbbx.Items.Add("BLUE");
                cbbx.Items.Add("WHITE");

            }
            dataGridViewGamma.Columns.Insert(colIndex, cbbx);  //将新列插入到原来的列的位置

            dataGridViewGamma.EnableColumnSort(false);

            dataGridViewGamma.Columns["No."].SortMode = DataGridViewColumnSortMode.Automatic;

            dataGridViewGamma.Columns["No."].Width = 30;
            dataGridViewGamma.Columns["No."].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

            // Number and name stay frozen at the left while the wide gamma table scrolls
            // horizontally.
            dataGridViewGamma.Columns["No."].Frozen = true;
            dataGridViewGamma.Columns["Name"].Frozen = true;

            DisableResultColumn(dataGridViewGamma);
        }

        /// <summary>
        /// Hides twelve result columns by name. The columns stay in the table and in the saved XML;
        /// a name the grid does not have is skipped, because the column indexer gives null for it.
        /// </summary>
        public static void DisableResultColumn(DataGridView dview)
        {
            var resultColumn = new string[] { "Result L", "Result LX", "Result LY", "Flex L", "Flex LX", "Flex LY"
                ,"Voltage R","Voltage G","Voltage B","CostTime","AdjCnt","SUCCESSED" };
            foreach (var item in resultColumn)
            {
                if (dview.Columns[item] != null)
                {
                    dview.Columns[item].Visible = false;
                }
            }
        }

        /// <summary>
        /// Align table, which has no grid. Only row 0 is used; it is edited through the text boxes
        /// by BtnApply_Click and BtnAlign_Click and shown by UpdateAlignInfo.
        /// </summary>
        private void InitAlignPatternList()
        {
            var dt = new DataTable();
            dt.Columns.Clear();
            dt.TableName = "Align";
            dsRecipePatternList.Tables.Add(dt);
            DataColumn pattern = new DataColumn("No.", typeof(int));
            pattern.DefaultValue = 0;
            dt.Columns.Add(pattern);

            pattern = new DataColumn("Name", typeof(string));
            dt.Columns.Add(pattern);

            pattern = new DataColumn("Max_I", typeof(float));
            pattern.DefaultValue = 0;
            dt.Columns.Add(pattern);

            pattern = new DataColumn("Min_I", typeof(float));
            pattern.DefaultValue = 0;
            dt.Columns.Add(pattern);

            pattern = new DataColumn("LightTime", typeof(float));
            // A row made without a LightTime value gets 2000; BtnAlign_Click creates its row this
            // way, until BtnApply_Click overwrites the value from the text box.
            pattern.DefaultValue = 2000;
            dt.Columns.Add(pattern);

            pattern = new DataColumn("Current", typeof(float));
            pattern.DefaultValue = 0;
            dt.Columns.Add(pattern);
        }

        /// <summary>
        /// PGPattern table: an unsigned "No.", the pattern "Name", a hidden "Time" defaulting to
        /// "0:0:0" and "Imax" defaulting to 1000. It is bound to the pattern grid and added to the
        /// dataset, so it is saved with the recipe.
        /// </summary>
        private void InitRecipePatternList()
        {
            dtRecipePatternList.Columns.Clear();
            dtRecipePatternList.TableName = "PGPattern";

            DataColumn pattern = new DataColumn("No.", typeof(uint));
            DataColumn col = new DataColumn("Name", typeof(string));
            DataColumn colTime = new DataColumn("Time", typeof(string));

            DataColumn colImax = new DataColumn("Imax", typeof(float));
            colImax.DefaultValue = 1000;
            colTime.DefaultValue = "0:0:0";
            dtRecipePatternList.Columns.Add(pattern);
            dtRecipePatternList.Columns.Add(col);
            dtRecipePatternList.Columns.Add(colTime);
            dtRecipePatternList.Columns.Add(colImax);
            DataGridPatternList.DataSource = dtRecipePatternList;
            DataGridPatternList.Columns["Time"].Visible = false;
            DataGridPatternList.Columns["Name"].ReadOnly = true;
            dsRecipePatternList.Tables.Add(dtRecipePatternList);
            DataGridPatternList.AutoColumnSize(true);
            DataGridPatternList.Columns["No."].Width = 30;
            DataGridPatternList.EnableColumnFrozen(true);
        }

        /// <summary>
        /// Lists the model directories under PGHost.strMtpPath in the combo, selects the configured
        /// model by text, and loads its recipe list and pattern list. Errors are shown and not
        /// logged.
        /// </summary>
        private void LoadModelInfo()
        {
            try
            {
                string strDir = PGHost.strMtpPath;

                // The root is a directory, so File.Exists is false for it and CreateDirectory
                // runs; CreateDirectory does nothing for a directory that already exists, so the
                // root is ensured either way.
                if (!System.IO.File.Exists(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                DirectoryInfo info = new DirectoryInfo(strDir);
                DirectoryInfo[] dinfo = info.GetDirectories();

                CmbModel.Items.Clear();

                foreach (DirectoryInfo dir in dinfo)
                {
                    CmbModel.Items.Add(dir.Name);
                }
                // The text is set from the configuration without checking that a directory of that
                // name is in the list.
                CmbModel.Text = FormMain.configvalue.model_select;
                LoadRecipeInfo();
                LoadAllPatternInfo();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //Align , Max_I , Min_I , LightTime , Current 
        private void UpdateAlignInfo()
        {
            // Row 0 of Align feeds the four text boxes through ToString, so a stored float 10
            // shows as "10".
            DataTable dtAl = dsRecipePatternList.Tables["Align"];
            if (dtAl != null && dtAl.Rows.Count > 0)
            {
                textBoxAlignPatternName.Text = dtAl.Rows[0]["Name"].ToString();
                textBoxAlignMaxCurrent.Text = dtAl.Rows[0]["Max_I"].ToString();
                textBoxAlignMinCurrent.Text = dtAl.Rows[0]["Min_I"].ToString();
                textBoxLightTime.Text = dtAl.Rows[0]["LightTime"].ToString();
            }
            else
            {
                // A recipe without an Align row shows the designer's values, as a new editor does,
                // not the previous recipe's.
                textBoxAlignPatternName.Text = string.Empty;
                textBoxAlignMaxCurrent.Text = "10";
                textBoxAlignMinCurrent.Text = "1";
                textBoxLightTime.Text = "1000";
            }
        }

        /// <summary>
        /// Empties the open dataset and opens the recipe in the recipe grid's current cell. Without
        /// a current cell, the dataset stays empty and strDatasetRecipePatternsList keeps the
        /// previous name, which a later save would write to.
        /// </summary>
        private void LoadPatternListInfo()
        {
            string strRecipeName = string.Empty;
            DataTableOperation.ClearDataset(dsRecipePatternList);

            if (DataGridRecipe.CurrentCell != null)
            {
                strRecipeName = DataGridRecipe.CurrentCell.Value.ToString();
                strDatasetRecipePatternsList = strRecipeName;
                LoadRecipePatternList(dsRecipePatternList, strRecipeName);

                UpdateAlignInfo();
            }
        }

        /// <summary>
        /// Reads "&lt;strMtpPath&gt;&lt;model&gt;\&lt;recipe&gt;.xmlRecipe" into ds. The rows are
        /// cleared on dsRecipePatternList, which is the dataset passed in at every call site.
        /// </summary>
        private void LoadRecipePatternList(DataSet ds, string strRecipeName)
        {
            string strMTPPATH = PGHost.strMtpPath + ModalName;
            // The extension is spelt as at the other call sites: file names under Mono keep their
            // case.
            string strRecipePath = strMTPPATH + "\\" + strRecipeName + ".xmlRecipe";
            // ReadXml appends rows, so without this clear the new recipe's rows would follow the
            // previous recipe's rows.
            foreach (DataTable table in dsRecipePatternList.Tables)
            {
                table.Rows.Clear();
            }

            if (File.Exists(strRecipePath))
            {
                // The file is read against the existing schema, which gives the typed columns, and
                // the modify state is then cleared through DataTableOperation, the same state
                // WriteChangedXML tests before offering to save.
                ds.ReadXml(strRecipePath);
                DataTableOperation.ClearDatasetModifyFlag(ds);
            }
            else
            {
                // A missing file leaves every table empty, and UpdateAlignInfo then shows the
                // default align values.
                MessageBox.Show(strRecipePath + "文件不存在!");
                CommonLib.LOG.LogStorage.Logs.Add(LogLevel.ERROR, strRecipePath + "文件不存在!");
            }
            UpdateAlignInfo();
        }

        /// <summary>
        /// True when any row of dtPatterns has exactly this name. Single quotes are doubled for the
        /// Select filter, so "A'B" becomes [Name]='A''B'.
        /// </summary>
        private bool PatternInDt(string PatternName, DataTable dtPatterns)
        {
            bool rt = false;
            string strRowFilter = string.Format("[Name]='{0}'", PatternName.Replace("'", "''"));
            DataRow[] drs = dtPatterns.Select(strRowFilter);
            if (drs.Count() > 0) rt = true;
            return rt;
        }

        /// <summary>
        /// True only when both tables have the same row count and every name in each is found in
        /// the other. For example, {A,B} against {A,C} is false, and {A,B} against {B,A} is true.
        /// </summary>
        private bool PatternsIsSame(DataTable dtAllPatterns, DataTable dtRecipePatterns)
        {
            bool rt = true;
            if (dtAllPatterns.Rows.Count != dtRecipePatterns.Rows.Count) rt = false;
            foreach (DataRow dr in dtAllPattern.Rows)
            {
                string strPatternName = dr["Name"].ToString();
                if (!PatternInDt(strPatternName, dtRecipePatterns))
                {
                    rt = false;
                }
            }
            foreach (DataRow dr in dtRecipePatterns.Rows)
            {
                string strPatternName = dr["Name"].ToString();
                if (!PatternInDt(strPatternName, dtAllPattern))
                {
                    rt = false;
                }
            }
            return rt;
        }

        /// <summary>
        /// Refills dtAllPattern from the "*.pattern" files, as GetAllPatternsName does, and then
        /// compares the result with the open recipe's PGPattern table.
        /// </summary>
        private void LoadAllPatternInfo()
        {
            try
            {
                dtAllPattern.Clear();
                if (Directory.Exists(PGHost.strMtpPath + ModalName))
                {
                    List<FileInfo> infos = CommonFile.GetAllFilesInDirectory(PGHost.strMtpPath + ModalName, "*.pattern");
                    foreach (var info in infos)
                    {
                        DataRow dr = dtAllPattern.NewRow();
                        dr["Name"] = Path.GetFileNameWithoutExtension(info.FullName);
                        dtAllPattern.Rows.Add(dr);
                    }

                    PatternsIsSame(dtAllPattern, dsRecipePatternList.Tables["PGPattern"]);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// One read-only "Recipe" column bound to the recipe grid.
        /// </summary>
        private void InitRecipeInfo()
        {
            dtRecipe.Columns.Clear();
            DataColumn col = new DataColumn("Recipe", typeof(string));
            dtRecipe.Columns.Add(col);
            DataGridRecipe.DataSource = dtRecipe;
            DataGridRecipe.Columns[0].ReadOnly = true;
            DataGridRecipe.AutoColumnSize(true);
        }

        /// <summary>
        /// Switching the model updates the configuration, reloads the recipe list and the open
        /// recipe, and moves the file watcher to the new model directory. This is the only place
        /// where FileWatcher is created.
        /// </summary>
        private void CmbModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            ModalName = CmbModel.Text;
            FormMain.configvalue.model_select = ModalName;
            LoadRecipeInfo();

            EnableWatchDirectory(PGHost.strMtpPath + ModalName);
        }

        /// <summary>
        /// Refills dtRecipe from the "*.XMLRecipe" files of the model directory and points the
        /// driver at that directory. It then reopens the recipe in the grid's current cell, even
        /// when the directory does not exist.
        /// </summary>
        private void LoadRecipeInfo()
        {
            try
            {
                if (Directory.Exists(PGHost.strMtpPath + ModalName))
                {
                    dtRecipe.Rows.Clear();
                    List<FileInfo> infos = CommonFile.GetAllFilesInDirectory(PGHost.strMtpPath + ModalName, "*.XMLRecipe");
                    foreach (var info in infos)
                    {
                        DataRow dr = dtRecipe.NewRow();
                        // Everything up to the last dot is kept, so "A.B.xmlRecipe" gives the
                        // recipe "A.B".
                        string recipename = info.Name.Remove(info.Name.LastIndexOf("."));
                        dr["Recipe"] = recipename;
                        dtRecipe.Rows.Add(dr);
                    }

                    host.setCurrentPatternDirectory(PGHost.strMtpPath + ModalName);
                }
                LoadPatternListInfo();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Appends the selected patterns to the Mura table and then runs DataTableSortIndex on
        /// "No.", as the add handlers for every station do.
        /// </summary>
        private void BtnMura_Click(object sender, EventArgs e)
        {
            DataTable dt = dataGridViewMura.DataSource as DataTable;
            addPatternToDB(dt);
            dataGridViewMura.DataTableSortIndex("No.");
        }

        /// <summary>
        /// Empties every table of the open dataset and the list of all patterns, keeping their
        /// columns.
        /// </summary>
        private void ClearPatternList()
        {
            try
            {
                foreach (DataTable table in dsRecipePatternList.Tables)
                {
                    table.Rows.Clear();
                }
                dtAllPattern.Rows.Clear();
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.Message + "\n" + ex.StackTrace);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the current model directory; the existing comment below gives the conditions.
        /// After the delete, the recipe list is reloaded, and ModalName and the configuration still
        /// name the deleted model.
        /// </summary>
        private void DelModal()
        {
            string strRecipePath = PGHost.strMtpPath + ModalName;

            try
            {
                if (Directory.Exists(strRecipePath))
                {
                    // The model goes with its definition files once it holds no recipe and no
                    // pattern, as in BtnDelRecipe_Click. Otherwise the non-recursive delete throws
                    // and the error is shown.
                    bool bEmpty = CommonFile.GetAllFilesInDirectory(strRecipePath, "*.xmlrecipe").Count == 0 && CommonFile.GetAllFilesInDirectory(strRecipePath, "*.Pattern").Count == 0;
                    Directory.Delete(strRecipePath, bEmpty);
                    MessageBox.Show(strRecipePath + "已经删除完毕!");
                    LoadRecipeInfo();
                    LoadRecipeInfo();
                }
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.Message + "\n" + ex.StackTrace);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Creates a model named by the combo text, together with a default definition file, and
        /// reloads the model and recipe lists. An existing directory is left untouched and only the
        /// lists are reloaded.
        /// </summary>
        private void AddModal()
        {
            // ModalName is captured before the reloads and restored after them, so a change made
            // to it while the combo is refilled does not outlast this method.
            string strModalName = ModalName;
            string strPath = PGHost.strMtpPath + CmbModel.Text;
            try
            {
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                    string strXML = @"<?xml version = ""1.0"" encoding = ""utf-8"" ?><ROOT><PIN><Red1>39</Red1><Green1>38</Green1><Blue1>37</Blue1><Red2>38</Red2><Green2>37</Green2><Blue2>39</Blue2></PIN><WhitePattern>W.pattern</WhitePattern></ROOT>";
                    System.IO.File.WriteAllText(strPath + "\\" + strOledDefName, strXML);
                    MessageBox.Show(strPath + "已经添加!");
                }
                LoadModelInfo();
                LoadRecipeInfo();
                ModalName = strModalName;
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.Message + "\n" + ex.StackTrace);
                MessageBox.Show(ex.Message);
            }
        }

        private void BtnAddModal_Click(object sender, EventArgs e)
        {
            AddModal();
        }

        private void BtnDelModal_Click(object sender, EventArgs e)
        {
            DelModal();
        }

        /// <summary>
        /// Writes the whole open dataset to the named recipe file, creating the model directory if
        /// needed. WriteXml writes no schema, so the column types on reload come from the tables
        /// built at load.
        /// </summary>
        private void WriteDsFileName(string dsFileName)
        {
            string strTarget = MakeAbsolutePath(dsFileName);
            // After AcceptChanges no row carries pending changes, so the modify check in
            // WriteChangedXML sees the dataset as saved.
            dsRecipePatternList.AcceptChanges();
            dsRecipePatternList.WriteXml(strTarget);
        }

        /// <summary>
        /// Save order: the align boxes are copied into the Align row first, the user confirms if
        /// any table is empty, then the tables are sorted and written. An exception thrown inside
        /// BtnApply_Click is caught there and does not stop the save.
        /// </summary>
        private void BtnSavePatterns_Click(object sender, EventArgs e)
        {
            try
            {
                BtnApply_Click(sender, e);


                if (!DataTableOperation.DatasetHasEmptyTable(dsRecipePatternList) || MessageBox.Show("有参数没有配置，确认要保存吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    sortAllDatatable();
                    WriteDsFileName(strDatasetRecipePatternsList);
                    MessageBox.Show("Recipe保存完毕");
                    // When the form is shown modally, setting DialogResult closes it after the
                    // save.
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.Message + "\n" + ex.StackTrace);
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Each table is sorted by its "No." column through DataTableConfig.SortDB on a copy, then
        /// emptied and refilled from that copy. The same table instance is kept, so its grid
        /// binding stays in place. All seven tables defined in this form have a "No." column.
        /// </summary>
        private void sortAllDatatable()
        {
            foreach (DataTable table in dsRecipePatternList.Tables)
            {
                DataTable dtSorted = DataTableConfig.SortDB(table.Copy(), table.Columns["No."].ColumnName, false);
                table.Rows.Clear(); table.Merge(dtSorted);
            }
        }

        /// <summary>
        /// Creates a recipe that lists every pattern file and has empty station tables. The default
        /// name is the current recipe plus "new"; with no current row, null plus "new" gives "new".
        /// A null answer from the input box leaves everything unchanged.
        /// </summary>
        private void BtnAddRecipe_Click(object sender, EventArgs e)
        {
            try
            {
                string recipeName = null;
                if (DataGridRecipe.CurrentRow != null)
                    recipeName = DataGridRecipe.CurrentRow.Cells["Recipe"].Value.ToString();
                string strNewRecipeName = recipeName + "new";
                strNewRecipeName = CustomWindows.InputBox("Please input New Recipe Name", "    new Recipe name", strNewRecipeName);
                if (strNewRecipeName != null)
                {
                    // This clears the open dataset itself, so any unsaved edits of the open recipe
                    // are dropped before the new recipe is built in it.
                    foreach (DataTable dt in dsRecipePatternList.Tables)
                    {
                        dt.Rows.Clear();
                    }

                    DataTable target = dsRecipePatternList.Tables["PGPattern"];
                    GetAllPatternsName();
                    int i = 0;
                    // The patterns are copied in reverse and numbered from 1: for dtAllPattern
                    // rows [A,B,C], the rows become 1 C, 2 B, 3 A.
                    for (int zz = dtAllPattern.Rows.Count - 1; zz >= 0; zz--)
                    {
                        DataRow dr = target.NewRow();
                        dr["No."] = i + 1;
                        dr["Name"] = dtAllPattern.Rows[zz]["Name"];
                        dr["Time"] = "0:0:0";
                        dr["Imax"] = "1000";
                        target.Rows.Add(dr);
                        ++i;
                    }
                    WriteDsFileName(strNewRecipeName);
                    // The new file is written first and the list is reloaded afterwards; the
                    // reload reopens whichever recipe is current in the grid.
                    LoadRecipeInfo();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// After confirmation, deletes the current recipe's file. When the model directory then
        /// holds neither recipe nor pattern files, the watcher is disposed and the directory itself
        /// is removed. The grid row is then dropped and the pattern list refreshed.
        /// </summary>
        private void BtnDelRecipe_Click(object sender, EventArgs e)
        {
            if (DataGridRecipe.CurrentCell != null)
            {
                if (MessageBox.Show(this, "确定要删除选中行数据码？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    try
                    {
                        int iRowIndex = DataGridRecipe.CurrentCell.RowIndex;
                        File.Delete(PGHost.strMtpPath + ModalName + "\\" + DataGridRecipe.CurrentCell.Value.ToString() + ".xmlRecipe");
                        List<FileInfo> recipes = CommonFile.GetAllFilesInDirectory(PGHost.strMtpPath + ModalName, "*.xmlrecipe");
                        List<FileInfo> patterns = CommonFile.GetAllFilesInDirectory(PGHost.strMtpPath + ModalName, "*.Pattern");
                        if (recipes.Count == 0 && patterns.Count == 0)
                        {
                            // The watcher watches this directory and is disposed before the
                            // directory is deleted.
                            FileWatcher.Dispose();
                            CommonFile.ForceDeleteDirectory(PGHost.strMtpPath + ModalName);
                        }
                        DataGridRecipe.Rows.RemoveAt(iRowIndex);
                        LoadAllPatternInfo();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Renames the current recipe's file to the entered name. File.Move throws when the target
        /// already exists, and that error is shown.
        /// </summary>
        private void BtnRenRecipe_Click(object sender, EventArgs e)
        {
            try
            {
                string recipeName = null;
                if (DataGridRecipe.SelectedCells.Count > 0)
                {
                    recipeName = DataGridRecipe.CurrentRow.Cells["Recipe"].Value.ToString();
                    string strNewRecipeName = recipeName + "new";
                    strNewRecipeName = CustomWindows.InputBox("Please input New Recipe Name", "    new Recipe name", strNewRecipeName);

                    if (strNewRecipeName != null)
                    {
                        string strRecipeName = PGHost.strMtpPath + ModalName + "\\" + DataGridRecipe.CurrentCell.Value.ToString() + ".xmlRecipe";
                        string newRecipeName = PGHost.strMtpPath + ModalName + "\\" + strNewRecipeName + ".xmlRecipe";
                        File.Move(strRecipeName, newRecipeName);
                        LoadRecipeInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the selected recipe's file under the entered name. File.Copy does not overwrite
        /// here, so keeping an existing name makes the copy fail with a shown error.
        /// </summary>
        private void BtnCopyRecipe_Click(object sender, EventArgs e)
        {
            try
            {
                string recipeName = null;
                if (DataGridRecipe.SelectedCells.Count > 0)
                {
                    recipeName = DataGridRecipe.SelectedCells[0].Value.ToString();
                    string strNewRecipeName = recipeName + "new";
                    strNewRecipeName = CustomWindows.InputBox("Please input New Recipe Name", "    new Recipe name", strNewRecipeName);
                    if (strNewRecipeName != null)
                    {
                        string recipename = PGHost.strMtpPath + ModalName + "\\" + DataGridRecipe.CurrentCell.Value.ToString() + ".xmlRecipe";
                        string newRecipeName = PGHost.strMtpPath + ModalName + "\\" + strNewRecipeName + ".xmlRecipe";
                        File.Copy(recipename, newRecipeName);
                        LoadRecipeInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the current pattern file under a new name. The default offered is the old name,
        /// so accepting it unchanged makes File.Copy fail because the target exists. When the
        /// watcher is running, its Created event adds the copy to the recipes.
        /// </summary>
        private void button_copy_pattern_Click(object sender, EventArgs e)
        {
            try
            {
                string oldPattern = "";
                if(DataGridPatternList.CurrentCell != null)
                {
                    oldPattern = DataGridPatternList.CurrentRow.Cells["Name"].Value.ToString();
                    oldPattern = PGHost.strMtpPath + ModalName + "\\" + oldPattern + ".pattern";
                    string newPattern = CustomWindows.InputBox("Please input New pattern Name", "   New Pattern File Name", DataGridPatternList.CurrentRow.Cells["Name"].Value.ToString());
                    if(!string.IsNullOrEmpty(newPattern))
                    {
                        newPattern = PGHost.strMtpPath + ModalName + "\\" + newPattern + ".pattern";
                        File.Copy(oldPattern, newPattern);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LogStorage.Logs.Add(LogLevel.WARNING, ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds the selected patterns to the Manual table and then runs DataTableSortIndex on
        /// "No.".
        /// </summary>
        private void BtnManual_Click(object sender, EventArgs e)
        {
            DataTable dt = dataGridViewManual.DataSource as DataTable;
            addPatternToDB(dt);
            dataGridViewManual.DataTableSortIndex("No.");
        }

        /// <summary>
        /// Makes the current pattern the align pattern. If Align has no row, one is created with
        /// default currents, LightTime 2000 and a blank name. The current text boxes are not read
        /// here; BtnApply_Click copies them in on save.
        /// </summary>
        private void BtnAlign_Click(object sender, EventArgs e)
        {
            try
            {
                if (DataGridPatternList.CurrentCell == null) return;
                DataTable dt = dsRecipePatternList.Tables["Align"];
                if (dt.Rows.Count < 1)
                {
                    DataRow dr = dt.NewRow();
                    dr["Name"] = " ";
                    dt.Rows.Add(dr);
                }
                textBoxAlignPatternName.Text = DataGridPatternList.CurrentRow.Cells["Name"].Value.ToString();
                dt.Rows[0]["Name"] = textBoxAlignPatternName.Text;
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Starts PGEDITOR.exe from the application folder and blocks the UI thread until it exits;
        /// the button is hidden in the designer.
        /// </summary>
        private void BtnPGEDITOR_Click(object sender, EventArgs e)
        {
            try
            {
                string exePath = Application.StartupPath;
                exePath += "\\PGEDITOR.exe";
                System.Diagnostics.Process.Start(exePath).WaitForExit();
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds the selected patterns to the Gamma table; the new rows get the column defaults from
        /// InitGammaPatternList.
        /// </summary>
        private void BtnGamma_Click(object sender, EventArgs e)
        {
            DataTable dt = dataGridViewGamma.DataSource as DataTable;
            addPatternToDB(dt);
            dataGridViewGamma.DataTableSortIndex("No.");
        }

        /// <summary>
        /// Appends each selected pattern that dt does not already hold, numbered after the current
        /// rows: a table with 3 rows gets No. 4, then 5. The table must have "Name" and "No."
        /// columns, as all station tables do.
        /// </summary>
        private void addPatternToDB(DataTable dt)
        {
            try
            {
                if (DataGridPatternList.CurrentCell == null) return;
                foreach (DataGridViewRow item in DataGridPatternList.SelectedRows)
                {
                    string strPatternName = item.Cells["Name"].Value.ToString();
                    if (!DataTableOperation.isDuplicatePattern(dt, "Name", strPatternName))
                    {
                        DataRow dr = dt.NewRow();
                        dr["Name"] = strPatternName;
                        dr["No."] = dt.Rows.Count + 1;
                        dt.Rows.Add(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the four align text boxes into Align row 0, creating the row with No. 1 when none
        /// exists, and resets Current to 0.
        /// </summary>
        private void BtnApply_Click(object sender, EventArgs e)
        {
            try
            {
                DataTable dt = dsRecipePatternList.Tables["Align"];



                string strMax_I = textBoxAlignMaxCurrent.Text;
                string strMin_I = textBoxAlignMinCurrent.Text;
                string strLightTime = textBoxLightTime.Text;
                string strAlignName = textBoxAlignPatternName.Text;
                //Align , Max_I , Min_I , LightTime , Current 
                if (dt.Rows.Count < 1)
                {
                    DataRow dr = dt.NewRow();
                    dr[0] = 1;
                    dt.Rows.Add(dr);
                }
                // The assignments run in order, and a text that cannot be converted to float
                // throws partway through. Cells set before the failing one keep their new values,
                // and the error is shown.
                dt.Rows[0]["Name"] = strAlignName;
                dt.Rows[0]["Max_I"] = strMax_I;
                dt.Rows[0]["Min_I"] = strMin_I;
                dt.Rows[0]["Current"] = 0;
                dt.Rows[0]["LightTime"] = strLightTime;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// When the open dataset has pending changes, asks whether to write them to the open
        /// recipe's file; choosing Cancel leaves the file as it was.
        /// </summary>
        private bool WriteChangedXML()
        {
            bool rt = false;
            if (DataTableOperation.DatasetIsModify(dsRecipePatternList))
            {
                if (MessageBox.Show(strDatasetRecipePatternsList + "已经被修改,是否保存修改?", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    WriteDsFileName(strDatasetRecipePatternsList);
                }
            }
            return rt;
        }

        /// <summary>
        /// The form still closes when the user chooses Cancel in the save prompt, so unsaved edits
        /// are then lost.
        /// </summary>
        private void FormRecipe_FormClosing(object sender, FormClosingEventArgs e)
        {
            WriteChangedXML();
        }

        /// <summary>
        /// The save prompt must run before strDatasetRecipePatternsList changes, because it writes
        /// to the recipe still open. Every click then reloads the clicked recipe from disk, even
        /// when it is the same recipe.
        /// </summary>
        private void DataGridRecipe_MouseClick(object sender, MouseEventArgs e)
        {
            WriteChangedXML();
            if (DataGridRecipe.CurrentCell == null) return;
            strDatasetRecipePatternsList = DataGridRecipe.CurrentCell.Value.ToString();
            DataTableOperation.ClearDataset(dsRecipePatternList);
            LoadRecipePatternList(dsRecipePatternList, strDatasetRecipePatternsList);
        }

        private void BtnEditGamma_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog receives the bound Gamma table itself rather than a copy, so its
                // edits appear in the grid and count as changes to the open recipe.
                using (FormGammaEditor dlg = new FormGammaEditor())
                {
                    dlg.StartPosition = FormStartPosition.CenterScreen;
                    dlg.dtGamma = dataGridViewGamma.DataSource as DataTable;

                    dlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Adds the selected patterns to the AOI table and then runs DataTableSortIndex on "No.".
        /// </summary>
        private void BtnAOI_Click(object sender, EventArgs e)
        {
            DataTable dt = dataGridViewAOI.DataSource as DataTable;
            addPatternToDB(dt);
            dataGridViewAOI.DataTableSortIndex("No.");
        }

        private void dataGridViewGamma_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
        }
        /// <summary>
        /// Adds the selected patterns to the TP table and then runs DataTableSortIndex on "No.".
        /// </summary>
        private void BtnTP_Click(object sender, EventArgs e)
        {
            DataTable dt = dataGridViewTP.DataSource as DataTable;
            addPatternToDB(dt);
            dataGridViewTP.DataTableSortIndex("No.");
        }

        /// <summary>
        /// Context menu shared by the TP, Manual, Mura and AOI grids. SourceControl tells which
        /// grid opened it, and that grid's table loses the selected rows, which are then
        /// renumbered.
        /// </summary>
        private void MenuItemRemove_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            ContextMenuStrip contextMenuStrip = menuItem.Owner as ContextMenuStrip;
            DataGridView dataGrid = contextMenuStrip.SourceControl as DataGridView;
            DataTable dt = (DataTable)dataGrid.DataSource;
            foreach (DataGridViewRow viewRow in dataGrid.SelectedRows)
            {
                int index = viewRow.Index;
                dt.Rows.RemoveAt(index);
            }
            dataGrid.DataTableSortIndex("No.");
        }

        /// <summary>
        /// Runs after each binding of a grid. It sets the column headers to translations of the
        /// bound field names, locks "No." and "Name", and turns off sorting and column resizing, so
        /// these settings are applied again after every rebinding.
        /// </summary>
        private void DataGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            DataGridView dataGrid = sender as DataGridView;
            foreach (DataGridViewColumn col in dataGrid.Columns)
            {
                col.HeaderText = FormMain.translate.GetTranslate(col.DataPropertyName);
            }
            if (dataGrid.Columns.Contains("No.")) dataGrid.Columns["No."].ReadOnly = true;
            if (dataGrid.Columns.Contains("Name")) dataGrid.Columns["Name"].ReadOnly = true;
            dataGrid.EnableColumnSort(false);
            dataGrid.SetColumnAttrib("Resizable", DataGridViewTriState.False);

        }
        /// <summary>
        /// The selected row moves one place up, and the "No." values are then rewritten to follow
        /// the new order. The other up and down handlers below follow the same two steps.
        /// </summary>
        private void BtnGammaUp_Click(object sender, EventArgs e)
        {
            dataGridViewGamma.DataRowUp();
            dataGridViewGamma.DataTableSortIndex("No.");
        }

        private void BtnGammaDown_Click(object sender, EventArgs e)
        {
            dataGridViewGamma.DataRowDown();
            dataGridViewGamma.DataTableSortIndex("No.");
        }

        private void BtnAOIUp_Click(object sender, EventArgs e)
        {
            dataGridViewAOI.DataRowUp();
            dataGridViewAOI.DataTableSortIndex("No.");
        }

        private void BtnAOIDown_Click(object sender, EventArgs e)
        {
            dataGridViewAOI.DataRowDown();
            dataGridViewAOI.DataTableSortIndex("No.");
        }

        private void BtnMuraUp_Click(object sender, EventArgs e)
        {
            dataGridViewMura.DataRowUp();
            dataGridViewMura.DataTableSortIndex("No.");
        }

        private void BtnMuraDown_Click(object sender, EventArgs e)
        {
            dataGridViewMura.DataRowDown();
            dataGridViewMura.DataTableSortIndex("No.");
        }

        private void BtnManualUp_Click(object sender, EventArgs e)
        {
            dataGridViewManual.DataRowUp();
            dataGridViewManual.DataTableSortIndex("No.");
        }

        private void BtnManualDown_Click(object sender, EventArgs e)
        {
            dataGridViewManual.DataRowDown();
            dataGridViewManual.DataTableSortIndex("No.");
        }

        private void BtnTPUp_Click(object sender, EventArgs e)
        {
            dataGridViewTP.DataRowUp();
            dataGridViewTP.DataTableSortIndex("No.");
        }

        private void BtnTPDown_Click(object sender, EventArgs e)
        {
            dataGridViewTP.DataRowDown();
            dataGridViewTP.DataTableSortIndex("No.");
        }


        /// <summary>
        /// Reports a bad cell value with its 1-based row, so row index 2 is shown as row 3,
        /// together with the column header and the exception text. The message is logged and shown.
        /// </summary>
        private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            DataGridView dview = sender as DataGridView;
            string strErr = string.Format("第{0}行,[{1}]列", e.RowIndex + 1, dview.Columns[e.ColumnIndex].HeaderText) + e.Exception.Message;
            CommonLib.LOG.LogStorage.Logs.Add(LogLevel.ERROR, strErr);
            MessageBox.Show(strErr);
        }

        /// <summary>
        /// Removes the selected rows, then renumbers "No." so no gap is left. The other delete
        /// handlers below do the same for their station.
        /// </summary>
        private void BtnDelGamma_Click(object sender, EventArgs e)
        {

            dataGridViewGamma.DeleteSelectDataRow();
            dataGridViewGamma.DataTableSortIndex("No.");
        }

        private void BtnDelAOI_Click(object sender, EventArgs e)
        {
            dataGridViewAOI.DeleteSelectDataRow();
            dataGridViewAOI.DataTableSortIndex("No.");
        }

        private void BtnDelMura_Click(object sender, EventArgs e)
        {
            dataGridViewMura.DeleteSelectDataRow();
            dataGridViewMura.DataTableSortIndex("No.");
        }

        private void BtnDelManual_Click(object sender, EventArgs e)
        {
            dataGridViewManual.DeleteSelectDataRow();
            dataGridViewManual.DataTableSortIndex("No.");
        }

        private void BtnDelTP_Click(object sender, EventArgs e)
        {
            dataGridViewTP.DeleteSelectDataRow();
            dataGridViewTP.DataTableSortIndex("No.");
        }

        /// <summary>
        /// An empty name opens FormWave for a new pattern.
        /// </summary>
        private void button_new_pattern_Click(object sender, EventArgs e)
        {
            try
            {
                string PatternName = "";

                showPattern(PatternName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens FormWave on the model directory with the shared driver. When the dialog returns
        /// OK, saveFile writes the pattern and the saved name is reported. For a non-empty name, a
        /// current row in the pattern grid is required.
        /// </summary>
        private void showPattern(string strPatternName)
        {
            try
            {
                using (FormWave dlg = new FormWave())
                {
                    dlg.Tag = this;
                    dlg.IsAdmin = IsAdmin;
                    dlg.strDirectory = ModalName;
                    dlg.host = host;
                    dlg.exampleName = PG_PIN_DEF_FILE_EXAMPLE;
                    if (strPatternName == "")
                    {
                        dlg.PatternName = strPatternName;
                    }
                    else
                    {
                        // Returning inside the using block still disposes of the dialog.
                        if (DataGridPatternList.CurrentCell == null) return;
                        dlg.PatternName = strPatternName;
                    }

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        dlg.saveFile();
                        MessageBox.Show(dlg.PatternName + ".pattern保存完毕");
                        strPatternName = dlg.PatternName;
                        LoadInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The watcher's state is saved and the watcher stopped while the pattern is edited, so
        /// rewriting the existing pattern file is not taken as a pattern being created, renamed or
        /// deleted. The state is restored afterwards.
        /// </summary>
        private void BtnEditPattern_Click(object sender, EventArgs e)
        {
            string oldPattern = "";
            if (DataGridPatternList.CurrentCell != null)
            {
                oldPattern = DataGridPatternList.CurrentRow.Cells["Name"].Value.ToString();

                bool rt = StopWatchDirectory();
                showPattern(oldPattern);
                EnWatchEvent(rt);
            }
        }

        /// <summary>
        /// Renames the current pattern's file. The watcher's Renamed event then carries the new
        /// name into the recipes, and File.Move fails with a shown error when the target exists.
        /// </summary>
        private void button_rename_pattern_Click(object sender, EventArgs e)
        {
            try
            {
                string patternName = null;
                if (DataGridRecipe.SelectedCells.Count > 0)
                {
                    patternName = DataGridPatternList.SelectedCells[0].Value.ToString();
                    if (patternName != null)
                    {
                        string oldPattern = PGHost.strMtpPath + ModalName + "\\" + DataGridPatternList.CurrentRow.Cells["Name"].Value.ToString() + ".pattern";
                        string newPattern = CustomWindows.InputBox("Please input New pattern Name", "   New Pattern File Name", DataGridPatternList.CurrentRow.Cells["Name"].Value.ToString());
                        if (!string.IsNullOrEmpty(newPattern))
                        {
                            newPattern = PGHost.strMtpPath + ModalName + "\\" + newPattern + ".pattern";
                            File.Move(oldPattern, newPattern);
                            LoadInfo();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void LoadInfo()
        {

        }

        /// <summary>
        /// After confirmation, deletes the current pattern's file and lets OnDeleted remove it from
        /// the recipes. When the file is already gone, only the row is removed from the bound
        /// table.
        /// </summary>
        private void button_delete_pattern_Click(object sender, EventArgs e)
        {
            if (DataGridPatternList.CurrentCell != null)
            {
                if (MessageBox.Show(this, "确定要删除选中行数据码？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    try
                    {
                        string patternName = null;
                        if (DataGridPatternList.SelectedRows.Count > 0)
                        {
                            patternName = DataGridPatternList.CurrentRow.Cells["Name"].Value.ToString();
                            if (patternName != null)
                            {
                                string strPatternName = PGHost.strMtpPath + ModalName + "\\" + patternName + ".pattern";
                                if (!File.Exists(strPatternName))
                                {
                                    DataGridPatternList.Rows.Remove(DataGridPatternList.CurrentRow);
                                }
                                else
                                {
                                    File.Delete(strPatternName);
                                }
                                LoadInfo();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any earlier watcher with one on MTPPath for "*.Pattern", watching file name,
        /// directory name and attribute changes, and hooks up the four handlers below.
        /// </summary>
        private void EnableWatchDirectory(string MTPPath)
        {
            NotifyFilters notifyFilters = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes;

            if (FileWatcher != null)
            {
                FileWatcher.Dispose();
                FileWatcher = null;
            }
            FileWatcher = new MyFileSystemWatchcher(MTPPath, "*.Pattern", notifyFilters);
            FileWatcher.Changed += OnChanged;
            FileWatcher.Created += OnCreated;
            FileWatcher.Renamed += OnRenamed;
            FileWatcher.Deleted += OnDeleted;
        }

        /// <summary>
        /// Returns whether the watcher was raising events before this stop, so EnWatchEvent can
        /// restore that state; returns false when there is no watcher.
        /// </summary>
        private bool StopWatchDirectory()
        {
            bool rt = false;
            if (FileWatcher != null)
            {
                rt = FileWatcher.EnableRaisingEvents;
                FileWatcher.Stop();
            }
            return rt;
        }

        /// <summary>
        /// true starts the watcher and false stops it; it is given the value returned by
        /// StopWatchDirectory.
        /// </summary>
        private void EnWatchEvent(bool bEn)
        {
            if (bEn)
                FileWatcher.Start();
            else
                FileWatcher.Stop();
        }

        /// <summary>
        /// A change to a pattern file's content needs no change to any recipe, so nothing is done
        /// here.
        /// </summary>
        private void OnChanged(object sender, FileSystemEventArgs e)
        {
        }

        private void DataTableAddPattern(DataTable dt, string PatternName)
        {
        }

        /// <summary>
        /// Appends the pattern to the PGPattern table with Time "0:0:0" and Imax "1000", then
        /// renumbers the table by "No.".
        /// </summary>
        private void DataSetAddPattern(DataSet ds, string PatternName)
        {
            DataTable dt = ds.Tables["PGPattern"];
            DataRow row = dt.NewRow();
            row["Name"] = PatternName;
            row["Time"] = "0:0:0";
            row["Imax"] = "1000";
            dt.Rows.Add(row);

            DataTableOperation.DataTableSortIndex(dt, "No.");//sort index
        }

        /// <summary>
        /// Adds a pattern to a recipe file on disk by reading, changing and rewriting it. A fresh
        /// DataSet infers its schema from the XML, since none was written with it. Failures, such
        /// as a file with no PGPattern table, are only logged and leave the file unchanged.
        /// </summary>
        private void XMLDataSetAddPattern(string xmlDsFileName, string PatternName)
        {
            try
            {
                DataSet ds = new DataSet();
                ds.ReadXml(xmlDsFileName);
                DataSetAddPattern(ds, PatternName);
                ds.WriteXml(xmlDsFileName);
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Every table is searched, so the name leaves the PGPattern list and all station lists.
        /// Pending changes are kept, so the open recipe's unsaved edits still ask to be saved.
        /// </summary>
        private void DataSetRemovePattern(DataSet ds, string PatternName)
        {
            foreach (DataTable dt in ds.Tables)
            {
                if (!dt.Columns.Contains("Name")) continue;
                // From the end, so a removal shifts no row still to be checked.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    if (dt.Rows[i]["Name"].ToString() == PatternName)
                        dt.Rows.Remove(dt.Rows[i]);
                }
                // After a removal, the numbers are rewritten so they stay consecutive.
                DataTableOperation.DataTableSortIndex(dt, "No.");//sort index


            }
        }

        /// <summary>
        /// Removes a pattern from a recipe file on disk by reading and rewriting it, logging any
        /// failure.
        /// </summary>
        private void XMLDataSetRemovePattern(string FileName, string PatternName)
        {
            try
            {
                DataSet ds = new DataSet();
                ds.ReadXml(FileName);
                DataSetRemovePattern(ds, PatternName);
                ds.WriteXml(FileName);
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Watcher events arrive on another thread, so the handler re-invokes itself on the UI
        /// thread and waits for that call to finish. The extension test ignores case, so
        /// "W.PATTERN" also matches. With no current recipe row, nothing is changed.
        /// </summary>
        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new FileSystemEventHandler(OnDeleted), sender, e);
                return;
            }
            string ext = Path.GetExtension(e.FullPath);
            string PatternName = Path.GetFileNameWithoutExtension(e.Name);
            if (ext.ToUpper() == ".Pattern".ToUpper())
            {
                if (DataGridRecipe.CurrentRow == null) return;

                // The open recipe's file is changed too: a removed row is no pending change, so no
                // save prompt would bring the removal to it.
                foreach (DataGridViewRow dr in DataGridRecipe.Rows)
                {
                    string recipeName = dr.Cells["Recipe"].Value.ToString();
                    recipeName = Path.Combine(
                        PGHost.strMtpPath,
                        ModalName,
                        recipeName + ".xmlRecipe");
                    XMLDataSetRemovePattern(recipeName, PatternName);
                }
                DataSetRemovePattern(dsRecipePatternList, PatternName);
            }
        }

        /// <summary>
        /// Renamed patterns are updated in every recipe file except the open one; the open recipe
        /// changes only in memory, and that counts as a pending change for the save prompt. The
        /// test uses the new extension, so renaming "A.pattern" to "A.txt" is ignored.
        /// </summary>
        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new RenamedEventHandler(OnRenamed), sender, e);
                return;
            }
            string ext = Path.GetExtension(e.FullPath);
            string oldPatternname = Path.GetFileNameWithoutExtension(e.OldFullPath);
            string newPatternName = Path.GetFileNameWithoutExtension(e.Name);

            if (ext.ToUpper() == ".Pattern".ToUpper())
            {
                if (DataGridRecipe.CurrentRow == null) return;
                string strCurrentRecipePatternsList = DataGridRecipe.CurrentRow.Cells["Recipe"].Value.ToString();
                foreach (DataGridViewRow dr in DataGridRecipe.Rows)
                {
                    string recipeName = dr.Cells["Recipe"].Value.ToString();
                    if (strCurrentRecipePatternsList == recipeName) continue;
                    recipeName = Path.Combine(
                        PGHost.strMtpPath,
                        ModalName,
                        recipeName + ".xmlRecipe");
                    XMLDataSetRenPattern(recipeName, oldPatternname, newPatternName);
                }
                DataSetRenPattern(dsRecipePatternList, oldPatternname, newPatternName);
            }

        }

        /// <summary>
        /// Renames every row with the old name in each table that has a "Name" column, then
        /// renumbers that table.
        /// </summary>
        private void DataSetRenPattern(DataSet ds, string strPatternOldFileName, string strPatternFileName)
        {
            foreach (DataTable dt in ds.Tables)
            {
                if (!dt.Columns.Contains("Name")) continue;
                string strRowFilter = string.Format("[Name]='{0}'", strPatternOldFileName.Replace("'", "''"));
                DataRow[] drfilter = dt.Select(strRowFilter);
                foreach (DataRow row in drfilter)
                {
                    row["Name"] = strPatternFileName;
                }
                DataTableOperation.DataTableSortIndex(dt, "No.");//sort index
            }
        }

        /// <summary>
        /// Renames a pattern inside one recipe file on disk by reading and rewriting it, logging
        /// any failure.
        /// </summary>
        private void XMLDataSetRenPattern(string recipeName, string strPatternOldFileName, string strPatternFileName)
        {
            try
            {
                DataSet ds = new DataSet();
                ds.ReadXml(recipeName);
                DataSetRenPattern(ds, strPatternOldFileName, strPatternFileName);
                ds.WriteXml(recipeName);
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// A new pattern file is appended to PGPattern in every other recipe file and, in memory
        /// only, to the open recipe; station tables are not touched. With no current recipe row,
        /// nothing is changed.
        /// </summary>
        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new FileSystemEventHandler(OnCreated), sender, e);
                return;
            }
            string ext = Path.GetExtension(e.FullPath);
            string PatternName = Path.GetFileNameWithoutExtension(e.Name);
            if (ext.ToUpper() == ".Pattern".ToUpper())
            {
                if (DataGridRecipe.CurrentRow == null) return;
                string strCurrentRecipePatternsList = DataGridRecipe.CurrentRow.Cells["Recipe"].Value.ToString();
                foreach (DataGridViewRow dr in DataGridRecipe.Rows)
                {
                    string recipeName = dr.Cells["Recipe"].Value.ToString();
                    if (strCurrentRecipePatternsList == recipeName) continue;
                    recipeName = Path.Combine(
                        PGHost.strMtpPath,
                        ModalName,
                        recipeName + ".xmlRecipe");
                    XMLDataSetAddPattern(recipeName, PatternName);
                }
                DataSetAddPattern(dsRecipePatternList, PatternName);
            }
        }

        /// <summary>
        /// Opens the PIN map editor for the current model. With an empty model name it returns
        /// before showing the dialog, which the using block still disposes of.
        /// </summary>
        private void BtnPinMap_Click(object sender, EventArgs e)
        {
            using (FormPinMap dlg = new FormPinMap())
            {
                dlg.IsAdmin = IsAdmin;
                dlg.strDirectory = ModalName;
                dlg.Tag = this;
                if (ModalName == "") return;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                }
            }
        }

        /// <summary>
        /// Moves the selected pattern up one place, then runs DataTableSortIndex on "No.", as the
        /// down handler below does.
        /// </summary>
        private void BtnPatternUP_Click(object sender, EventArgs e)
        {
            DataGridPatternList.DataRowUp();
            DataGridPatternList.DataTableSortIndex("No.");
        }

        private void BtnPatternDown_Click(object sender, EventArgs e)
        {
            DataGridPatternList.DataRowDown();
            DataGridPatternList.DataTableSortIndex("No.");
        }

        private void DataGridPatternList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
    }
}
