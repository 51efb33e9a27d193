using System.Data;
using System.Linq;

namespace CommonLib.IO
{
    /// <summary>
    /// DataSet / DataTable 的常用操作
    /// </summary>
    public static class DataTableOperation
    {
        /// <summary>
        /// Removes all rows of every table; the tables keep their columns (and their bindings).
        /// </summary>
        public static void ClearDataset(DataSet ds)
        {
            ds.Clear();
            ds.AcceptChanges();
        }

        /// <summary>
        /// Marks the set as unmodified.
        /// </summary>
        public static void ClearDatasetModifyFlag(DataSet ds)
        {
            ds.AcceptChanges();
        }

        /// <summary>
        /// True when some table of the set has no row.
        /// </summary>
        public static bool DatasetHasEmptyTable(DataSet ds)
        {
            return ds.Tables.Cast<DataTable>().Any(t => t.Rows.Cast<DataRow>().All(r => r.RowState == DataRowState.Deleted));
        }

        /// <summary>
        /// True when rows were added, changed or deleted since the last accept.
        /// </summary>
        public static bool DatasetIsModify(DataSet ds)
        {
            return ds.HasChanges();
        }

        /// <summary>
        /// True when some row holds the value in the column.
        /// </summary>
        public static bool isDuplicatePattern(DataTable dt, string col, string value)
        {
            return dt.Rows.Cast<DataRow>().Any(r => r.RowState != DataRowState.Deleted && r[col].ToString() == value);
        }

        /// <summary>
        /// Numbers the rows 1, 2, 3, ... in their table order in the column (usually "No.").
        /// A table without the column is left as it is.
        /// </summary>
        public static void DataTableSortIndex(DataTable dt, string col)
        {
            if (!dt.Columns.Contains(col)) return;
            int no = 1;
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                // only changed numbers are written, so an unchanged table stays unmodified
                if (row[col].ToString() != no.ToString()) row[col] = no;
                no++;
            }
        }
    }
}
