namespace PG_SERVER2.EDITOR
{
    partial class FormRecipeEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel14 = new System.Windows.Forms.Panel();
            this.panel24 = new System.Windows.Forms.Panel();
            this.GrpTP = new System.Windows.Forms.GroupBox();
            this.dataGridViewTP = new System.Windows.Forms.DataGridView();
            this.contextMenuDataGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.panel23 = new System.Windows.Forms.Panel();
            this.BtnDelTP = new System.Windows.Forms.Button();
            this.BtnTPDown = new System.Windows.Forms.Button();
            this.BtnTPUp = new System.Windows.Forms.Button();
            this.BtnTP = new System.Windows.Forms.Button();
            this.panel20 = new System.Windows.Forms.Panel();
            this.GrpManual = new System.Windows.Forms.GroupBox();
            this.dataGridViewManual = new System.Windows.Forms.DataGridView();
            this.panel19 = new System.Windows.Forms.Panel();
            this.BtnDelManual = new System.Windows.Forms.Button();
            this.BtnManualDown = new System.Windows.Forms.Button();
            this.BtnManualUp = new System.Windows.Forms.Button();
            this.BtnManual = new System.Windows.Forms.Button();
            this.panel16 = new System.Windows.Forms.Panel();
            this.GrpMura = new System.Windows.Forms.GroupBox();
            this.dataGridViewMura = new System.Windows.Forms.DataGridView();
            this.panel15 = new System.Windows.Forms.Panel();
            this.BtnDelMura = new System.Windows.Forms.Button();
            this.BtnMuraDown = new System.Windows.Forms.Button();
            this.BtnMuraUp = new System.Windows.Forms.Button();
            this.BtnMura = new System.Windows.Forms.Button();
            this.panel12 = new System.Windows.Forms.Panel();
            this.GrpAOI = new System.Windows.Forms.GroupBox();
            this.dataGridViewAOI = new System.Windows.Forms.DataGridView();
            this.panel11 = new System.Windows.Forms.Panel();
            this.BtnDelAOI = new System.Windows.Forms.Button();
            this.BtnAOIDown = new System.Windows.Forms.Button();
            this.BtnAOIUp = new System.Windows.Forms.Button();
            this.BtnAOI = new System.Windows.Forms.Button();
            this.panel8 = new System.Windows.Forms.Panel();
            this.GrpGamma = new System.Windows.Forms.GroupBox();
            this.dataGridViewGamma = new System.Windows.Forms.DataGridView();
            this.panel7 = new System.Windows.Forms.Panel();
            this.BtnDelGamma = new System.Windows.Forms.Button();
            this.BtnGammaDown = new System.Windows.Forms.Button();
            this.BtnGammaUp = new System.Windows.Forms.Button();
            this.BtnEditGamma = new System.Windows.Forms.Button();
            this.BtnGamma = new System.Windows.Forms.Button();
            this.panel6 = new System.Windows.Forms.Panel();
            this.GroupPattern = new System.Windows.Forms.GroupBox();
            this.DataGridPatternList = new System.Windows.Forms.DataGridView();
            this.panel5 = new System.Windows.Forms.Panel();
            this.GrpRecipeList = new System.Windows.Forms.GroupBox();
            this.DataGridRecipe = new System.Windows.Forms.DataGridView();
            this.panel4 = new System.Windows.Forms.Panel();
            this.GrpAlign = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxAlignMaxCurrent = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.BtnApply = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxLightTime = new System.Windows.Forms.TextBox();
            this.textBoxAlignMinCurrent = new System.Windows.Forms.TextBox();
            this.textBoxAlignPatternName = new System.Windows.Forms.TextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.BtnAlign = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.BtnPinMap = new System.Windows.Forms.Button();
            this.BtnAddModal = new System.Windows.Forms.Button();
            this.BtnDelModal = new System.Windows.Forms.Button();
            this.labelModal = new System.Windows.Forms.Label();
            this.CmbModel = new System.Windows.Forms.ComboBox();
            this.panel9 = new System.Windows.Forms.Panel();
            this.PanelX = new System.Windows.Forms.Panel();
            this.panel13 = new System.Windows.Forms.Panel();
            this.BtnPatternDown = new System.Windows.Forms.Button();
            this.BtnPatternUP = new System.Windows.Forms.Button();
            this.button_rename_pattern = new System.Windows.Forms.Button();
            this.button_delete_pattern = new System.Windows.Forms.Button();
            this.button_copy_pattern = new System.Windows.Forms.Button();
            this.BtnEditPattern = new System.Windows.Forms.Button();
            this.button_new_pattern = new System.Windows.Forms.Button();
            this.BtnSavePatterns = new System.Windows.Forms.Button();
            this.BtnCopyRecipe = new System.Windows.Forms.Button();
            this.BtnRenRecipe = new System.Windows.Forms.Button();
            this.BtnDelRecipe = new System.Windows.Forms.Button();
            this.BtnAddRecipe = new System.Windows.Forms.Button();
            this.BtnPGEDITOR = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel24.SuspendLayout();
            this.GrpTP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTP)).BeginInit();
            this.contextMenuDataGrid.SuspendLayout();
            this.panel23.SuspendLayout();
            this.panel20.SuspendLayout();
            this.GrpManual.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewManual)).BeginInit();
            this.panel19.SuspendLayout();
            this.panel16.SuspendLayout();
            this.GrpMura.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMura)).BeginInit();
            this.panel15.SuspendLayout();
            this.panel12.SuspendLayout();
            this.GrpAOI.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAOI)).BeginInit();
            this.panel11.SuspendLayout();
            this.panel8.SuspendLayout();
            this.GrpGamma.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGamma)).BeginInit();
            this.panel7.SuspendLayout();
            this.panel6.SuspendLayout();
            this.GroupPattern.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridPatternList)).BeginInit();
            this.panel5.SuspendLayout();
            this.GrpRecipeList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridRecipe)).BeginInit();
            this.panel4.SuspendLayout();
            this.GrpAlign.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel13.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 21.56319F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30.87583F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 47.49058F));
            this.tableLayoutPanel1.Controls.Add(this.panel14, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.panel24, 3, 5);
            this.tableLayoutPanel1.Controls.Add(this.panel23, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.panel20, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.panel19, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.panel16, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel15, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel12, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel11, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel8, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel7, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel6, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel5, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel4, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel9, 3, 6);
            this.tableLayoutPanel1.Controls.Add(this.PanelX, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.panel13, 0, 4);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1904, 1041);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel14
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel14, 2);
            this.panel14.Location = new System.Drawing.Point(3, 943);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(940, 95);
            this.panel14.TabIndex = 28;
            // 
            // panel24
            // 
            this.panel24.Controls.Add(this.GrpTP);
            this.panel24.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel24.Location = new System.Drawing.Point(1049, 765);
            this.panel24.Name = "panel24";
            this.panel24.Size = new System.Drawing.Size(852, 172);
            this.panel24.TabIndex = 23;
            // 
            // GrpTP
            // 
            this.GrpTP.Controls.Add(this.dataGridViewTP);
            this.GrpTP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GrpTP.Location = new System.Drawing.Point(0, 0);
            this.GrpTP.Name = "GrpTP";
            this.GrpTP.Size = new System.Drawing.Size(852, 172);
            this.GrpTP.TabIndex = 5;
            this.GrpTP.TabStop = false;
            this.GrpTP.Text = "TP工位";
            // 
            // dataGridViewTP
            // 
            this.dataGridViewTP.AllowUserToAddRows = false;
            this.dataGridViewTP.AllowUserToDeleteRows = false;
            this.dataGridViewTP.AllowUserToResizeColumns = false;
            this.dataGridViewTP.AllowUserToResizeRows = false;
            this.dataGridViewTP.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTP.ContextMenuStrip = this.contextMenuDataGrid;
            this.dataGridViewTP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewTP.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dataGridViewTP.Location = new System.Drawing.Point(3, 17);
            this.dataGridViewTP.Name = "dataGridViewTP";
            this.dataGridViewTP.RowHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewTP.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewTP.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewTP.RowTemplate.Height = 23;
            this.dataGridViewTP.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewTP.Size = new System.Drawing.Size(846, 152);
            this.dataGridViewTP.TabIndex = 1;
            this.dataGridViewTP.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGamma_CellDoubleClick);
            this.dataGridViewTP.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.DataGrid_DataBindingComplete);
            // 
            // contextMenuDataGrid
            // 
            this.contextMenuDataGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemRemove});
            this.contextMenuDataGrid.Name = "contextMenuDataGrid";
            this.contextMenuDataGrid.Size = new System.Drawing.Size(142, 26);
            // 
            // MenuItemRemove
            // 
            this.MenuItemRemove.Name = "MenuItemRemove";
            this.MenuItemRemove.Size = new System.Drawing.Size(141, 22);
            this.MenuItemRemove.Text = "移除Pattern";
            this.MenuItemRemove.Click += new System.EventHandler(this.MenuItemRemove_Click);
            // 
            // panel23
            // 
            this.panel23.Controls.Add(this.BtnDelTP);
            this.panel23.Controls.Add(this.BtnTPDown);
            this.panel23.Controls.Add(this.BtnTPUp);
            this.panel23.Controls.Add(this.BtnTP);
            this.panel23.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel23.Location = new System.Drawing.Point(949, 765);
            this.panel23.Name = "panel23";
            this.panel23.Size = new System.Drawing.Size(94, 172);
            this.panel23.TabIndex = 22;
            // 
            // BtnDelTP
            // 
            this.BtnDelTP.Location = new System.Drawing.Point(10, 104);
            this.BtnDelTP.Name = "BtnDelTP";
            this.BtnDelTP.Size = new System.Drawing.Size(75, 23);
            this.BtnDelTP.TabIndex = 6;
            this.BtnDelTP.Text = "删除";
            this.BtnDelTP.UseVisualStyleBackColor = true;
            this.BtnDelTP.Click += new System.EventHandler(this.BtnDelTP_Click);
            // 
            // BtnTPDown
            // 
            this.BtnTPDown.Location = new System.Drawing.Point(10, 75);
            this.BtnTPDown.Name = "BtnTPDown";
            this.BtnTPDown.Size = new System.Drawing.Size(75, 23);
            this.BtnTPDown.TabIndex = 5;
            this.BtnTPDown.Text = "下移";
            this.BtnTPDown.UseVisualStyleBackColor = true;
            this.BtnTPDown.Click += new System.EventHandler(this.BtnTPDown_Click);
            // 
            // BtnTPUp
            // 
            this.BtnTPUp.Location = new System.Drawing.Point(10, 46);
            this.BtnTPUp.Name = "BtnTPUp";
            this.BtnTPUp.Size = new System.Drawing.Size(75, 23);
            this.BtnTPUp.TabIndex = 4;
            this.BtnTPUp.Text = "上移";
            this.BtnTPUp.UseVisualStyleBackColor = true;
            this.BtnTPUp.Click += new System.EventHandler(this.BtnTPUp_Click);
            // 
            // BtnTP
            // 
            this.BtnTP.Location = new System.Drawing.Point(10, 17);
            this.BtnTP.Name = "BtnTP";
            this.BtnTP.Size = new System.Drawing.Size(75, 23);
            this.BtnTP.TabIndex = 1;
            this.BtnTP.Text = "添加TP";
            this.BtnTP.UseVisualStyleBackColor = true;
            this.BtnTP.Click += new System.EventHandler(this.BtnTP_Click);
            // 
            // panel20
            // 
            this.panel20.Controls.Add(this.GrpManual);
            this.panel20.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel20.Location = new System.Drawing.Point(1049, 587);
            this.panel20.Name = "panel20";
            this.panel20.Size = new System.Drawing.Size(852, 172);
            this.panel20.TabIndex = 19;
            // 
            // GrpManual
            // 
            this.GrpManual.Controls.Add(this.dataGridViewManual);
            this.GrpManual.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GrpManual.Location = new System.Drawing.Point(0, 0);
            this.GrpManual.Name = "GrpManual";
            this.GrpManual.Size = new System.Drawing.Size(852, 172);
            this.GrpManual.TabIndex = 4;
            this.GrpManual.TabStop = false;
            this.GrpManual.Text = "人员检工位";
            // 
            // dataGridViewManual
            // 
            this.dataGridViewManual.AllowUserToAddRows = false;
            this.dataGridViewManual.AllowUserToDeleteRows = false;
            this.dataGridViewManual.AllowUserToResizeColumns = false;
            this.dataGridViewManual.AllowUserToResizeRows = false;
            this.dataGridViewManual.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewManual.ContextMenuStrip = this.contextMenuDataGrid;
            this.dataGridViewManual.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewManual.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dataGridViewManual.Location = new System.Drawing.Point(3, 17);
            this.dataGridViewManual.Name = "dataGridViewManual";
            this.dataGridViewManual.RowHeadersVisible = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewManual.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewManual.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewManual.RowTemplate.Height = 23;
            this.dataGridViewManual.RowTemplate.ReadOnly = true;
            this.dataGridViewManual.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewManual.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewManual.Size = new System.Drawing.Size(846, 152);
            this.dataGridViewManual.TabIndex = 1;
            this.dataGridViewManual.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGamma_CellDoubleClick);
            this.dataGridViewManual.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.DataGrid_DataBindingComplete);
            // 
            // panel19
            // 
            this.panel19.Controls.Add(this.BtnDelManual);
            this.panel19.Controls.Add(this.BtnManualDown);
            this.panel19.Controls.Add(this.BtnManualUp);
            this.panel19.Controls.Add(this.BtnManual);
            this.panel19.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel19.Location = new System.Drawing.Point(949, 587);
            this.panel19.Name = "panel19";
            this.panel19.Size = new System.Drawing.Size(94, 172);
            this.panel19.TabIndex = 18;
            // 
            // BtnDelManual
            // 
            this.BtnDelManual.Location = new System.Drawing.Point(10, 104);
            this.BtnDelManual.Name = "BtnDelManual";
            this.BtnDelManual.Size = new System.Drawing.Size(75, 23);
            this.BtnDelManual.TabIndex = 6;
            this.BtnDelManual.Text = "删除";
            this.BtnDelManual.UseVisualStyleBackColor = true;
            this.BtnDelManual.Click += new System.EventHandler(this.BtnDelManual_Click);
            // 
            // BtnManualDown
            // 
            this.BtnManualDown.Location = new System.Drawing.Point(10, 75);
            this.BtnManualDown.Name = "BtnManualDown";
            this.BtnManualDown.Size = new System.Drawing.Size(75, 23);
            this.BtnManualDown.TabIndex = 5;
            this.BtnManualDown.Text = "下移";
            this.BtnManualDown.UseVisualStyleBackColor = true;
            this.BtnManualDown.Click += new System.EventHandler(this.BtnManualDown_Click);
            // 
            // BtnManualUp
            // 
            this.BtnManualUp.Location = new System.Drawing.Point(10, 46);
            this.BtnManualUp.Name = "BtnManualUp";
            this.BtnManualUp.Size = new System.Drawing.Size(75, 23);
            this.BtnManualUp.TabIndex = 4;
            this.BtnManualUp.Text = "上移";
            this.BtnManualUp.UseVisualStyleBackColor = true;
            this.BtnManualUp.Click += new System.EventHandler(this.BtnManualUp_Click);
            // 
            // BtnManual
            // 
            this.BtnManual.Location = new System.Drawing.Point(10, 17);
            this.BtnManual.Name = "BtnManual";
            this.BtnManual.Size = new System.Drawing.Size(75, 23);
            this.BtnManual.TabIndex = 1;
            this.BtnManual.Text = "添加人员检";
            this.BtnManual.UseVisualStyleBackColor = true;
            this.BtnManual.Click += new System.EventHandler(this.BtnManual_Click);
            // 
            // panel16
            // 
            this.panel16.Controls.Add(this.GrpMura);
            this.panel16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel16.Location = new System.Drawing.Point(1049, 409);
            this.panel16.Name = "panel16";
            this.panel16.Size = new System.Drawing.Size(852, 172);
            this.panel16.TabIndex = 15;
            // 
            // GrpMura
            // 
            this.GrpMura.Controls.Add(this.dataGridViewMura);
            this.GrpMura.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GrpMura.Location = new System.Drawing.Point(0, 0);
            this.GrpMura.Name = "GrpMura";
            this.GrpMura.Size = new System.Drawing.Size(852, 172);
            this.GrpMura.TabIndex = 4;
            this.GrpMura.TabStop = false;
            this.GrpMura.Text = "Mura工位";
            // 
            // dataGridViewMura
            // 
            this.dataGridViewMura.AllowUserToAddRows = false;
            this.dataGridViewMura.AllowUserToDeleteRows = false;
            this.dataGridViewMura.AllowUserToResizeColumns = false;
            this.dataGridViewMura.AllowUserToResizeRows = false;
            this.dataGridViewMura.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMura.ContextMenuStrip = this.contextMenuDataGrid;
            this.dataGridViewMura.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewMura.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dataGridViewMura.Location = new System.Drawing.Point(3, 17);
            this.dataGridViewMura.Name = "dataGridViewMura";
            this.dataGridViewMura.RowHeadersVisible = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewMura.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewMura.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewMura.RowTemplate.Height = 23;
            this.dataGridViewMura.RowTemplate.ReadOnly = true;
            this.dataGridViewMura.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewMura.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewMura.Size = new System.Drawing.Size(846, 152);
            this.dataGridViewMura.TabIndex = 1;
            this.dataGridViewMura.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGamma_CellDoubleClick);
            this.dataGridViewMura.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.DataGrid_DataBindingComplete);
            // 
            // panel15
            // 
            this.panel15.Controls.Add(this.BtnDelMura);
            this.panel15.Controls.Add(this.BtnMuraDown);
            this.panel15.Controls.Add(this.BtnMuraUp);
            this.panel15.Controls.Add(this.BtnMura);
            this.panel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel15.Location = new System.Drawing.Point(949, 409);
            this.panel15.Name = "panel15";
            this.panel15.Size = new System.Drawing.Size(94, 172);
            this.panel15.TabIndex = 14;
            // 
            // BtnDelMura
            // 
            this.BtnDelMura.Location = new System.Drawing.Point(10, 104);
            this.BtnDelMura.Name = "BtnDelMura";
            this.BtnDelMura.Size = new System.Drawing.Size(75, 23);
            this.BtnDelMura.TabIndex = 6;
            this.BtnDelMura.Text = "删除";
            this.BtnDelMura.UseVisualStyleBackColor = true;
            this.BtnDelMura.Click += new System.EventHandler(this.BtnDelMura_Click);
            // 
            // BtnMuraDown
            // 
            this.BtnMuraDown.Location = new System.Drawing.Point(10, 75);
            this.BtnMuraDown.Name = "BtnMuraDown";
            this.BtnMuraDown.Size = new System.Drawing.Size(75, 23);
            this.BtnMuraDown.TabIndex = 5;
            this.BtnMuraDown.Text = "下移";
            this.BtnMuraDown.UseVisualStyleBackColor = true;
            this.BtnMuraDown.Click += new System.EventHandler(this.BtnMuraDown_Click);
            // 
            // BtnMuraUp
            // 
            this.BtnMuraUp.Location = new System.Drawing.Point(10, 46);
            this.BtnMuraUp.Name = "BtnMuraUp";
            this.BtnMuraUp.Size = new System.Drawing.Size(75, 23);
            this.BtnMuraUp.TabIndex = 4;
            this.BtnMuraUp.Text = "上移";
            this.BtnMuraUp.UseVisualStyleBackColor = true;
            this.BtnMuraUp.Click += new System.EventHandler(this.BtnMuraUp_Click);
            // 
            // BtnMura
            // 
            this.BtnMura.Location = new System.Drawing.Point(10, 17);
            this.BtnMura.Name = "BtnMura";
            this.BtnMura.Size = new System.Drawing.Size(75, 23);
            this.BtnMura.TabIndex = 1;
            this.BtnMura.Text = "添加Mura";
            this.BtnMura.UseVisualStyleBackColor = true;
            this.BtnMura.Click += new System.EventHandler(this.BtnMura_Click);
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.GrpAOI);
            this.panel12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel12.Location = new System.Drawing.Point(1049, 231);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(852, 172);
            this.panel12.TabIndex = 11;
            // 
            // GrpAOI
            // 
            this.GrpAOI.Controls.Add(this.dataGridViewAOI);
            this.GrpAOI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GrpAOI.Location = new System.Drawing.Point(0, 0);
            this.GrpAOI.Name = "GrpAOI";
            this.GrpAOI.Size = new System.Drawing.Size(852, 172);
            this.GrpAOI.TabIndex = 4;
            this.GrpAOI.TabStop = false;
            this.GrpAOI.Text = "AOI工位";
            // 
            // dataGridViewAOI
            // 
            this.dataGridViewAOI.AllowUserToAddRows = false;
            this.dataGridViewAOI.AllowUserToDeleteRows = false;
            this.dataGridViewAOI.AllowUserToResizeColumns = false;
            this.dataGridViewAOI.AllowUserToResizeRows = false;
            this.dataGridViewAOI.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAOI.ContextMenuStrip = this.contextMenuDataGrid;
            this.dataGridViewAOI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewAOI.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dataGridViewAOI.Location = new System.Drawing.Point(3, 17);
            this.dataGridViewAOI.Name = "dataGridViewAOI";
            this.dataGridViewAOI.RowHeadersVisible = false;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewAOI.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewAOI.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewAOI.RowTemplate.Height = 23;
            this.dataGridViewAOI.RowTemplate.ReadOnly = true;
            this.dataGridViewAOI.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewAOI.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAOI.Size = new System.Drawing.Size(846, 152);
            this.dataGridViewAOI.TabIndex = 1;
            this.dataGridViewAOI.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGamma_CellDoubleClick);
            this.dataGridViewAOI.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.DataGrid_DataBindingComplete);
            // 
            // panel11
            // 
            this.panel11.Controls.Add(this.BtnDelAOI);
            this.panel11.Controls.Add(this.BtnAOIDown);
            this.panel11.Controls.Add(this.BtnAOIUp);
            this.panel11.Controls.Add(this.BtnAOI);
            this.panel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel11.Location = new System.Drawing.Point(949, 231);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(94, 172);
            this.panel11.TabIndex = 10;
            // 
            // BtnDelAOI
            // 
            this.BtnDelAOI.Location = new System.Drawing.Point(10, 104);
            this.BtnDelAOI.Name = "BtnDelAOI";
            this.BtnDelAOI.Size = new System.Drawing.Size(75, 23);
            this.BtnDelAOI.TabIndex = 6;
            this.BtnDelAOI.Text = "删除";
            this.BtnDelAOI.UseVisualStyleBackColor = true;
            this.BtnDelAOI.Click += new System.EventHandler(this.BtnDelAOI_Click);
            // 
            // BtnAOIDown
            // 
            this.BtnAOIDown.Location = new System.Drawing.Point(10, 75);
            this.BtnAOIDown.Name = "BtnAOIDown";
            this.BtnAOIDown.Size = new System.Drawing.Size(75, 23);
            this.BtnAOIDown.TabIndex = 5;
            this.BtnAOIDown.Text = "下移";
            this.BtnAOIDown.UseVisualStyleBackColor = true;
            this.BtnAOIDown.Click += new System.EventHandler(this.BtnAOIDown_Click);
            // 
            // BtnAOIUp
            // 
            this.BtnAOIUp.Location = new System.Drawing.Point(10, 46);
            this.BtnAOIUp.Name = "BtnAOIUp";
            this.BtnAOIUp.Size = new System.Drawing.Size(75, 23);
            this.BtnAOIUp.TabIndex = 4;
            this.BtnAOIUp.Text = "上移";
            this.BtnAOIUp.UseVisualStyleBackColor = true;
            this.BtnAOIUp.Click += new System.EventHandler(this.BtnAOIUp_Click);
            // 
            // BtnAOI
            // 
            this.BtnAOI.Location = new System.Drawing.Point(10, 17);
            this.BtnAOI.Name = "BtnAOI";
            this.BtnAOI.Size = new System.Drawing.Size(75, 23);
            this.BtnAOI.TabIndex = 1;
            this.BtnAOI.Text = "添加AOI";
            this.BtnAOI.UseVisualStyleBackColor = true;
            this.BtnAOI.Click += new System.EventHandler(this.BtnAOI_Click);
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.GrpGamma);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel8.Location = new System.Drawing.Point(1049, 53);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(852, 172);
            this.panel8.TabIndex = 7;
            // 
            // GrpGamma
            // 
            this.GrpGamma.Controls.Add(this.dataGridViewGamma);
            this.GrpGamma.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GrpGamma.Location = new System.Drawing.Point(0, 0);
            this.GrpGamma.Name = "GrpGamma";
            this.GrpGamma.Size = new System.Drawing.Size(852, 172);
            this.GrpGamma.TabIndex = 3;
            this.GrpGamma.TabStop = false;
            this.GrpGamma.Text = "Gamma工位";
            // 
            // dataGridViewGamma
            // 
            this.dataGridViewGamma.AllowUserToAddRows = false;
            this.dataGridViewGamma.AllowUserToDeleteRows = false;
            this.dataGridViewGamma.AllowUserToResizeColumns = false;
            this.dataGridViewGamma.AllowUserToResizeRows = false;
            this.dataGridViewGamma.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewGamma.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewGamma.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dataGridViewGamma.Location = new System.Drawing.Point(3, 17);
            this.dataGridViewGamma.Name = "dataGridViewGamma";
            this.dataGridViewGamma.RowHeadersVisible = false;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewGamma.RowsDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewGamma.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewGamma.RowTemplate.Height = 23;
            this.dataGridViewGamma.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewGamma.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewGamma.Size = new System.Drawing.Size(846, 152);
            this.dataGridViewGamma.TabIndex = 0;
            this.dataGridViewGamma.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewGamma_CellDoubleClick);
            this.dataGridViewGamma.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.DataGrid_DataBindingComplete);
            this.dataGridViewGamma.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView_DataError);
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.BtnDelGamma);
            this.panel7.Controls.Add(this.BtnGammaDown);
            this.panel7.Controls.Add(this.BtnGammaUp);
            this.panel7.Controls.Add(this.BtnEditGamma);
            this.panel7.Controls.Add(this.BtnGamma);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel7.Location = new System.Drawing.Point(949, 53);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(94, 172);
            this.panel7.TabIndex = 6;
            // 
            // BtnDelGamma
            // 
            this.BtnDelGamma.Location = new System.Drawing.Point(10, 133);
            this.BtnDelGamma.Name = "BtnDelGamma";
            this.BtnDelGamma.Size = new System.Drawing.Size(75, 23);
            this.BtnDelGamma.TabIndex = 4;
            this.BtnDelGamma.Text = "删除";
            this.BtnDelGamma.UseVisualStyleBackColor = true;
            this.BtnDelGamma.Click += new System.EventHandler(this.BtnDelGamma_Click);
            // 
            // BtnGammaDown
            // 
            this.BtnGammaDown.Location = new System.Drawing.Point(10, 104);
            this.BtnGammaDown.Name = "BtnGammaDown";
            this.BtnGammaDown.Size = new System.Drawing.Size(75, 23);
            this.BtnGammaDown.TabIndex = 3;
            this.BtnGammaDown.Text = "下移";
            this.BtnGammaDown.UseVisualStyleBackColor = true;
            this.BtnGammaDown.Click += new System.EventHandler(this.BtnGammaDown_Click);
            // 
            // BtnGammaUp
            // 
            this.BtnGammaUp.Location = new System.Drawing.Point(10, 75);
            this.BtnGammaUp.Name = "BtnGammaUp";
            this.BtnGammaUp.Size = new System.Drawing.Size(75, 23);
            this.BtnGammaUp.TabIndex = 2;
            this.BtnGammaUp.Text = "上移";
            this.BtnGammaUp.UseVisualStyleBackColor = true;
            this.BtnGammaUp.Click += new System.EventHandler(this.BtnGammaUp_Click);
            // 
            // BtnEditGamma
            // 
            this.BtnEditGamma.Location = new System.Drawing.Point(10, 46);
            this.BtnEditGamma.Name = "BtnEditGamma";
            this.BtnEditGamma.Size = new System.Drawing.Size(75, 23);
            this.BtnEditGamma.TabIndex = 1;
            this.BtnEditGamma.Text = "编辑Gamma";
            this.BtnEditGamma.UseVisualStyleBackColor = true;
            this.BtnEditGamma.Click += new System.EventHandler(this.BtnEditGamma_Click);
            // 
            // BtnGamma
            // 
            this.BtnGamma.Location = new System.Drawing.Point(10, 17);
            this.BtnGamma.Name = "BtnGamma";
            this.BtnGamma.Size = new System.Drawing.Size(75, 23);
            this.BtnGamma.TabIndex = 0;
            this.BtnGamma.Text = "添加Gamma";
            this.BtnGamma.UseVisualStyleBackColor = true;
            this.BtnGamma.Click += new System.EventHandler(this.BtnGamma_Click);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.GroupPattern);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel6.Location = new System.Drawing.Point(392, 53);
            this.panel6.Name = "panel6";
            this.tableLayoutPanel1.SetRowSpan(this.panel6, 3);
            this.panel6.Size = new System.Drawing.Size(551, 528);
            this.panel6.TabIndex = 5;
            // 
            // GroupPattern
            // 
            this.GroupPattern.Controls.Add(this.DataGridPatternList);
            this.GroupPattern.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GroupPattern.Location = new System.Drawing.Point(0, 0);
            this.GroupPattern.Name = "GroupPattern";
            this.GroupPattern.Size = new System.Drawing.Size(551, 528);
            this.GroupPattern.TabIndex = 0;
            this.GroupPattern.TabStop = false;
            this.GroupPattern.Text = "Pattern列表";
            // 
            // DataGridPatternList
            // 
            this.DataGridPatternList.AllowUserToAddRows = false;
            this.DataGridPatternList.AllowUserToDeleteRows = false;
            this.DataGridPatternList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridPatternList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataGridPatternList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.DataGridPatternList.Location = new System.Drawing.Point(3, 17);
            this.DataGridPatternList.Name = "DataGridPatternList";
            this.DataGridPatternList.RowHeadersVisible = false;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.DataGridPatternList.RowsDefaultCellStyle = dataGridViewCellStyle6;
            this.DataGridPatternList.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.DataGridPatternList.RowTemplate.Height = 23;
            this.DataGridPatternList.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.DataGridPatternList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DataGridPatternList.Size = new System.Drawing.Size(545, 508);
            this.DataGridPatternList.TabIndex = 1;
            this.DataGridPatternList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridPatternList_CellContentClick);
            this.DataGridPatternList.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.DataGrid_DataBindingComplete);
            this.DataGridPatternList.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView_DataError);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.GrpRecipeList);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(3, 53);
            this.panel5.Name = "panel5";
            this.tableLayoutPanel1.SetRowSpan(this.panel5, 3);
            this.panel5.Size = new System.Drawing.Size(383, 528);
            this.panel5.TabIndex = 4;
            // 
            // GrpRecipeList
            // 
            this.GrpRecipeList.Controls.Add(this.DataGridRecipe);
            this.GrpRecipeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GrpRecipeList.Location = new System.Drawing.Point(0, 0);
            this.GrpRecipeList.Name = "GrpRecipeList";
            this.GrpRecipeList.Size = new System.Drawing.Size(383, 528);
            this.GrpRecipeList.TabIndex = 1;
            this.GrpRecipeList.TabStop = false;
            this.GrpRecipeList.Text = "Recipe列表";
            // 
            // DataGridRecipe
            // 
            this.DataGridRecipe.AllowUserToAddRows = false;
            this.DataGridRecipe.AllowUserToDeleteRows = false;
            this.DataGridRecipe.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridRecipe.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataGridRecipe.Location = new System.Drawing.Point(3, 17);
            this.DataGridRecipe.Name = "DataGridRecipe";
            this.DataGridRecipe.RowHeadersVisible = false;
            this.DataGridRecipe.RowTemplate.Height = 23;
            this.DataGridRecipe.RowTemplate.ReadOnly = true;
            this.DataGridRecipe.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.DataGridRecipe.Size = new System.Drawing.Size(377, 508);
            this.DataGridRecipe.TabIndex = 1;
            this.DataGridRecipe.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.DataGrid_DataBindingComplete);
            this.DataGridRecipe.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DataGridRecipe_MouseClick);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.GrpAlign);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(1049, 3);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(852, 44);
            this.panel4.TabIndex = 3;
            // 
            // GrpAlign
            // 
            this.GrpAlign.Controls.Add(this.label7);
            this.GrpAlign.Controls.Add(this.textBoxAlignMaxCurrent);
            this.GrpAlign.Controls.Add(this.label1);
            this.GrpAlign.Controls.Add(this.BtnApply);
            this.GrpAlign.Controls.Add(this.label6);
            this.GrpAlign.Controls.Add(this.label5);
            this.GrpAlign.Controls.Add(this.label4);
            this.GrpAlign.Controls.Add(this.label3);
            this.GrpAlign.Controls.Add(this.label2);
            this.GrpAlign.Controls.Add(this.textBoxLightTime);
            this.GrpAlign.Controls.Add(this.textBoxAlignMinCurrent);
            this.GrpAlign.Controls.Add(this.textBoxAlignPatternName);
            this.GrpAlign.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GrpAlign.Location = new System.Drawing.Point(0, 0);
            this.GrpAlign.Name = "GrpAlign";
            this.GrpAlign.Size = new System.Drawing.Size(852, 44);
            this.GrpAlign.TabIndex = 5;
            this.GrpAlign.TabStop = false;
            this.GrpAlign.Text = "压接工位";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(480, 17);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 10;
            this.label7.Text = "点亮时间";
            // 
            // textBoxAlignMaxCurrent
            // 
            this.textBoxAlignMaxCurrent.Location = new System.Drawing.Point(377, 13);
            this.textBoxAlignMaxCurrent.Name = "textBoxAlignMaxCurrent";
            this.textBoxAlignMaxCurrent.Size = new System.Drawing.Size(74, 21);
            this.textBoxAlignMaxCurrent.TabIndex = 3;
            this.textBoxAlignMaxCurrent.Text = "10";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(620, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 12);
            this.label1.TabIndex = 9;
            this.label1.Text = "mS";
            // 
            // BtnApply
            // 
            this.BtnApply.Location = new System.Drawing.Point(652, 12);
            this.BtnApply.Name = "BtnApply";
            this.BtnApply.Size = new System.Drawing.Size(86, 23);
            this.BtnApply.TabIndex = 2;
            this.BtnApply.Text = "更新压接参数";
            this.BtnApply.UseVisualStyleBackColor = true;
            this.BtnApply.Visible = false;
            this.BtnApply.Click += new System.EventHandler(this.BtnApply_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(457, 17);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(17, 12);
            this.label6.TabIndex = 7;
            this.label6.Text = "mA";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(295, 17);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(17, 12);
            this.label5.TabIndex = 6;
            this.label5.Text = "mA";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(318, 17);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 4;
            this.label4.Text = "最大电流";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(156, 17);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "最小电流";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "Pattern";
            // 
            // textBoxLightTime
            // 
            this.textBoxLightTime.Location = new System.Drawing.Point(540, 13);
            this.textBoxLightTime.Name = "textBoxLightTime";
            this.textBoxLightTime.Size = new System.Drawing.Size(74, 21);
            this.textBoxLightTime.TabIndex = 8;
            this.textBoxLightTime.Text = "1000";
            // 
            // textBoxAlignMinCurrent
            // 
            this.textBoxAlignMinCurrent.Location = new System.Drawing.Point(214, 13);
            this.textBoxAlignMinCurrent.Name = "textBoxAlignMinCurrent";
            this.textBoxAlignMinCurrent.Size = new System.Drawing.Size(74, 21);
            this.textBoxAlignMinCurrent.TabIndex = 5;
            this.textBoxAlignMinCurrent.Text = "1";
            // 
            // textBoxAlignPatternName
            // 
            this.textBoxAlignPatternName.Location = new System.Drawing.Point(76, 13);
            this.textBoxAlignPatternName.Name = "textBoxAlignPatternName";
            this.textBoxAlignPatternName.ReadOnly = true;
            this.textBoxAlignPatternName.Size = new System.Drawing.Size(74, 21);
            this.textBoxAlignPatternName.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.BtnAlign);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(949, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(94, 44);
            this.panel3.TabIndex = 2;
            // 
            // BtnAlign
            // 
            this.BtnAlign.Location = new System.Drawing.Point(10, 12);
            this.BtnAlign.Name = "BtnAlign";
            this.BtnAlign.Size = new System.Drawing.Size(75, 23);
            this.BtnAlign.TabIndex = 1;
            this.BtnAlign.Text = "添加压接";
            this.BtnAlign.UseVisualStyleBackColor = true;
            this.BtnAlign.Click += new System.EventHandler(this.BtnAlign_Click);
            // 
            // panel1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.BtnPinMap);
            this.panel1.Controls.Add(this.BtnAddModal);
            this.panel1.Controls.Add(this.BtnDelModal);
            this.panel1.Controls.Add(this.BtnPGEDITOR);
            this.panel1.Controls.Add(this.labelModal);
            this.panel1.Controls.Add(this.CmbModel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(940, 44);
            this.panel1.TabIndex = 0;
            // 
            // BtnPinMap
            // 
            this.BtnPinMap.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnPinMap.Location = new System.Drawing.Point(387, 12);
            this.BtnPinMap.Name = "BtnPinMap";
            this.BtnPinMap.Size = new System.Drawing.Size(84, 23);
            this.BtnPinMap.TabIndex = 18;
            this.BtnPinMap.Text = "PIN Map";
            this.BtnPinMap.Click += new System.EventHandler(this.BtnPinMap_Click);
            // 
            // BtnAddModal
            // 
            this.BtnAddModal.Location = new System.Drawing.Point(207, 12);
            this.BtnAddModal.Name = "BtnAddModal";
            this.BtnAddModal.Size = new System.Drawing.Size(84, 23);
            this.BtnAddModal.TabIndex = 2;
            this.BtnAddModal.Text = "添加Modal";
            this.BtnAddModal.UseVisualStyleBackColor = true;
            this.BtnAddModal.Click += new System.EventHandler(this.BtnAddModal_Click);
            // 
            // BtnDelModal
            // 
            this.BtnDelModal.Location = new System.Drawing.Point(297, 12);
            this.BtnDelModal.Name = "BtnDelModal";
            this.BtnDelModal.Size = new System.Drawing.Size(84, 23);
            this.BtnDelModal.TabIndex = 3;
            this.BtnDelModal.Text = "删除Modal";
            this.BtnDelModal.UseVisualStyleBackColor = true;
            this.BtnDelModal.Click += new System.EventHandler(this.BtnDelModal_Click);
            // 
            // labelModal
            // 
            this.labelModal.AutoSize = true;
            this.labelModal.Location = new System.Drawing.Point(9, 17);
            this.labelModal.Name = "labelModal";
            this.labelModal.Size = new System.Drawing.Size(35, 12);
            this.labelModal.TabIndex = 1;
            this.labelModal.Text = "Modal";
            // 
            // CmbModel
            // 
            this.CmbModel.FormattingEnabled = true;
            this.CmbModel.Location = new System.Drawing.Point(48, 13);
            this.CmbModel.Name = "CmbModel";
            this.CmbModel.Size = new System.Drawing.Size(153, 20);
            this.CmbModel.TabIndex = 0;
            this.CmbModel.SelectedIndexChanged += new System.EventHandler(this.CmbModel_SelectedIndexChanged);
            // 
            // panel9
            // 
            this.panel9.Location = new System.Drawing.Point(1049, 943);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(597, 95);
            this.panel9.TabIndex = 25;
            // 
            // PanelX
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.PanelX, 2);
            this.PanelX.Location = new System.Drawing.Point(3, 765);
            this.PanelX.Name = "PanelX";
            this.PanelX.Size = new System.Drawing.Size(940, 172);
            this.PanelX.TabIndex = 26;
            // 
            // panel13
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel13, 2);
            this.panel13.Controls.Add(this.BtnPatternDown);
            this.panel13.Controls.Add(this.BtnPatternUP);
            this.panel13.Controls.Add(this.button_rename_pattern);
            this.panel13.Controls.Add(this.button_delete_pattern);
            this.panel13.Controls.Add(this.button_copy_pattern);
            this.panel13.Controls.Add(this.BtnEditPattern);
            this.panel13.Controls.Add(this.button_new_pattern);
            this.panel13.Controls.Add(this.BtnSavePatterns);
            this.panel13.Controls.Add(this.BtnCopyRecipe);
            this.panel13.Controls.Add(this.BtnRenRecipe);
            this.panel13.Controls.Add(this.BtnDelRecipe);
            this.panel13.Controls.Add(this.BtnAddRecipe);
            this.panel13.Location = new System.Drawing.Point(3, 587);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(939, 172);
            this.panel13.TabIndex = 27;
            // 
            // BtnPatternDown
            // 
            this.BtnPatternDown.Location = new System.Drawing.Point(506, 60);
            this.BtnPatternDown.Name = "BtnPatternDown";
            this.BtnPatternDown.Size = new System.Drawing.Size(103, 23);
            this.BtnPatternDown.TabIndex = 31;
            this.BtnPatternDown.Text = "下移";
            this.BtnPatternDown.UseVisualStyleBackColor = true;
            this.BtnPatternDown.Click += new System.EventHandler(this.BtnPatternDown_Click);
            // 
            // BtnPatternUP
            // 
            this.BtnPatternUP.Location = new System.Drawing.Point(397, 60);
            this.BtnPatternUP.Name = "BtnPatternUP";
            this.BtnPatternUP.Size = new System.Drawing.Size(103, 23);
            this.BtnPatternUP.TabIndex = 30;
            this.BtnPatternUP.Text = "上移";
            this.BtnPatternUP.UseVisualStyleBackColor = true;
            this.BtnPatternUP.Click += new System.EventHandler(this.BtnPatternUP_Click);
            // 
            // button_rename_pattern
            // 
            this.button_rename_pattern.Location = new System.Drawing.Point(723, 17);
            this.button_rename_pattern.Name = "button_rename_pattern";
            this.button_rename_pattern.Size = new System.Drawing.Size(103, 23);
            this.button_rename_pattern.TabIndex = 29;
            this.button_rename_pattern.Text = "Rename Pattern";
            this.button_rename_pattern.UseVisualStyleBackColor = true;
            this.button_rename_pattern.Click += new System.EventHandler(this.button_rename_pattern_Click);
            // 
            // button_delete_pattern
            // 
            this.button_delete_pattern.Location = new System.Drawing.Point(832, 17);
            this.button_delete_pattern.Name = "button_delete_pattern";
            this.button_delete_pattern.Size = new System.Drawing.Size(103, 23);
            this.button_delete_pattern.TabIndex = 28;
            this.button_delete_pattern.Text = "Delete Pattern";
            this.button_delete_pattern.UseVisualStyleBackColor = true;
            this.button_delete_pattern.Click += new System.EventHandler(this.button_delete_pattern_Click);
            // 
            // button_copy_pattern
            // 
            this.button_copy_pattern.Location = new System.Drawing.Point(614, 17);
            this.button_copy_pattern.Name = "button_copy_pattern";
            this.button_copy_pattern.Size = new System.Drawing.Size(103, 23);
            this.button_copy_pattern.TabIndex = 27;
            this.button_copy_pattern.Text = "Copy Pattern";
            this.button_copy_pattern.UseVisualStyleBackColor = true;
            this.button_copy_pattern.Click += new System.EventHandler(this.button_copy_pattern_Click);
            // 
            // BtnEditPattern
            // 
            this.BtnEditPattern.Location = new System.Drawing.Point(506, 17);
            this.BtnEditPattern.Name = "BtnEditPattern";
            this.BtnEditPattern.Size = new System.Drawing.Size(103, 23);
            this.BtnEditPattern.TabIndex = 26;
            this.BtnEditPattern.Text = "Edit Pattern";
            this.BtnEditPattern.UseVisualStyleBackColor = true;
            this.BtnEditPattern.Click += new System.EventHandler(this.BtnEditPattern_Click);
            // 
            // button_new_pattern
            // 
            this.button_new_pattern.Location = new System.Drawing.Point(397, 17);
            this.button_new_pattern.Name = "button_new_pattern";
            this.button_new_pattern.Size = new System.Drawing.Size(103, 23);
            this.button_new_pattern.TabIndex = 25;
            this.button_new_pattern.Text = "New pattern";
            this.button_new_pattern.UseVisualStyleBackColor = true;
            this.button_new_pattern.Click += new System.EventHandler(this.button_new_pattern_Click);
            // 
            // BtnSavePatterns
            // 
            this.BtnSavePatterns.Location = new System.Drawing.Point(397, 119);
            this.BtnSavePatterns.Name = "BtnSavePatterns";
            this.BtnSavePatterns.Size = new System.Drawing.Size(118, 50);
            this.BtnSavePatterns.TabIndex = 4;
            this.BtnSavePatterns.Text = "保存";
            this.BtnSavePatterns.UseVisualStyleBackColor = true;
            this.BtnSavePatterns.Click += new System.EventHandler(this.BtnSavePatterns_Click);
            // 
            // BtnCopyRecipe
            // 
            this.BtnCopyRecipe.Location = new System.Drawing.Point(201, 17);
            this.BtnCopyRecipe.Name = "BtnCopyRecipe";
            this.BtnCopyRecipe.Size = new System.Drawing.Size(84, 23);
            this.BtnCopyRecipe.TabIndex = 7;
            this.BtnCopyRecipe.Text = "Copy Recipe";
            this.BtnCopyRecipe.UseVisualStyleBackColor = true;
            this.BtnCopyRecipe.Click += new System.EventHandler(this.BtnCopyRecipe_Click);
            // 
            // BtnRenRecipe
            // 
            this.BtnRenRecipe.Location = new System.Drawing.Point(111, 17);
            this.BtnRenRecipe.Name = "BtnRenRecipe";
            this.BtnRenRecipe.Size = new System.Drawing.Size(84, 23);
            this.BtnRenRecipe.TabIndex = 6;
            this.BtnRenRecipe.Text = "Ren Name";
            this.BtnRenRecipe.UseVisualStyleBackColor = true;
            this.BtnRenRecipe.Click += new System.EventHandler(this.BtnRenRecipe_Click);
            // 
            // BtnDelRecipe
            // 
            this.BtnDelRecipe.Location = new System.Drawing.Point(291, 17);
            this.BtnDelRecipe.Name = "BtnDelRecipe";
            this.BtnDelRecipe.Size = new System.Drawing.Size(84, 23);
            this.BtnDelRecipe.TabIndex = 5;
            this.BtnDelRecipe.Text = "Del Recipe";
            this.BtnDelRecipe.UseVisualStyleBackColor = true;
            this.BtnDelRecipe.Click += new System.EventHandler(this.BtnDelRecipe_Click);
            // 
            // BtnAddRecipe
            // 
            this.BtnAddRecipe.Location = new System.Drawing.Point(21, 17);
            this.BtnAddRecipe.Name = "BtnAddRecipe";
            this.BtnAddRecipe.Size = new System.Drawing.Size(84, 23);
            this.BtnAddRecipe.TabIndex = 4;
            this.BtnAddRecipe.Text = "Add Recipe";
            this.BtnAddRecipe.UseVisualStyleBackColor = true;
            this.BtnAddRecipe.Click += new System.EventHandler(this.BtnAddRecipe_Click);
            // 
            // BtnPGEDITOR
            // 
            this.BtnPGEDITOR.Location = new System.Drawing.Point(477, 12);
            this.BtnPGEDITOR.Name = "BtnPGEDITOR";
            this.BtnPGEDITOR.Size = new System.Drawing.Size(84, 23);
            this.BtnPGEDITOR.TabIndex = 6;
            this.BtnPGEDITOR.Text = "波形编辑工具";
            this.BtnPGEDITOR.UseVisualStyleBackColor = true;
            this.BtnPGEDITOR.Visible = false;
            this.BtnPGEDITOR.Click += new System.EventHandler(this.BtnPGEDITOR_Click);
            // 
            // FormRecipeEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1904, 1041);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "FormRecipeEditor";
            this.Text = "Recipe Editor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormRecipe_FormClosing);
            this.Load += new System.EventHandler(this.FormRecipe_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel24.ResumeLayout(false);
            this.GrpTP.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTP)).EndInit();
            this.contextMenuDataGrid.ResumeLayout(false);
            this.panel23.ResumeLayout(false);
            this.panel20.ResumeLayout(false);
            this.GrpManual.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewManual)).EndInit();
            this.panel19.ResumeLayout(false);
            this.panel16.ResumeLayout(false);
            this.GrpMura.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMura)).EndInit();
            this.panel15.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.GrpAOI.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAOI)).EndInit();
            this.panel11.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.GrpGamma.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGamma)).EndInit();
            this.panel7.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.GroupPattern.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridPatternList)).EndInit();
            this.panel5.ResumeLayout(false);
            this.GrpRecipeList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridRecipe)).EndInit();
            this.panel4.ResumeLayout(false);
            this.GrpAlign.ResumeLayout(false);
            this.GrpAlign.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel13.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel24;
        private System.Windows.Forms.Panel panel23;
        private System.Windows.Forms.Panel panel20;
        private System.Windows.Forms.Panel panel19;
        private System.Windows.Forms.Panel panel16;
        private System.Windows.Forms.Panel panel15;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox GroupPattern;
        private System.Windows.Forms.GroupBox GrpRecipeList;
        private System.Windows.Forms.Label labelModal;
        private System.Windows.Forms.ComboBox CmbModel;
        private System.Windows.Forms.GroupBox GrpAOI;
        private System.Windows.Forms.GroupBox GrpGamma;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.GroupBox GrpTP;
        private System.Windows.Forms.GroupBox GrpManual;
        private System.Windows.Forms.GroupBox GrpMura;
        private System.Windows.Forms.GroupBox GrpAlign;
        private System.Windows.Forms.TextBox textBoxAlignPatternName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxAlignMinCurrent;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxAlignMaxCurrent;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DataGridView dataGridViewTP;
        private System.Windows.Forms.DataGridView dataGridViewManual;
        private System.Windows.Forms.DataGridView dataGridViewMura;
        private System.Windows.Forms.DataGridView dataGridViewAOI;
        private System.Windows.Forms.DataGridView dataGridViewGamma;
        private System.Windows.Forms.DataGridView DataGridPatternList;
        private System.Windows.Forms.DataGridView DataGridRecipe;
        private System.Windows.Forms.Button BtnTP;
        private System.Windows.Forms.Button BtnManual;
        private System.Windows.Forms.Button BtnMura;
        private System.Windows.Forms.Button BtnAOI;
        private System.Windows.Forms.Button BtnGamma;
        private System.Windows.Forms.Button BtnAlign;
        private System.Windows.Forms.Panel PanelX;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.Button BtnAddModal;
        private System.Windows.Forms.Button BtnDelModal;
        private System.Windows.Forms.Button BtnSavePatterns;
        private System.Windows.Forms.Button BtnRenRecipe;
        private System.Windows.Forms.Button BtnDelRecipe;
        private System.Windows.Forms.Button BtnAddRecipe;
        private System.Windows.Forms.Button BtnCopyRecipe;
        private System.Windows.Forms.Button BtnApply;
        private System.Windows.Forms.Button BtnEditGamma;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxLightTime;
        private System.Windows.Forms.ContextMenuStrip contextMenuDataGrid;
        private System.Windows.Forms.ToolStripMenuItem MenuItemRemove;
        private System.Windows.Forms.Button BtnGammaDown;
        private System.Windows.Forms.Button BtnGammaUp;
        private System.Windows.Forms.Button BtnTPDown;
        private System.Windows.Forms.Button BtnTPUp;
        private System.Windows.Forms.Button BtnManualDown;
        private System.Windows.Forms.Button BtnManualUp;
        private System.Windows.Forms.Button BtnMuraDown;
        private System.Windows.Forms.Button BtnMuraUp;
        private System.Windows.Forms.Button BtnAOIDown;
        private System.Windows.Forms.Button BtnAOIUp;
        private System.Windows.Forms.Button BtnDelGamma;
        private System.Windows.Forms.Button BtnDelTP;
        private System.Windows.Forms.Button BtnDelManual;
        private System.Windows.Forms.Button BtnDelMura;
        private System.Windows.Forms.Button BtnDelAOI;
        private System.Windows.Forms.Button button_rename_pattern;
        private System.Windows.Forms.Button button_delete_pattern;
        private System.Windows.Forms.Button button_copy_pattern;
        private System.Windows.Forms.Button BtnEditPattern;
        private System.Windows.Forms.Button button_new_pattern;
        private System.Windows.Forms.Button BtnPinMap;
        private System.Windows.Forms.Button BtnPatternDown;
        private System.Windows.Forms.Button BtnPatternUP;
        private System.Windows.Forms.Button BtnPGEDITOR;
    }
}
