using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace CommonLib.IO
{
    /// <summary>
    /// DataTable 与 CSV 文件, 以及按日期存放的日志路径
    /// </summary>
    public static class DBCSVFile
    {
        /// <summary>
        /// Adds one column per name, typed by the same index of types.
        /// </summary>
        public static void AddCol(DataTable dt, string[] names, Type[] types)
        {
            for (int i = 0; i < names.Length; i++)
            {
                dt.Columns.Add(new DataColumn(names[i], types[i]));
            }
        }

        /// <summary>
        /// The date folders and file prefix of a log written at dateTime: p1 "yyyy", p2 "yyyy-MM",
        /// fileName "yyyy-MM-dd". time is the hour the log day starts at ("08:00:00"); a moment
        /// before it belongs to the day before. An empty time starts the day at 00:00:00.
        /// </summary>
        public static void GetLogDate(DateTime dateTime, string time, out string p1, out string p2, out string fileName)
        {
            TimeSpan start;
            if (!TimeSpan.TryParse((time ?? "").Trim(), out start)) start = TimeSpan.Zero;
            DateTime day = dateTime.Date;
            if (dateTime.TimeOfDay < start) day = day.AddDays(-1);
            p1 = day.ToString("yyyy");
            p2 = day.ToString("yyyy-MM");
            fileName = day.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// A table with one string column per name.
        /// </summary>
        public static DataTable MakeEmptyDataTable(string[] names)
        {
            DataTable dt = new DataTable();
            foreach (string name in names)
            {
                dt.Columns.Add(new DataColumn(name, typeof(string)));
            }
            return dt;
        }

        /// <summary>
        /// Writes the table as CSV: a header line with the column names, then one line per row.
        /// The folder is created when missing.
        /// </summary>
        public static void SaveDataTableToCSVWithHeader(string file, DataTable dt)
        {
            CreateFolderOf(file);
            StringBuilder sb = new StringBuilder();
            AppendTable(sb, dt);
            File.WriteAllText(file, sb.ToString(), Encoding.Default);
        }

        /// <summary>
        /// Writes every table of the set into one CSV file: the table name on a line of its own,
        /// the header, the rows, and an empty line between tables. The folder is created when missing.
        /// </summary>
        public static void SaveDataSetToCSVWithHeader(string file, DataSet ds)
        {
            CreateFolderOf(file);
            StringBuilder sb = new StringBuilder();
            foreach (DataTable dt in ds.Tables)
            {
                sb.AppendLine(CsvField(dt.TableName));
                AppendTable(sb, dt);
                sb.AppendLine();
            }
            File.WriteAllText(file, sb.ToString(), Encoding.Default);
        }

        private static void AppendTable(StringBuilder sb, DataTable dt)
        {
            sb.AppendLine(string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => CsvField(c.ColumnName))));
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                sb.AppendLine(string.Join(",", row.ItemArray.Select(v => CsvField(v == null ? "" : v.ToString()))));
            }
        }

        /// <summary>
        /// A field with a comma, quote or line break is quoted, its quotes doubled.
        /// </summary>
        private static string CsvField(string s)
        {
            if (s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                return "\"" + s.Replace("\"", "\"\"") + "\"";
            return s;
        }

        internal static void CreateFolderOf(string file)
        {
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
        }
    }
}
