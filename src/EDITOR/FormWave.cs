/*
 * Loads a pattern table from a file under .\mtp\<strDirectory>, binds it to the grid, and lets the
 * user edit the current row's step voltage/time and loop fields and plot rows on the chart. Load
 * builds pattFile and gets the period text from host. A cell click refreshes the side panels and
 * redraws the chart through host's row-to-wave conversion. The Update buttons write into the bound
 * DataRow and then replay the click handler so the chart matches. Save checks the user level,
 * validates every row and returns DialogResult.OK; writing to disk happens only in the public
 * saveFile.
 */
using CommonLib.Forms;
using CommonLib.UserDB;
using CommonLib.Windows;
using PG_SERVER2.PersistentData;
using pgdriver;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace PG_SERVER2.EDITOR
{
	public partial class FormWave : System.Windows.Forms.Form
	{
		/// <summary>
		/// User levels that BtnSave_Click treats as having no save right; any other level passes
		/// without a login prompt.
		/// </summary>
		private const int NoUserLevel = -1;
		private const int RestrictedUserLevel = 3;

		/// <summary>
		/// Must be set before the form loads: Load, ShowOneLine and ValidateAll all call it without
		/// a null check.
		/// </summary>
		public PGDriver host {
			get ;
			set ;
		}
		private List<WaveScript> wavelist = new List<WaveScript> ();
		public List<float> WaveXValues = new List<float> ();
		public List<float> WaveYValues = new List<float> ();
		/// <summary>
		/// Holds a reference to a row of the same table, not a snapshot, so Paste copies that row's
		/// values as they are at paste time; Clear resets it and Paste is enabled only while it is
		/// non-null.
		/// </summary>
		private DataRow CopyRow=null;

		/// <summary>
		/// Created in Load; every handler below reads pattFile.PatternTable and assumes this is
		/// non-null.
		/// </summary>
		private PatternFile pattFile = null;

		public string strDirectory { get; internal set ; }

		public bool IsAdmin { get; internal set; }

		/// <summary>
		/// An empty name makes Load build the table from exampleName instead of an existing file;
		/// BtnSave_Click overwrites it with the name-box text.
		/// </summary>
		public string PatternName { get; internal set; }

		public string exampleName { get; internal set; }

		public FormWave()
		{
			InitializeComponent();
		}

		private void FormWave_Load(object sender, EventArgs e)
		{
            try
            {
                CommonLib.LOG.LogStorage.Logs.HookAllCtrlLogHandler(this);
                SetGraphColorStyle();

                BtnSave.Enabled = true;
                // Both paths are relative to the working directory; the pattern file gets a
                // ".pattern" suffix, the example name is used as given.
                string filepath = ".\\mtp\\" + strDirectory + "\\" + PatternName + ".pattern";
                string examplePath = ".\\mtp\\" + strDirectory + "\\" + exampleName;

                if (PatternName != "")
                {
                    pattFile = new PatternFile(filepath);
                }
                else
                {
                    pattFile = new PatternFile(filepath, examplePath, false);
                }

                if (pattFile.PatternTable.Rows.Count == 0)
                {
                    this.Close();
                }
                DataGridPatternDetail.DataSource = pattFile.PatternTable;
                DataGridPatternDetail.AllowUserToAddRows = false;
                for (int i = 0; i < DataGridPatternDetail.Columns.Count; i++)
                {
                    DataGridPatternDetail.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                    DataGridPatternDetail.Columns[i].Width = 80;
                }

                // A Ver above 0 enables the step and cycle editors; otherwise both groups are
                // disabled and the columns are auto-sized instead.
                if (pattFile.Ver > 0)
                {
                    CustomWindows.EnableAllWindows(groupBoxCycle, true);
                    CustomWindows.EnableAllWindows(groupBoxStep, true);

                }
                else
                {
                    CustomWindows.EnableAllWindows(groupBoxCycle, false);
                    CustomWindows.EnableAllWindows(groupBoxStep, false);
                    CustomWindows.AutoColumnSize(DataGridPatternDetail, true);
                }

                textPatternName.Text = pattFile.strFileName;
                // Columns 0 and 1 are locked and frozen so they stay in view while scrolling;
                // ShowOneLine builds each chart series name from them.
                DataGridPatternDetail.Columns[0].ReadOnly = true;
                DataGridPatternDetail.Columns[1].ReadOnly = true;
                DataGridPatternDetail.Columns[0].Frozen = true;
                DataGridPatternDetail.Columns[1].Frozen = true;

                // ShowOneLine, saveFile and ValidateAll all parse this text as the period, so a
                // non-numeric value here makes plotting and validation fail.
                textBoxCycle.Text = host.LoadPeriodInfo(".\\mtp\\" + strDirectory, PatternName).ToString();

                //修改Edit面板
                if (DataGridPatternDetail.CurrentRow != null)
                {
                    int index = DataGridPatternDetail.CurrentRow.Index;
                    UpdateInfoBar(index);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
		}
		/// <summary>
		/// For grid rows 1 to 33, makes v1 and v2 read-only and gray and copies row 0's value into
		/// them when row 0's value and the row's Name are non-empty. With 5 rows, i stops after 4,
		/// because 5 exceeds Rows.Count - 1.
		/// </summary>
		void LockParam()
		{
			for (int i = 1; i < 34; i++) {
				if (i > (DataGridPatternDetail.Rows.Count - 1))
					break;
				DataGridPatternDetail.Rows[i].Cells["v1"].ReadOnly = true;
				DataGridPatternDetail.Rows[i].Cells["v1"].Style.BackColor = Color.Gray;
                if (DataGridPatternDetail.Rows[0].Cells["v1"].Value.ToString() != "" && DataGridPatternDetail.Rows[i].Cells["Name"].Value.ToString() != "")
				    DataGridPatternDetail.Rows[i].Cells["v1"].Value = DataGridPatternDetail.Rows[0].Cells["v1"].Value;

				DataGridPatternDetail.Rows[i].Cells["v2"].ReadOnly = true;

                DataGridPatternDetail.Rows[i].Cells["v2"].Style.BackColor = Color.Gray;
                if (DataGridPatternDetail.Rows[0].Cells["v2"].Value.ToString() != "" && DataGridPatternDetail.Rows[i].Cells["Name"].Value.ToString() != "")
                    DataGridPatternDetail.Rows[i].Cells["v2"].Value = DataGridPatternDetail.Rows[0].Cells["v2"].Value;
            }
            DataGridPatternDetail.Refresh();
        }

		/// <summary>
		/// EndEdit commits any cell still being edited so that ValidateAll sees the typed value.
		/// Success only sets DialogResult, which closes a modal form; nothing is written to disk
		/// here.
		/// </summary>
		private void BtnSave_Click(object sender, EventArgs e)
		{
			//检查权限
			IsAdmin = FormMain.userDB.userLevel != NoUserLevel && FormMain.userDB.userLevel != RestrictedUserLevel;
			if (!IsAdmin)
			{
				using (FormLogin login = new FormLogin())
				{
					login.StartPosition = FormStartPosition.CenterScreen;
					if (login.ShowDialog() == DialogResult.OK)
					{
						IsAdmin = true;
					}
				}
			}
			if(!IsAdmin)
			{
				MessageBox.Show("没有权限无法保存", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				DataGridPatternDetail.EndEdit();
				PatternName = textPatternName.Text;
				if (ValidateAll())
				{
					DialogResult = DialogResult.OK;
				}
			}
		}
		/// <summary>
		/// A period that fails to parse or is rejected by host only shows a message;
		/// pattFile.save() still runs afterwards.
		/// </summary>
		public void saveFile()
		{
			pattFile.strFileName = PatternName;
			try
			{
				float period = Convert.ToSingle(textBoxCycle.Text);
				host.SetPeriod(period, PatternName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			pattFile.save();
        }
		public void SetGraphColorStyle()
		{
		}
		/// <summary>
		/// Loop fields exist only in rows with more fields than PatternFile.OldDtFieldCnt. A stored
		/// value outside a control's range (1 to 8 for start and end, 0 to 65535 for count) or
		/// below zero throws and is shown as a message.
		/// </summary>
		private void UpdateInfoBar(int rowIndex)
		{
			DataRow Row = pattFile.PatternTable.Rows[rowIndex];
			try
			{
				if (Row.ItemArray.Count() > PatternFile.OldDtFieldCnt)
				{
					numericCycleStart.Value = Convert.ToUInt32(Row["LoopStartNode"]);
					numericCycleEnd.Value = Convert.ToUInt32(Row["LoopEndNode"]);
					numericCycleCount.Value = Convert.ToUInt32(Row["LoopCount"]);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// TimeScale is the stored time in microseconds. In H mode the box shows it as a count of
		/// Htime units, so 17.2 with Htime 8.6 displays "2.0000"; otherwise it shows 17.2 as
		/// "17.2000".
		/// </summary>
		private void calTimeUnit(double Htime,double TimeScale)
        {
			if(checkBoxEnH.Checked)
			{
				labelunit.Text = "H";
				textBoxStepTimeScale.Text = (TimeScale / Htime).ToString("F4");
			}
			else
            {
				labelunit.Text = "us";
				textBoxStepTimeScale.Text = (TimeScale).ToString("F4");
			}
		}

        /// <summary>
        /// Reads columns "V&lt;step&gt;" and "T&lt;step&gt;", for example V3 and T3 when the step
        /// is 3. textBoxHTime is parsed even with H mode off, so a non-numeric value there aborts
        /// the update with a message.
        /// </summary>
        private void UpdateStepInfo(int rowIndex,int StepInt)
        {
            DataRow Row = pattFile.PatternTable.Rows[rowIndex];
            try
            {
                if (Row.ItemArray.Count() > PatternFile.OldDtFieldCnt)
                {
                    string strVoltage = "V" + StepInt.ToString();
                    string strTime = "T" + StepInt.ToString();
                    textBoxStepVoltage.Text = Row[strVoltage].ToString() ;
					double TimeScale = Convert.ToDouble(Row[strTime]);
					double t_timeHDefine = Convert.ToDouble(textBoxHTime.Text);

					calTimeUnit(t_timeHDefine, TimeScale);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// The index comes from CurrentRow, not from e, so the handler replays from the Update
        /// buttons with dummy args still act on the current row. showwaveAxis clears the chart
        /// first, so only the rows selected now are plotted.
        /// </summary>
        private void dataGrid_pattern_detail_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			int index = DataGridPatternDetail.CurrentRow.Index;
			try
			{
				DataGridPatternDetail.EndEdit();

				showwaveAxis();
				UpdateInfoBar(index);
				int StepInt = Convert.ToInt32(UpDownStep.Text);
				UpdateStepInfo(index, StepInt);

				if (DataGridPatternDetail.SelectedRows.Count > 1)
				{
					foreach (DataGridViewRow row in DataGridPatternDetail.SelectedRows)
					{
						index = row.Index;
						ShowOneLine(index);
					}
				}
				else
				{
					ShowOneLine(index);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
			}
		}

		/// <summary>
		/// The row is turned into a string by host, parsed into wave scripts and sampled into
		/// points. The curve is drawn only if host validates the scripts against the period; a row
		/// that fails is silently left off the chart.
		/// </summary>
		private void ShowOneLine(int index)
		{
			float period = Convert.ToSingle(textBoxCycle.Text);
			List<DataPoint> points = new List<DataPoint>(10000);
			int nElement = 0;
			int timeScale = 0;
			int width = 0;
			string strMessage = host.DataRowToString(pattFile.PatternTable.Rows[index]);
			List<WaveScript> waveList = host.GetWaveScriptList(ref nElement, ref timeScale, ref width, strMessage);
			//验证检测通过才会显示波形
			host.GetPointFromWaveList(waveList, timeScale, ref points, period, width);
			if (host.ValidateWaveScripte(waveList, timeScale, period, width))
			{
				string name = pattFile.PatternTable.Rows[index][0].ToString() +
					"-" +
					pattFile.PatternTable.Rows[index][1].ToString()
					;
				//显示原始数据
				showWave(name, points);
			}
		}

        /// <summary>
        /// Removes every series and applies fixed zoom windows and Y limits, so each redraw starts
        /// from the same view.
        /// </summary>
        private void showwaveAxis()
		{
			//初始化波形显示控件
			chartWave.Series.Clear();
			chartWave.Titles.Clear();
			chartWave.Titles.Add("曲线显示");
			chartWave.ChartAreas[0].AxisX.ScaleView.Zoom(0, 18000);
			chartWave.ChartAreas[0].AxisY.ScaleView.Zoom(-27, 27);
            chartWave.ChartAreas[0].CursorX.IsUserEnabled = true;
			chartWave.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;
			chartWave.ChartAreas[0].CursorY.IsUserEnabled = true;
			chartWave.ChartAreas[0].CursorY.IsUserSelectionEnabled = true;
			chartWave.ChartAreas[0].AxisX.ScaleView.Zoomable = true;
			chartWave.ChartAreas[0].AxisY.ScaleView.Zoomable = true;
			chartWave.ChartAreas[0].AxisY.Minimum = -27;
			chartWave.ChartAreas[0].AxisY.Maximum = 27;

			chartWave.ChartAreas[0].AxisX.ScrollBar.IsPositionedInside = true;
			chartWave.ChartAreas[0].AxisY.ScrollBar.IsPositionedInside = true;
			chartWave.ChartAreas[0].AxisX.ScrollBar.Size = 20;
			chartWave.ChartAreas[0].AxisY.ScrollBar.Size = 20;
			chartWave.ChartAreas[0].AxisX.ScrollBar.ButtonStyle = ScrollBarButtonStyles.All;
			chartWave.ChartAreas[0].AxisY.ScrollBar.ButtonStyle = ScrollBarButtonStyles.All;

			chartWave.ChartAreas[0].AxisX.ScaleView.SmallScrollSize = double.NaN;
			chartWave.ChartAreas[0].AxisX.ScaleView.SmallScrollMinSize = 2;
			chartWave.ChartAreas[0].AxisY.ScaleView.SmallScrollSize = double.NaN;
			chartWave.ChartAreas[0].AxisY.ScaleView.SmallScrollMinSize = 2;
		}

		/// <summary>
		/// If a series with this name is already on the chart, the new one is dropped, so the first
		/// drawing of a name stays.
		/// </summary>
		private void showWave(string name,List<DataPoint> points)
		{
			//显示波形
			Series s = new Series(name);
			{
				s.BorderWidth = 2;
				s.ChartType = SeriesChartType.Line;

			}

			//添加波形绘制
			foreach (DataPoint d in points)
			{
				s.Points.Add(d);

			}
			//抛弃重复点
			foreach (Series seri in chartWave.Series)
			{
				if (seri.Name == name)
					return;
			}
			chartWave.Series.Add(s);
		}

		/// <summary>
		/// The format arguments are reversed on purpose: {1} is the Y value and {0} is the X time.
		/// The same text is copied to labelTime so it stays visible after the tooltip hides.
		/// </summary>
		private void chartWave_GetToolTipText(object sender, ToolTipEventArgs e)
		{
			if (e.HitTestResult.ChartElementType == ChartElementType.DataPoint)
			{
				this.Cursor = Cursors.Cross;
				int i = e.HitTestResult.PointIndex;
				DataPoint dp = e.HitTestResult.Series.Points[i];
				e.Text = string.Format("数值:{1:F3} \n时间:{0:0.00}us", dp.XValue, dp.YValues[0]);
				labelTime.Text = e.Text;
			}
			else
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// A right click on the header row (index below 0) does nothing. Right-clicking an
		/// unselected row replaces the selection with that row. CurrentCell moves only when one row
		/// is selected, and a row-header column index of -1 maps to column 0.
		/// </summary>
		private void dataGrid_pattern_detail_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				if (e.RowIndex < 0)
				{
					return;
				}
				else
				{
					if (!DataGridPatternDetail.Rows[e.RowIndex].Selected)
					{
						DataGridPatternDetail.ClearSelection();
						DataGridPatternDetail.Rows[e.RowIndex].Selected = true;
					}
				}
				if (DataGridPatternDetail.SelectedRows.Count == 1)
				{
					DataGridPatternDetail.CurrentCell = DataGridPatternDetail.Rows[e.RowIndex].Cells[(e.ColumnIndex < 0) ? 0 : e.ColumnIndex];
				}
				// Within this form IsAdmin is assigned only in BtnSave_Click, so Copy and Clear
				// stay disabled until a save attempt has passed the permission check.
				MnuClear.Enabled = IsAdmin;
				MnuCopy.Enabled = IsAdmin;
				MnuPaste.Enabled = CopyRow != null;
				menuWave.Show(MousePosition.X, MousePosition.Y);
			}
		}

		private void MnuCopy_Click(object sender, EventArgs e)
		{
			CopyRow = pattFile.PatternTable.Rows[DataGridPatternDetail.CurrentRow.Index];
		}

		/// <summary>
		/// Overwrites every column by position from CopyRow, then restores PG_PIN and Name so the
		/// target row keeps its own identity.
		/// </summary>
		private void MnuPaste_Click(object sender, EventArgs e)
		{
			DataRow row=pattFile.PatternTable.Rows[DataGridPatternDetail.CurrentRow.Index];
			string PG_PIN = row["PG_PIN"].ToString();
			string name = row["Name"].ToString();
			int position = 0;
			foreach (object value in CopyRow.ItemArray)
			{
				row[position++]=value;
			}
			row["PG_PIN"]=PG_PIN;
			row["Name"]=name;
			
		}

		/// <summary>
		/// NewRow gives each column its default value without adding the row to the table. Its
		/// values are copied over the current row except Name and PG_PIN. CopyRow is then dropped,
		/// which disables Paste.
		/// </summary>
		private void MnuClear_Click(object sender, EventArgs e)
		{
			DataRow defRow= pattFile.PatternTable.NewRow();
			DataRow dataRow=pattFile.PatternTable.Rows[DataGridPatternDetail.CurrentRow.Index];
			string name=dataRow["Name"].ToString();
			string PG_PIN=dataRow["PG_PIN"].ToString();
			int position=0;
			foreach (object value in defRow.ItemArray)
			{
				dataRow[position++] = value;
			}
			dataRow["Name"] = name;
			dataRow["PG_PIN"] = PG_PIN;
			CopyRow = null;			
		}

		/// <summary>
		/// In H mode the box holds a count of H units, so the stored time is count × H time: 2 ×
		/// 8.6 is stored as "17.200". Otherwise the box value is stored as is. The click handler is
		/// then replayed so the panels and chart reflect the change.
		/// </summary>
		private void BtnUpdateStep_Click(object sender, EventArgs e)
		{
			//计算
			try
			{
				int index = DataGridPatternDetail.CurrentRow.Index;
				int StepInt = Convert.ToInt32(UpDownStep.Text);
				string strVoltage = "V" + StepInt.ToString();
				string strTime = "T" + StepInt.ToString();

				float TimeScale = 0;
				float timeHCount = 0;
				float t_timeHDefine = 0;
				float voltage = Convert.ToSingle(textBoxStepVoltage.Text);
				if (!checkBoxEnH.Checked)
				{
					TimeScale = Convert.ToSingle(textBoxStepTimeScale.Text);
				}
				else
				{
					timeHCount = Convert.ToSingle(textBoxStepTimeScale.Text);
					t_timeHDefine = Convert.ToSingle(textBoxHTime.Text);
				}

				TimeScale = checkBoxEnH.Checked ? t_timeHDefine * timeHCount : TimeScale;
				DataTable dt = (DataGridPatternDetail.DataSource as DataTable);

				DataRow row = dt.Rows[index];
				row[strVoltage] = voltage;
				row[strTime] = TimeScale.ToString("F3");
                DataGridViewCellEventArgs args = new DataGridViewCellEventArgs(0, index);
                dataGrid_pattern_detail_CellClick(sender, args);
            }
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
			}
		}
		private void UpdateCycle()
        {
			try
			{

				// The column-count check stops writes to a table that lacks the loop columns.
				if (DataGridPatternDetail.Columns.Count > PatternFile.OldDtFieldCnt)
                {
                    if (DataGridPatternDetail.CurrentRow == null)
                        return;
					decimal CycleStart = numericCycleStart.Value;
					decimal CycleEnd = numericCycleEnd.Value;
					decimal CycleCount = numericCycleCount.Value;

					int index = DataGridPatternDetail.CurrentRow.Index;

					DataTable dt = (DataGridPatternDetail.DataSource as DataTable);

					DataRow row = dt.Rows[index];
					// NumericUpDown values are decimals and are stored in the row as such.
					row["LoopStartNode"] = CycleStart;
					row["LoopEndNode"] = CycleEnd;
					row["LoopCount"] = CycleCount;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
			}
		}
		private void BtnUpdateCycle_Click(object sender, EventArgs e)
		{
			UpdateCycle();
            // CurrentRow is read again after UpdateCycle to replay the click handler, which
            // redraws the chart for that row.
            int index = DataGridPatternDetail.CurrentRow.Index;
            DataGridViewCellEventArgs args = new DataGridViewCellEventArgs(0, index);
            dataGrid_pattern_detail_CellClick(sender, args);
        }

		/// <summary>
		/// Checked already holds the new state here, so UpdateStepInfo redisplays the time box in
		/// the new unit before the H-time box is shown or hidden.
		/// </summary>
		private void checkBoxEnH_CheckedChanged(object sender, EventArgs e)
		{
			//根据是否使用高精度更新界面
			int index = DataGridPatternDetail.CurrentRow.Index;
			int StepInt = Convert.ToInt32(UpDownStep.Text);
			UpdateStepInfo(index, StepInt);
			textBoxHTime.Visible = checkBoxEnH.Checked;
			labelHTime.Visible = checkBoxEnH.Checked;
		}

		private void UpDownStep_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (DataGridPatternDetail.CurrentRow != null)
				{
					int index = DataGridPatternDetail.CurrentRow.Index;
					UpdateInfoBar(index);
					// Value is used rather than Text because Text may not yet reflect the new
					// value while ValueChanged is being raised.
					int StepInt = Convert.ToInt32(UpDownStep.Value);
					UpdateStepInfo(index, StepInt);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
			}
		}

		/// <summary>
		/// 验证文件是否合格
		/// </summary>
		/// <returns></returns>
		private bool ValidateAll()
		{
			// Rows whose column 1 is empty are skipped. Every other row is converted and checked
			// the same way as ShowOneLine; each failing row shows its own message, and checking
			// continues through the whole table.
			int nElement = 0;
			int timeScale = 0;
			int width = 0;
			bool isAllValid = true;
			List<DataPoint> points = new List<DataPoint>();

			float period;
			// A period that doesn't parse fails the check, as a wrong step sum does.
			if (!float.TryParse(textBoxCycle.Text, out period))
			{
				MessageBox.Show(textBoxCycle.Text + "不是有效的周期");
				return false;
			}

			foreach (DataRow row in pattFile.PatternTable.Rows)
			{
				if (row[1].ToString() == string.Empty)
				{
					continue;
				}
				string strMessage = host.DataRowToString(row);
				List<WaveScript> waveList = host.GetWaveScriptList(ref nElement, ref timeScale, ref width, strMessage);
				host.GetPointFromWaveList(waveList, timeScale, ref points, period, width);
				if (!host.ValidateWaveScripte(waveList, timeScale, period, width))
				{
					MessageBox.Show(row[1].ToString() + "时间长度之和不为" + period.ToString("F4") +"或者0[直流]");
					isAllValid = false;
				}
			}
			// The success message uses PatternName, which BtnSave_Click updates from the name box
			// only just before validation.
			if (isAllValid)
				MessageBox.Show(PatternName + "合格");
			return isAllValid;
        }

        private void BtnValid_Click(object sender, EventArgs e)
        {
			ValidateAll();
        }

        /// <summary>
        /// Even row indices (0, 2, 4…) get SteelBlue. The last grid row is skipped, so with 5 rows,
        /// row 4 keeps the default colour.
        /// </summary>
        private void DataGridPatternDetail_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			DataGridView data = (sender as DataGridView);
			if (data.RowCount <= 0)
			{
				return;
			}

			if (e.RowIndex == data.Rows.Count - 1)
			{
				return;
			}

			DataGridViewRow row = data.Rows[e.RowIndex];
			try
			{
				if (e.RowIndex % 2 == 0)
				{
					row.DefaultCellStyle.BackColor = Color.SteelBlue;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}

		}
	}


}
