/*
 * Keeps one day's Gamma adjustment records in memory and mirrors the whole table to a dated Excel
 * workbook under the 产能LOG folder. The constructor builds the ten columns and works out today's
 * file path and sheet name. Load pulls that sheet back in, and creates it when reading fails. Each
 * AddRow derives the day from the record's end time and empties the table when that day differs
 * from strPreDate. It then appends the row and rewrites the file while holding FileLock, all
 * inside Rows.SyncRoot, so rows added from several threads get distinct serial numbers.
 */
using CommonLib.IO;
using CommonLib.LOG;
using System;
using System.Data;
using System.IO;

namespace PG_SERVER2.PGHOST
{
    public class DataTableGammaLog : DataTable
    {
        /// <summary>
        /// Set from outside this class; AddRow locks on it around each Excel write, so writers
        /// sharing the same object take turns on the file.
        /// </summary>
        public object FileLock { get; set; }
        /// <summary>
        /// Load sets this whether or not the sheet was read, so true only means Load has run.
        /// </summary>
        public bool bLoaded { get; private set; } = false;
        public string GammaLogFileName = "_GAMMA生产统计.xls";
        public string strFilePath { get; set; } = string.Empty;

        public string strSheetName { get; set; } = string.Empty;
        public string strPreDate { get; set; } = string.Empty;

        public DataTableGammaLog()
        {
            InitGammaLog();
        }

        private void InitGammaLog()
        {
            try
            {
                this.Clear();
                // Names and types are paired by index, so both arrays must keep the same length
                // and order; AddRow writes cells by these names.
                string[] ColsStr = { "序号", "产品ID", "平台编号", "开始测试时间", "结束测试时间", "调节结果", "调节失败画面", "等级", "调节消耗时间", "调节次数" };
                Type[] ColType = { typeof(int), typeof(string), typeof(string), typeof(DateTime), typeof(DateTime), typeof(bool), typeof(string), typeof(string), typeof(float), typeof(string) };
                DBCSVFile.AddCol(this, ColsStr, ColType);

                //输入产生LOG的时间，以00点为分界，获取生成分析结果文件的文件路径和文件名及该文件中工作表名
                string time = "00:00:00";
                // Path1 and Path2 become two nested folder levels, and FileName becomes the date
                // prefix for both the workbook name and the sheet name.
                DBCSVFile.GetLogDate(DateTime.Now, time, out var Path1, out var Path2, out var FileName);
                string SaveFilePath = $".\\产能LOG\\{Path1}\\{Path2}";
                if (!Directory.Exists(SaveFilePath))  // 目录不存在，则创建目录
                {
                    Directory.CreateDirectory(SaveFilePath);
                }
                SaveFilePath = $"{SaveFilePath}\\{FileName}{GammaLogFileName}";

                // Records the day prefix so that a later AddRow on the same day keeps the loaded
                // rows instead of clearing them.
                if(strPreDate != FileName)
                {
                    this.Clear();
                    strPreDate = FileName;
                }

                strFilePath = SaveFilePath;
                strSheetName = $"{FileName}_Gamma调节详细结果";
            }
            catch (Exception e)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// 从文件加载Gamma日志数据
        /// </summary>
        public void Load()
        {
            // When the sheet can't be read, the table as it stands is written out, so the file and
            // sheet exist for later exports.
            if (!ExcelFileHelper.ExcelToDataTable(this, this.strFilePath, this.strSheetName))
            {
                LogStorage.Logs.Add(LogLevel.WARN, $"{strFilePath}的{strSheetName}Sheet页面加载失败!");
                ExcelFileHelper.ExportToExcel(this, this.strSheetName, this.strFilePath);
            }
            bLoaded = true;
        }

        /// <summary>
        /// 获取Gamma调节详细结果的LOG存储目录及文件全路径名。目录：产能LOG下按日期生成的目录;文件名：日期_GAMMA生产统计.xls
        /// </summary>
        /// <param name="dtEnd">LOG时间</param>
        /// <param name="strSaveStatisticsInfoPath">输出存储目录</param>
        /// <param name="FileName">输出文件全路径名</param>
        /// <returns>日期文件名前缀</returns>
        private string GetPathAndFileName(DateTime dtEnd,ref string strSaveStatisticsInfoPath, ref string FileName)
        {
            // Same path rules as the constructor, but driven by the given time, so the file
            // follows the record's day rather than the current clock; the folder is created on the
            // way.
            strSaveStatisticsInfoPath = ".\\产能LOG\\";
            string time = " 00:00:00";
            // 输入产生LOG的时间，以00点为分界，获取生成分析结果文件的文件路径和文件名
            DBCSVFile.GetLogDate(dtEnd, time, out var Path1, out var Path2, out var FileN);
            strSaveStatisticsInfoPath = strSaveStatisticsInfoPath + Path1 + "\\" + Path2;
            if (!Directory.Exists(strSaveStatisticsInfoPath))
            {
                Directory.CreateDirectory(strSaveStatisticsInfoPath);
            }
            FileName = strSaveStatisticsInfoPath + "\\" + FileN + GammaLogFileName;
            return FileN;
        }

        public void AddRow(
            string strCellID,
            string StageNO,
            DateTime dtStart,
            DateTime dtEnd,
            bool bResult,
            string FailPatternName,
            string strTestResult,
            int ADJCnt)
        {
            try
            {
                string FileFullName = string.Empty;
                string strSaveStatisticsInfoPath = string.Empty;
                string SheetName = string.Empty;
                var FileN = GetPathAndFileName(dtEnd, ref strSaveStatisticsInfoPath, ref FileFullName);
                SheetName = $"{FileN}_Gamma调节详细结果";

                lock (this.Rows.SyncRoot)
                {
                    // A new day prefix empties the table first, so serials restart at 1 in each
                    // day's file.
                    if (strPreDate != FileN)
                    {
                        this.Rows.Clear();
                        strPreDate = FileN;
                    }


                    // Serial is position-based: with 4 rows held, the new row gets 5.
                    int serial = this.Rows.Count + 1;
                    DataRow dr = this.NewRow();
                    dr["序号"] = serial;
                    dr["产品ID"] = strCellID;
                    dr["平台编号"] = StageNO;
                    dr["开始测试时间"] = dtStart;
                    dr["结束测试时间"] = dtEnd;
                    dr["调节结果"] = bResult;
                    dr["调节失败画面"] = FailPatternName;
                    dr["等级"] = strTestResult;
                    // Duration in seconds rounded to two places; for example, a start of 08:00:00
                    // and an end of 08:01:05.456 give 65.46.
                    dr["调节消耗时间"] = Math.Round((dtEnd - dtStart).TotalSeconds, 2);
                    dr["调节次数"] = ADJCnt;
                    this.Rows.Add(dr);
                    // The full table, not just the new row, is rewritten each time; because this
                    // lock sits inside Rows.SyncRoot, the exported content includes the row just
                    // added and no later one.
                    lock (FileLock)
                    {
                        ExcelFileHelper.ExportToExcel(this, SheetName, FileFullName);
                    }
                }
            }
            catch (Exception e)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, e.Message + "\n" + e.StackTrace);
            }
        }
    }
}
