using System;
using System.Data;
using System.Globalization;
using System.IO;
using CommonLib.LOG;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CommonLib.IO
{
    /// <summary>
    /// DataTable 与 Excel(.xls) 工作表: row 0 of a sheet holds the column names, the rows follow.
    /// </summary>
    public static class ExcelFileHelper
    {
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Writes the table into the sheet of the workbook (an empty sheet name takes the
        /// TableName). An existing sheet of that name is replaced in its place; the other sheets
        /// of the file are kept. File and folder are created when missing.
        /// </summary>
        public static void ExportToExcel(DataTable dt, string sheetName, string file)
        {
            if (string.IsNullOrEmpty(sheetName)) sheetName = dt.TableName;
            DBCSVFile.CreateFolderOf(file);

            HSSFWorkbook book;
            if (File.Exists(file))
            {
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    book = new HSSFWorkbook(fs);
                }
            }
            else
            {
                book = new HSSFWorkbook();
            }

            int index = book.GetSheetIndex(sheetName);
            if (index >= 0) book.RemoveSheetAt(index);
            ISheet sheet = book.CreateSheet(sheetName);
            if (index >= 0) book.SetSheetOrder(sheetName, index);

            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < dt.Columns.Count; c++)
            {
                header.CreateCell(c).SetCellValue(dt.Columns[c].ColumnName);
            }
            int r = 1;
            foreach (DataRow dr in dt.Rows)
            {
                if (dr.RowState == DataRowState.Deleted) continue;
                IRow row = sheet.CreateRow(r++);
                for (int c = 0; c < dt.Columns.Count; c++)
                {
                    SetCell(row.CreateCell(c), dr[c]);
                }
            }

            using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                book.Write(fs);
            }
            book.Close();
        }

        /// <summary>
        /// Reads one sheet into the table, replacing its rows. Sheet columns are matched to the
        /// table's columns by name and converted to their types; a table without columns gets one
        /// string column per sheet column. False when the file or the sheet is missing or unreadable.
        /// </summary>
        public static bool ExcelToDataTable(DataTable dt, string file, string sheetName)
        {
            if (string.IsNullOrEmpty(sheetName)) sheetName = dt.TableName;
            if (!File.Exists(file)) return false;
            try
            {
                HSSFWorkbook book;
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    book = new HSSFWorkbook(fs);
                }
                ISheet sheet = book.GetSheet(sheetName);
                if (sheet == null) return false;

                dt.Rows.Clear();
                ReadSheet(sheet, dt, true);
                return true;
            }
            catch (Exception e)
            {
                dt.Rows.Clear();
                LogStorage.Logs.Add(LogLevel.ERROR, file + " " + sheetName + ": " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads every sheet of the workbook into a table named after the sheet, string columns.
        /// With firstRowIsHeader row 0 names the columns, else they are Column1, Column2, ...
        /// A missing file gives an empty set.
        /// </summary>
        public static DataSet ExcelToDataSet(string file, bool firstRowIsHeader)
        {
            DataSet ds = new DataSet();
            if (!File.Exists(file)) return ds;
            HSSFWorkbook book;
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                book = new HSSFWorkbook(fs);
            }
            for (int i = 0; i < book.NumberOfSheets; i++)
            {
                ISheet sheet = book.GetSheetAt(i);
                DataTable dt = new DataTable(sheet.SheetName);
                ReadSheet(sheet, dt, firstRowIsHeader);
                ds.Tables.Add(dt);
            }
            return ds;
        }

        private static void ReadSheet(ISheet sheet, DataTable dt, bool firstRowIsHeader)
        {
            int width = 0;
            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row != null && row.LastCellNum > width) width = row.LastCellNum;
            }

            // target column of each sheet column (null: not read)
            DataColumn[] target = new DataColumn[width];
            IRow head = firstRowIsHeader ? sheet.GetRow(sheet.FirstRowNum) : null;
            bool addColumns = dt.Columns.Count == 0;
            for (int c = 0; c < width; c++)
            {
                string name = head == null ? "Column" + (c + 1) : CellText(head.GetCell(c));
                if (addColumns && !dt.Columns.Contains(name)) dt.Columns.Add(name, typeof(string));
                if (dt.Columns.Contains(name)) target[c] = dt.Columns[name];
            }

            int first = sheet.FirstRowNum + (head == null ? 0 : 1);
            for (int r = first; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null) continue;
                DataRow dr = dt.NewRow();
                for (int c = 0; c < width; c++)
                {
                    if (target[c] == null) continue;
                    dr[target[c]] = CellValue(row.GetCell(c), target[c].DataType);
                }
                dt.Rows.Add(dr);
            }
        }

        private static void SetCell(ICell cell, object value)
        {
            if (value == null || value == DBNull.Value) return;
            switch (value)
            {
                case bool b: cell.SetCellValue(b); break;
                case DateTime d: cell.SetCellValue(d.ToString(DateFormat)); break;
                case float f: cell.SetCellValue(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); break;
                case double _:
                case decimal _:
                case int _:
                case long _:
                case short _:
                case uint _:
                case ushort _:
                case byte _:
                    cell.SetCellValue(Convert.ToDouble(value)); break;
                default: cell.SetCellValue(value.ToString()); break;
            }
        }

        private static string CellText(ICell cell)
        {
            if (cell == null) return string.Empty;
            switch (cell.CellType)
            {
                case CellType.Numeric: return cell.NumericCellValue.ToString(CultureInfo.InvariantCulture);
                case CellType.Boolean: return cell.BooleanCellValue.ToString();
                case CellType.String: return cell.StringCellValue;
                default: return string.Empty;
            }
        }

        private static object CellValue(ICell cell, Type type)
        {
            if (type == typeof(string)) return CellText(cell);
            if (cell == null || cell.CellType == CellType.Blank) return DBNull.Value;
            if (cell.CellType == CellType.Numeric)
            {
                if (type == typeof(DateTime)) return DateTime.FromOADate(cell.NumericCellValue);
                return Convert.ChangeType(cell.NumericCellValue, type, CultureInfo.InvariantCulture);
            }
            if (cell.CellType == CellType.Boolean)
            {
                return Convert.ChangeType(cell.BooleanCellValue, type, CultureInfo.InvariantCulture);
            }
            string s = CellText(cell);
            if (s == string.Empty) return DBNull.Value;
            if (type == typeof(DateTime)) return DateTime.Parse(s, CultureInfo.InvariantCulture);
            return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }
    }
}
