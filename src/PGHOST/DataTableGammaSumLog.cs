/*
 * Keeps running per-stage Gamma production counts for the current day and saves them to a sheet in
 * the dated workbook under the 产能LOG folder. Load fills the table once, from the file if it exists
 * and otherwise with a zeroed row per stage, and then stamps today's prefix into strPreDate.
 * SaveStatisticsInfo is the entry point for each result. Under the static FileLock it resolves the
 * file for the given time and resets the counts if the day changed. It then bumps both the "ALL"
 * row and the named stage row through AddValue, and exports the table. FileLock and
 * strSaveStatisticsInfoFullName are static, so every instance shares them.
 */
using CommonLib.IO;
using CommonLib.LOG;
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace PG_SERVER2.PGHOST
{
    public class DataTableGammaSumLog : DataTable
    {
        /// <summary>
        /// Static, so saves from all instances in the process take turns on the workbook.
        /// </summary>
        public static object FileLock { get; set; } = new object();

        /// <summary>
        /// Derived from the row count, so a table holding only default rows also counts as loaded.
        /// </summary>
        public bool bLoaded => Rows.Count > 0;

        public string GammaLogFileName { get; set; } = "_GAMMA生产统计.xls";

        public static string strSaveStatisticsInfoRootPath { get; private set; } = ".\\产能LOG\\";
        public static string strSaveStatisticsInfoFullName = string.Empty;
        public string strSheetName = string.Empty;

        /// <summary>
        /// Date-derived file prefix of the day loaded or last saved; a change starts a new day's
        /// counts.
        /// </summary>
        string strPreDate = string.Empty;

        public DataTableGammaSumLog()
        {
            InitColumns();
        }

        private void InitColumns()
        {

            string[] Cols = { "平台编号", "生产总数", "调节成功数量", "调节失败数量", "未调节数量", "调节成功率" };
            Type[] colType = { typeof(string), typeof(int), typeof(int), typeof(int), typeof(int), typeof(string) };
            for (int i = 0; i < Cols.Count(); i++)
            {
                DataColumn dc = new DataColumn(Cols[i], colType[i]);
                // "0" is converted to each column's type. This gives 0 for the int counters, and
                // the text "0" for the success-rate column until a first OK or Fail result is
                // counted.
                dc.DefaultValue = "0";
                this.Columns.Add(dc);
            }
        }

        public void Load()
        {
            try
            {
                // Runs only when the table is empty; once rows exist, calling Load again leaves
                // them as they are.
                if (this.Rows.Count == 0)
                {
                    GetFileFullNameAndSheetName(DateTime.Now, ref strSaveStatisticsInfoFullName, ref strSheetName);
                    if (!File.Exists(strSaveStatisticsInfoFullName))
                    {
                        InitDefaultRows();
                    }
                    else
                    {
                        // A read that leaves no rows is treated as a failure just below, and the
                        // stage list is rebuilt from defaults.
                        ExcelFileHelper.ExcelToDataTable(this, strSaveStatisticsInfoFullName, strSheetName);
                        if (this.Rows.Count == 0)
                        {
                            LogStorage.Logs.Add(LogLevel.WARN, $"{strSaveStatisticsInfoFullName}文件被锁定或者损坏,加载失败");
                            InitDefaultRows();
                        }
                    }
                    // The rows now hold this day's counts, so its first save adds to them.
                    DBCSVFile.GetLogDate(DateTime.Now, string.Empty, out _, out _, out strPreDate);
                }
            }
            catch (Exception e)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, e.Message + "\n" + e.StackTrace);
            }
        }

        public void AddValue(enumCHKType chkType, string strStageName)
        {
            try
            {
                // 1. 先查询筛选
                lock (Rows.SyncRoot)
                {
                    // The stage name goes straight into a DataTable filter expression; a name with
                    // no matching row changes nothing.
                    string filterExpression = string.Format("平台编号='{0}'", strStageName);
                    DataRow[] rows = Select(filterExpression);
                    // Only the first matching row is updated.
                    if (rows.Count() > 0)
                    {
                        // 1. 增加总数量
                        int rowsCnt = Convert.ToInt32(rows[0]["生产总数"]);
                        rowsCnt++;
                        rows[0]["生产总数"] = rowsCnt;

                        // 2. 增加子项数量
                        int chkCnt = 0;
                        switch (chkType)
                        {
                            case enumCHKType.enumChkOK:
                                chkCnt = Convert.ToInt32(rows[0]["调节成功数量"]);
                                chkCnt++;
                                rows[0]["调节成功数量"] = chkCnt;
                                break;
                            case enumCHKType.enumChkFail:
                                chkCnt = Convert.ToInt32(rows[0]["调节失败数量"]);
                                chkCnt++;
                                rows[0]["调节失败数量"] = chkCnt;
                                break;
                            case enumCHKType.enumChkNone:
                                chkCnt = Convert.ToInt32(rows[0]["未调节数量"]);
                                chkCnt++;
                                rows[0]["未调节数量"] = chkCnt;
                                break;
                        }
                        // 3.更新调节成功率
                        int cnt1 = Convert.ToInt32(rows[0]["调节成功数量"]);
                        int cnt2 = Convert.ToInt32(rows[0]["调节失败数量"]);
                        // A not-adjusted result leaves the rate as it was. For OK or Fail, the
                        // matching count has just been raised to at least one, so the divisor here
                        // is never zero.
                        if (chkType != enumCHKType.enumChkNone)
                        {
                            float per = ((float)cnt1 * 100) / (cnt1 + cnt2);
                            rows[0]["调节成功率"] = per.ToString("F2") + "%";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, e.Message + "\n" + e.StackTrace);
            }
        }

        private void InitDefaultRows()
        {
            // Thirteen rows: the "ALL" total plus twelve stage IDs. A SaveStatisticsInfo tag with
            // no row here only adds to "ALL".
            string[] Stages = { "ALL", "1-1", "1-2", "2-1", "2-2", "3-1", "3-2", "4-1", "4-2", "5-1", "5-2", "6-1", "6-2" };
            // Clearing first lets this double as the day reset, discarding any counts held.
            this.Rows.Clear();
            DataRow dr = null;
            for (int i = 0; i < Stages.Count(); i++)
            {
                dr = this.NewRow();
                dr["平台编号"] = Stages[i];
                for (int j = 0; j < Columns.Count; j++)
                {
                    if (Columns[j].DataType == typeof(float))
                    {
                        dr[j] = 0;
                    }
                }
                Rows.Add(dr);
            }
        }

        /// <summary>
        /// 获取Gamma产能统计文件路径及名称和工作表名。文件：产能LOG下按日期生成的目录中的 日期_GAMMA生产统计.xls;工作表:日期_GAMMA生产统计
        /// </summary>
        /// <param name="dateTime">要保存的产能数据时间</param>
        /// <param name="FileFullName">输出文件全路径名：文件路径加名称</param>
        /// <param name="_strSheetName">输出工作表名</param>
        private void GetFileFullNameAndSheetName(DateTime dateTime, ref string FileFullName, ref string _strSheetName)
        {
            var strSaveStatisticsInfoPath = strSaveStatisticsInfoRootPath; // ".\\产能LOG\\"
            string time = " 00:00:00";
            // 输入产生LOG的时间，以00点为分界，获取生成分析结果文件的文件路径和文件名及该文件中工作表名
            DBCSVFile.GetLogDate(dateTime, time, out var Path1, out var Path2, out var FileName);
            strSaveStatisticsInfoPath = strSaveStatisticsInfoPath + Path1 + "\\" + Path2;
            if (!Directory.Exists(strSaveStatisticsInfoPath))
            {
                Directory.CreateDirectory(strSaveStatisticsInfoPath);
            }
            // Same root, date rules and default file name as DataTableGammaLog, so both tables
            // write into the same workbook under different sheet names.
            strSaveStatisticsInfoPath += "\\" + FileName + GammaLogFileName;
            FileFullName = strSaveStatisticsInfoPath;
            _strSheetName = FileName + "_GAMMA生产统计";
            // TableName is kept equal to the sheet name; SaveStatisticsInfo exports with an empty
            // sheet argument.
            TableName = _strSheetName;
        }

        public bool SaveStatisticsInfo(enumCHKType chkType, string TagName,DateTime dtPowerOFF)
        {
            bool ret = false;
            try
            {
                lock (FileLock)
                {
                    // Paths follow dtPowerOFF rather than the current clock, so the save goes to
                    // that timestamp's day.
                    GetFileFullNameAndSheetName(dtPowerOFF, ref strSaveStatisticsInfoFullName, ref strSheetName);
                    string strRegDate = string.Empty;
                    string Path1 = string.Empty;
                    string Path2 = string.Empty;
                    string FileName = string.Empty;
                    DBCSVFile.GetLogDate(dtPowerOFF, strRegDate, out Path1, out Path2, out FileName);
                    // A day change resets every stage to zero before counting, so the new day's
                    // file starts from fresh counts.
                    if (strPreDate != FileName)
                    {
                        InitDefaultRows();
                        strPreDate = FileName;
                    }
                    // Each result is counted twice, once in the "ALL" total and once under its own
                    // stage.
                    AddValue(chkType, "ALL");
                    AddValue(chkType, TagName);
                    ExcelFileHelper.ExportToExcel(this, "", strSaveStatisticsInfoFullName);
                    // True only when everything above ran without throwing; any exception is
                    // logged and gives false.
                    ret = true;
                }
            }
            catch (Exception e)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, e.Message + "\n" + e.StackTrace);
            }
            return ret;
        }
    }
}
