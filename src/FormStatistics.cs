/*
 * Shows the GAMMA production summary for a chosen day: today from the live shared table
 * PGHost.dtGammaSumLog, earlier days from the Excel file saved under 产能LOG for that date. On load
 * the grid binds to the live table and a copy of it named Sum goes into dsStatistics. When a past
 * day has no file, that copy is emptied and shown, so the grid keeps its columns with no rows.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLib.IO;
using CommonLib.LOG;
using CommonLib.Windows;
using PG_SERVER2.PGHOST;


namespace PG_SERVER2
{
    public partial class FormStatistics : Form
    {
        /// <summary>
        /// 两个统计数据 一个用来显示，一个用来存储
        /// </summary>
        DataSet dsStatistics = new DataSet();
        /// <summary>
        /// Holds the tables read from a past day's Excel file.
        /// </summary>
        DataSet dsGammaOldLog = new DataSet();
        public FormStatistics()
        {
            InitializeComponent();
        }

        private void FormStatistics_Load(object sender, EventArgs e)
        {
            try
            {

                lock (PGHost.dtGammaLog.Rows.SyncRoot)

                {
                }

                // The binding and the copy are made while holding the live table's Rows.SyncRoot
                // lock.
                lock (PGHost.dtGammaSumLog.Rows.SyncRoot)
                {
                    dViewSum.DataSource = PGHost.dtGammaSumLog;
                    DataTable copy = PGHost.dtGammaSumLog.Copy();
                    copy.TableName = "Sum";
                    dsStatistics.Tables.Add(copy);
                    CustomWindows.EnableColumnSort(dViewSum, false);

                }
            }
            catch (Exception er)
            {
                LogStorage.Logs.Add(LogLevel.Error, er.Message + er.StackTrace);
            }

        }
        private void dtPickQuery_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Today is detected by comparing long date strings, so any time on the current
                // date counts as today.
                string nowday = DateTime.Now.ToLongDateString();
                string queryday = dtPickQuery.Value.ToLongDateString();

                CommonLib.IO.DBCSVFile.GetLogDate(dtPickQuery.Value, "00:00:00",
                    out string year, out string month, out string dayName);


                // Path relative to the working folder: .\产能LOG\year\month\dayName_GAMMA生产统计.xls,
                // with the parts from DBCSVFile.GetLogDate.
                string filename = ".\\产能LOG\\";
                filename = filename + year + "\\" + month;
                filename = filename + "\\" + dayName + "_GAMMA生产统计.xls";
                if (nowday == queryday)  //Log里面的信息

                {
                    lock (PGHost.dtGammaLog.Rows.SyncRoot)
                    {
                    }
                    lock (PGHost.dtGammaSumLog.Rows.SyncRoot)
                    {
                        dViewSum.DataSource = PGHost.dtGammaSumLog;
                    }


                }
                else
                {
                    #region Old Gamma Logs

                    if (File.Exists(filename))
                    {
                        dsGammaOldLog = ExcelFileHelper.ExcelToDataSet(filename, true);
                        // Tables whose name contains 详细 are skipped; the grid ends up on the last
                        // other table.
                        foreach (DataTable dt in dsGammaOldLog.Tables)
                        {
                            if (dt.TableName.Contains("详细"))
                            {
                            }
                            else
                            {
                                dViewSum.DataSource = dt;
                            }
                        }
                    }
                    else
                    {
                        
                        foreach (DataTable dt in dsStatistics.Tables)
                        {
                            // Clears only the copy in dsStatistics, not the live table.
                            dt.Rows.Clear();  //清除所有
                            if (dt.TableName.Contains("详细"))
                            {
                            }
                            else
                            {
                                dViewSum.DataSource = dt;
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception er)
            {
                LogStorage.Logs.Add(LogLevel.Error, er.Message + er.StackTrace);
            }

        }
    }
}
