namespace PG_SERVER2.EDITOR
{
	partial class FormWave
	{
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panelEx1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button BtnSave;
		private System.Windows.Forms.DataGridView DataGridPatternDetail;
		private System.Windows.Forms.TextBox textPatternName;
		private System.Windows.Forms.Label labelX1;
		private System.Windows.Forms.DataVisualization.Charting.Chart chartWave;
		private System.Windows.Forms.Panel panelEx2;
		private System.Windows.Forms.Label labelX2;
		private System.Windows.Forms.TextBox textBoxCycle;
		private System.Windows.Forms.ContextMenuStrip menuWave;
		private System.Windows.Forms.ToolStripMenuItem MnuCopy;
		private System.Windows.Forms.ToolStripMenuItem MnuPaste;
		private System.Windows.Forms.ToolStripMenuItem MnuClear;
		private System.Windows.Forms.Label labelTime;
		private System.Windows.Forms.GroupBox groupBoxStep;
		private System.Windows.Forms.NumericUpDown UpDownStep;
		private System.Windows.Forms.Label labelX3;
		private System.Windows.Forms.Label labelX4;
		private System.Windows.Forms.TextBox textBoxStepVoltage;
		private System.Windows.Forms.GroupBox groupBoxCycle;
		private System.Windows.Forms.Button BtnUpdateStep;
		private System.Windows.Forms.TextBox textBoxHTime;
		private System.Windows.Forms.CheckBox checkBoxEnH;
		private System.Windows.Forms.Label labelX5;
		private System.Windows.Forms.TextBox textBoxStepTimeScale;
		private System.Windows.Forms.Label labelunit;
		private System.Windows.Forms.Label labelHTime;
		private System.Windows.Forms.Label labelX9;
		private System.Windows.Forms.Label labelX8;
		private System.Windows.Forms.NumericUpDown numericCycleEnd;
		private System.Windows.Forms.NumericUpDown numericCycleStart;
		private System.Windows.Forms.Button BtnUpdateCycle;
		private System.Windows.Forms.NumericUpDown numericCycleCount;
		private System.Windows.Forms.Label labelX10;
		private System.Windows.Forms.ToolTip toolTipInfo;
		private System.Windows.Forms.Label labelX6;
		private System.Windows.Forms.Button BtnValid;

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
			System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
			System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWave));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panelEx2 = new System.Windows.Forms.Panel();
			this.BtnValid = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.textPatternName = new System.Windows.Forms.TextBox();
			this.BtnSave = new System.Windows.Forms.Button();
			this.labelX1 = new System.Windows.Forms.Label();
			this.labelTime = new System.Windows.Forms.Label();
			this.labelX2 = new System.Windows.Forms.Label();
			this.textBoxCycle = new System.Windows.Forms.TextBox();
			this.panelEx1 = new System.Windows.Forms.Panel();
			this.groupBoxCycle = new System.Windows.Forms.GroupBox();
			this.numericCycleCount = new System.Windows.Forms.NumericUpDown();
			this.labelX10 = new System.Windows.Forms.Label();
			this.BtnUpdateCycle = new System.Windows.Forms.Button();
			this.numericCycleEnd = new System.Windows.Forms.NumericUpDown();
			this.numericCycleStart = new System.Windows.Forms.NumericUpDown();
			this.labelX9 = new System.Windows.Forms.Label();
			this.labelX8 = new System.Windows.Forms.Label();
			this.groupBoxStep = new System.Windows.Forms.GroupBox();
			this.labelX6 = new System.Windows.Forms.Label();
			this.labelunit = new System.Windows.Forms.Label();
			this.labelHTime = new System.Windows.Forms.Label();
			this.BtnUpdateStep = new System.Windows.Forms.Button();
			this.textBoxHTime = new System.Windows.Forms.TextBox();
			this.checkBoxEnH = new System.Windows.Forms.CheckBox();
			this.labelX5 = new System.Windows.Forms.Label();
			this.textBoxStepTimeScale = new System.Windows.Forms.TextBox();
			this.labelX4 = new System.Windows.Forms.Label();
			this.textBoxStepVoltage = new System.Windows.Forms.TextBox();
			this.labelX3 = new System.Windows.Forms.Label();
			this.UpDownStep = new System.Windows.Forms.NumericUpDown();
			this.DataGridPatternDetail = new System.Windows.Forms.DataGridView();
			this.chartWave = new System.Windows.Forms.DataVisualization.Charting.Chart();
			this.menuWave = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.MnuCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuClear = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTipInfo = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			this.panelEx2.SuspendLayout();
			this.panelEx1.SuspendLayout();
			this.groupBoxCycle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericCycleCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericCycleEnd)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericCycleStart)).BeginInit();
			this.groupBoxStep.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.UpDownStep)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataGridPatternDetail)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chartWave)).BeginInit();
			this.menuWave.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 250F));
			this.tableLayoutPanel1.Controls.Add(this.panelEx2, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.panelEx1, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.DataGridPatternDetail, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.chartWave, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(1216, 675);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// panelEx2
			// 
			this.panelEx2.Controls.Add(this.BtnValid);
			this.panelEx2.Controls.Add(this.button1);
			this.panelEx2.Controls.Add(this.textPatternName);
			this.panelEx2.Controls.Add(this.BtnSave);
			this.panelEx2.Controls.Add(this.labelX1);
			this.panelEx2.Controls.Add(this.labelTime);
			this.panelEx2.Controls.Add(this.labelX2);
			this.panelEx2.Controls.Add(this.textBoxCycle);
			this.panelEx2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEx2.Location = new System.Drawing.Point(969, 340);
			this.panelEx2.Name = "panelEx2";
			this.panelEx2.Size = new System.Drawing.Size(244, 332);
			this.panelEx2.TabIndex = 7;
			// 
			// BtnValid
			// 
			this.BtnValid.Location = new System.Drawing.Point(106, 67);
			this.BtnValid.Name = "BtnValid";
			this.BtnValid.Size = new System.Drawing.Size(100, 21);
			this.BtnValid.TabIndex = 15;
			this.BtnValid.Text = "ValidData";
			this.toolTipInfo.SetToolTip(this.BtnValid, "检查波形是否合格");
			this.BtnValid.UseVisualStyleBackColor = true;
			this.BtnValid.Click += new System.EventHandler(this.BtnValid_Click);
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(106, 121);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(100, 21);
			this.button1.TabIndex = 2;
			this.button1.Text = "Exit";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// textPatternName
			// 
			this.textPatternName.Location = new System.Drawing.Point(106, 38);
			this.textPatternName.Name = "textPatternName";
			this.textPatternName.Size = new System.Drawing.Size(100, 21);
			this.textPatternName.TabIndex = 3;
			// 
			// BtnSave
			// 
			this.BtnSave.Enabled = false;
			this.BtnSave.Location = new System.Drawing.Point(106, 94);
			this.BtnSave.Name = "BtnSave";
			this.BtnSave.Size = new System.Drawing.Size(100, 21);
			this.BtnSave.TabIndex = 1;
			this.BtnSave.Text = "Save return";
			this.BtnSave.UseVisualStyleBackColor = true;
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
			// 
			// labelX1
			// 
			this.labelX1.Location = new System.Drawing.Point(3, 35);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(84, 23);
			this.labelX1.TabIndex = 4;
			this.labelX1.Text = "Pattern Name";
			// 
			// labelTime
			// 
			this.labelTime.Location = new System.Drawing.Point(0, 64);
			this.labelTime.Name = "labelTime";
			this.labelTime.Size = new System.Drawing.Size(107, 51);
			this.labelTime.TabIndex = 5;
			this.labelTime.Text = "Period cycle";
			// 
			// labelX2
			// 
			this.labelX2.Location = new System.Drawing.Point(3, 6);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(84, 23);
			this.labelX2.TabIndex = 4;
			this.labelX2.Text = "Period cycle";
			// 
			// textBoxCycle
			// 
			this.textBoxCycle.Location = new System.Drawing.Point(106, 9);
			this.textBoxCycle.Name = "textBoxCycle";
			this.textBoxCycle.Size = new System.Drawing.Size(100, 21);
			this.textBoxCycle.TabIndex = 3;
			// 
			// panelEx1
			// 
			this.panelEx1.Controls.Add(this.groupBoxCycle);
			this.panelEx1.Controls.Add(this.groupBoxStep);
			this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEx1.Location = new System.Drawing.Point(969, 3);
			this.panelEx1.Name = "panelEx1";
			this.panelEx1.Size = new System.Drawing.Size(244, 331);
			this.panelEx1.TabIndex = 4;
			// 
			// groupBoxCycle
			// 
			this.groupBoxCycle.Controls.Add(this.numericCycleCount);
			this.groupBoxCycle.Controls.Add(this.labelX10);
			this.groupBoxCycle.Controls.Add(this.BtnUpdateCycle);
			this.groupBoxCycle.Controls.Add(this.numericCycleEnd);
			this.groupBoxCycle.Controls.Add(this.numericCycleStart);
			this.groupBoxCycle.Controls.Add(this.labelX9);
			this.groupBoxCycle.Controls.Add(this.labelX8);
			this.groupBoxCycle.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxCycle.Location = new System.Drawing.Point(0, 160);
			this.groupBoxCycle.Name = "groupBoxCycle";
			this.groupBoxCycle.Size = new System.Drawing.Size(244, 135);
			this.groupBoxCycle.TabIndex = 1;
			this.groupBoxCycle.TabStop = false;
			this.groupBoxCycle.Text = "Cycle";
			// 
			// numericCycleCount
			// 
			this.numericCycleCount.Location = new System.Drawing.Point(106, 78);
			this.numericCycleCount.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.numericCycleCount.Name = "numericCycleCount";
			this.numericCycleCount.Size = new System.Drawing.Size(100, 21);
			this.numericCycleCount.TabIndex = 16;
			this.toolTipInfo.SetToolTip(this.numericCycleCount, "为0时小循环一直到场更新");
			// 
			// labelX10
			// 
			this.labelX10.Location = new System.Drawing.Point(6, 74);
			this.labelX10.Name = "labelX10";
			this.labelX10.Size = new System.Drawing.Size(84, 23);
			this.labelX10.TabIndex = 15;
			this.labelX10.Text = "Cycle Count";
			// 
			// BtnUpdateCycle
			// 
			this.BtnUpdateCycle.Enabled = false;
			this.BtnUpdateCycle.Location = new System.Drawing.Point(106, 108);
			this.BtnUpdateCycle.Name = "BtnUpdateCycle";
			this.BtnUpdateCycle.Size = new System.Drawing.Size(100, 21);
			this.BtnUpdateCycle.TabIndex = 14;
			this.BtnUpdateCycle.Text = "Update";
			this.BtnUpdateCycle.UseVisualStyleBackColor = true;
			this.BtnUpdateCycle.Click += new System.EventHandler(this.BtnUpdateCycle_Click);
			// 
			// numericCycleEnd
			// 
			this.numericCycleEnd.Location = new System.Drawing.Point(106, 51);
			this.numericCycleEnd.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
			this.numericCycleEnd.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericCycleEnd.Name = "numericCycleEnd";
			this.numericCycleEnd.Size = new System.Drawing.Size(100, 21);
			this.numericCycleEnd.TabIndex = 13;
			this.toolTipInfo.SetToolTip(this.numericCycleEnd, "小循环结束周期");
			this.numericCycleEnd.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// numericCycleStart
			// 
			this.numericCycleStart.Location = new System.Drawing.Point(106, 24);
			this.numericCycleStart.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
			this.numericCycleStart.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericCycleStart.Name = "numericCycleStart";
			this.numericCycleStart.Size = new System.Drawing.Size(100, 21);
			this.numericCycleStart.TabIndex = 12;
			this.toolTipInfo.SetToolTip(this.numericCycleStart, "小循环起始周期");
			this.numericCycleStart.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// labelX9
			// 
			this.labelX9.Location = new System.Drawing.Point(6, 47);
			this.labelX9.Name = "labelX9";
			this.labelX9.Size = new System.Drawing.Size(84, 23);
			this.labelX9.TabIndex = 11;
			this.labelX9.Text = "Cycle End";
			// 
			// labelX8
			// 
			this.labelX8.Location = new System.Drawing.Point(6, 20);
			this.labelX8.Name = "labelX8";
			this.labelX8.Size = new System.Drawing.Size(84, 23);
			this.labelX8.TabIndex = 9;
			this.labelX8.Text = "Cycle Start";
			// 
			// groupBoxStep
			// 
			this.groupBoxStep.Controls.Add(this.labelX6);
			this.groupBoxStep.Controls.Add(this.labelunit);
			this.groupBoxStep.Controls.Add(this.labelHTime);
			this.groupBoxStep.Controls.Add(this.BtnUpdateStep);
			this.groupBoxStep.Controls.Add(this.textBoxHTime);
			this.groupBoxStep.Controls.Add(this.checkBoxEnH);
			this.groupBoxStep.Controls.Add(this.labelX5);
			this.groupBoxStep.Controls.Add(this.textBoxStepTimeScale);
			this.groupBoxStep.Controls.Add(this.labelX4);
			this.groupBoxStep.Controls.Add(this.textBoxStepVoltage);
			this.groupBoxStep.Controls.Add(this.labelX3);
			this.groupBoxStep.Controls.Add(this.UpDownStep);
			this.groupBoxStep.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxStep.Location = new System.Drawing.Point(0, 0);
			this.groupBoxStep.Name = "groupBoxStep";
			this.groupBoxStep.Size = new System.Drawing.Size(244, 160);
			this.groupBoxStep.TabIndex = 0;
			this.groupBoxStep.TabStop = false;
			this.groupBoxStep.Text = "Step Config";
			// 
			// labelX6
			// 
			this.labelX6.Location = new System.Drawing.Point(212, 47);
			this.labelX6.Name = "labelX6";
			this.labelX6.Size = new System.Drawing.Size(26, 23);
			this.labelX6.TabIndex = 15;
			this.labelX6.Text = "V";
			// 
			// labelunit
			// 
			this.labelunit.Location = new System.Drawing.Point(209, 74);
			this.labelunit.Name = "labelunit";
			this.labelunit.Size = new System.Drawing.Size(29, 23);
			this.labelunit.TabIndex = 14;
			this.labelunit.Text = "uS";
			// 
			// labelHTime
			// 
			this.labelHTime.Location = new System.Drawing.Point(209, 103);
			this.labelHTime.Name = "labelHTime";
			this.labelHTime.Size = new System.Drawing.Size(29, 23);
			this.labelHTime.TabIndex = 13;
			this.labelHTime.Text = "uS";
			this.labelHTime.Visible = false;
			// 
			// BtnUpdateStep
			// 
			this.BtnUpdateStep.Enabled = false;
			this.BtnUpdateStep.Location = new System.Drawing.Point(106, 128);
			this.BtnUpdateStep.Name = "BtnUpdateStep";
			this.BtnUpdateStep.Size = new System.Drawing.Size(100, 21);
			this.BtnUpdateStep.TabIndex = 12;
			this.BtnUpdateStep.Text = "Update";
			this.BtnUpdateStep.UseVisualStyleBackColor = true;
			this.BtnUpdateStep.Click += new System.EventHandler(this.BtnUpdateStep_Click);
			// 
			// textBoxHTime
			// 
			this.textBoxHTime.Location = new System.Drawing.Point(106, 101);
			this.textBoxHTime.Name = "textBoxHTime";
			this.textBoxHTime.Size = new System.Drawing.Size(100, 21);
			this.textBoxHTime.TabIndex = 11;
			this.textBoxHTime.Text = "8.6";
			this.textBoxHTime.Visible = false;
			// 
			// checkBoxEnH
			// 
			this.checkBoxEnH.AutoSize = true;
			this.checkBoxEnH.Location = new System.Drawing.Point(6, 103);
			this.checkBoxEnH.Name = "checkBoxEnH";
			this.checkBoxEnH.Size = new System.Drawing.Size(72, 16);
			this.checkBoxEnH.TabIndex = 10;
			this.checkBoxEnH.Text = "Enable H";
			this.checkBoxEnH.UseVisualStyleBackColor = true;
			this.checkBoxEnH.CheckedChanged += new System.EventHandler(this.checkBoxEnH_CheckedChanged);
			// 
			// labelX5
			// 
			this.labelX5.Location = new System.Drawing.Point(6, 71);
			this.labelX5.Name = "labelX5";
			this.labelX5.Size = new System.Drawing.Size(84, 23);
			this.labelX5.TabIndex = 9;
			this.labelX5.Text = "Time Scale";
			// 
			// textBoxStepTimeScale
			// 
			this.textBoxStepTimeScale.Location = new System.Drawing.Point(106, 74);
			this.textBoxStepTimeScale.Name = "textBoxStepTimeScale";
			this.textBoxStepTimeScale.Size = new System.Drawing.Size(100, 21);
			this.textBoxStepTimeScale.TabIndex = 8;
			// 
			// labelX4
			// 
			this.labelX4.Location = new System.Drawing.Point(6, 44);
			this.labelX4.Name = "labelX4";
			this.labelX4.Size = new System.Drawing.Size(84, 23);
			this.labelX4.TabIndex = 7;
			this.labelX4.Text = "Voltage";
			// 
			// textBoxStepVoltage
			// 
			this.textBoxStepVoltage.Location = new System.Drawing.Point(106, 47);
			this.textBoxStepVoltage.Name = "textBoxStepVoltage";
			this.textBoxStepVoltage.Size = new System.Drawing.Size(100, 21);
			this.textBoxStepVoltage.TabIndex = 6;
			// 
			// labelX3
			// 
			this.labelX3.Location = new System.Drawing.Point(6, 20);
			this.labelX3.Name = "labelX3";
			this.labelX3.Size = new System.Drawing.Size(84, 23);
			this.labelX3.TabIndex = 5;
			this.labelX3.Text = "Step";
			// 
			// UpDownStep
			// 
			this.UpDownStep.Location = new System.Drawing.Point(106, 20);
			this.UpDownStep.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
			this.UpDownStep.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.UpDownStep.Name = "UpDownStep";
			this.UpDownStep.Size = new System.Drawing.Size(100, 21);
			this.UpDownStep.TabIndex = 1;
			this.UpDownStep.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.UpDownStep.ValueChanged += new System.EventHandler(this.UpDownStep_ValueChanged);
			// 
			// DataGridPatternDetail
			// 
			this.DataGridPatternDetail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DataGridPatternDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DataGridPatternDetail.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.DataGridPatternDetail.Location = new System.Drawing.Point(3, 3);
			this.DataGridPatternDetail.Name = "DataGridPatternDetail";
			this.DataGridPatternDetail.RowTemplate.Height = 23;
			this.DataGridPatternDetail.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DataGridPatternDetail.Size = new System.Drawing.Size(960, 331);
			this.DataGridPatternDetail.TabIndex = 5;
			this.DataGridPatternDetail.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_pattern_detail_CellClick);
			this.DataGridPatternDetail.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGrid_pattern_detail_CellMouseDown);
			this.DataGridPatternDetail.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.DataGridPatternDetail_RowPrePaint);
			// 
			// chartWave
			// 
			chartArea1.Name = "ChartArea1";
			this.chartWave.ChartAreas.Add(chartArea1);
			this.chartWave.Dock = System.Windows.Forms.DockStyle.Fill;
			legend1.Name = "Legend1";
			this.chartWave.Legends.Add(legend1);
			this.chartWave.Location = new System.Drawing.Point(3, 340);
			this.chartWave.Name = "chartWave";
			this.chartWave.Size = new System.Drawing.Size(960, 332);
			this.chartWave.TabIndex = 6;
			this.chartWave.Text = "chart1";
			this.chartWave.GetToolTipText += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs>(this.chartWave_GetToolTipText);
			// 
			// menuWave
			// 
			this.menuWave.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.MnuCopy,
			this.MnuPaste,
			this.MnuClear});
			this.menuWave.Name = "menuWave";
			this.menuWave.Size = new System.Drawing.Size(118, 70);
			// 
			// MnuCopy
			// 
			this.MnuCopy.Name = "MnuCopy";
			this.MnuCopy.Size = new System.Drawing.Size(117, 22);
			this.MnuCopy.Text = "拷贝(&C)";
			this.MnuCopy.Click += new System.EventHandler(this.MnuCopy_Click);
			// 
			// MnuPaste
			// 
			this.MnuPaste.Name = "MnuPaste";
			this.MnuPaste.Size = new System.Drawing.Size(117, 22);
			this.MnuPaste.Text = "粘贴(&P)";
			this.MnuPaste.Click += new System.EventHandler(this.MnuPaste_Click);
			// 
			// MnuClear
			// 
			this.MnuClear.Name = "MnuClear";
			this.MnuClear.Size = new System.Drawing.Size(117, 22);
			this.MnuClear.Text = "清除(&D)";
			this.MnuClear.Click += new System.EventHandler(this.MnuClear_Click);
			// 
			// FormWave
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1216, 675);
			this.Controls.Add(this.tableLayoutPanel1);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormWave";
			this.Text = "FormPIN";
			this.Load += new System.EventHandler(this.FormWave_Load);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panelEx2.ResumeLayout(false);
			this.panelEx2.PerformLayout();
			this.panelEx1.ResumeLayout(false);
			this.groupBoxCycle.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericCycleCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericCycleEnd)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericCycleStart)).EndInit();
			this.groupBoxStep.ResumeLayout(false);
			this.groupBoxStep.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.UpDownStep)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DataGridPatternDetail)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chartWave)).EndInit();
			this.menuWave.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
