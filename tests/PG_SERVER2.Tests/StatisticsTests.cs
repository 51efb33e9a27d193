/*
 * Checks the daily production counts. DataTableGammaSumLog.SaveStatisticsInfo counts OK and failed
 * panels per stage into a workbook under a year and month folder, and FormStatistics shows the
 * counts of the day picked. Load reads a day's workbook back into a new table. The tests build
 * these objects themselves and do not use the fixture's program.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PG_SERVER2.PGHOST;
using Xunit;

namespace PG_SERVER2.Tests
{
    public class StatisticsTests
    {
        static DataTable Shown(FormStatistics form, DateTime day)
        {
            // The picker and the grid are private fields reached by reflection. Setting the
            // picker's date is what makes the form show that day's table, which the grid's
            // DataSource then returns.
            BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic;
            ((DateTimePicker)typeof(FormStatistics).GetField("dtPickQuery", f).GetValue(form)).Value = day;
            return (DataTable)((DataGridView)typeof(FormStatistics).GetField("dViewSum", f).GetValue(form)).DataSource;
        }

        [Fact]
        public void PastDayShowsTheCountsSavedForItAndADayWithoutWorkbookIsEmpty()
        {
            // The workbook paths are relative, so the output folder must be current.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            DateTime day = new DateTime(2021, 3, 4, 10, 0, 0);
            // That year's folder is deleted first, so only this test's counts exist, and it is
            // deleted again in finally.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "产能LOG", "2021");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            DataTableGammaSumLog sum = new DataTableGammaSumLog();
            // Three panels: 1-1 OK, and 1-2 OK and failed. ALL then has 3 in total and 2 OK, and
            // 1-2 has 1 failed.
            sum.SaveStatisticsInfo(enumCHKType.enumChkOK, "1-1", day);
            sum.SaveStatisticsInfo(enumCHKType.enumChkOK, "1-2", day);
            sum.SaveStatisticsInfo(enumCHKType.enumChkFail, "1-2", day);
            try
            {
                UiThread.Invoke(() =>
                {
                using (FormStatistics form = new FormStatistics())
                {
                    form.Show();
                    DataTable shown = Shown(form, day);
                    DataRow all = shown.Select("平台编号='ALL'")[0];
                    DataRow right = shown.Select("平台编号='1-2'")[0];
                    Assert.Equal(3, Convert.ToInt32(all["生产总数"]));
                    Assert.Equal(2, Convert.ToInt32(all["调节成功数量"]));
                    Assert.Equal(1, Convert.ToInt32(right["调节失败数量"]));
                    // Every row of the saved table is shown, ALL included.
                    Assert.Equal(sum.Rows.Count, shown.Rows.Count);

                    // The next day has no workbook, so the table shown is empty.
                    Assert.Equal(0, Shown(form, day.AddDays(1)).Rows.Count);
                    form.Close();
                }
                });
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ARestartTheSameDayKeepsTheCountsOfItsWorkbook()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            DateTime now = DateTime.Now;
            // The suffix set as GammaLogFileName keeps this workbook apart from the real day's
            // file.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "产能LOG", now.ToString("yyyy"), now.ToString("yyyy-MM"), now.ToString("yyyy-MM-dd") + "_重启.xls");
            try
            {
                new DataTableGammaSumLog { GammaLogFileName = "_重启.xls" }.SaveStatisticsInfo(enumCHKType.enumChkOK, "1-1", now);
                // started again: the day's workbook is loaded, then one more panel is counted
                DataTableGammaSumLog sum = new DataTableGammaSumLog { GammaLogFileName = "_重启.xls" };
                // Load reads the one OK panel back before a failed one is counted. The stage
                // totals 2 with 1 OK only if the loaded count was kept.
                sum.Load();
                sum.SaveStatisticsInfo(enumCHKType.enumChkFail, "1-1", now);
                DataRow stage = sum.Select("平台编号='1-1'")[0];
                Assert.Equal(2, Convert.ToInt32(stage["生产总数"]));
                Assert.Equal(1, Convert.ToInt32(stage["调节成功数量"]));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
