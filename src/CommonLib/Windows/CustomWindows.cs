using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLib.IO;

namespace CommonLib.Windows
{
    /// <summary>
    /// 界面辅助: an input box, enabling a control tree, and DataGridView helpers (extension
    /// methods; they work on grids bound to a DataTable or DataView).
    /// </summary>
    public static class CustomWindows
    {
        /// <summary>
        /// Asks for one line of text; the text on OK, null on Cancel.
        /// </summary>
        public static string InputBox(string prompt, string title, string defaultText)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = prompt, Location = new Point(12, 12), Size = new Size(360, 20) };
                TextBox text = new TextBox { Text = defaultText, Location = new Point(12, 36), Size = new Size(360, 22) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(216, 68), Size = new Size(75, 25) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 68), Size = new Size(75, 25) };

                form.Text = title;
                form.ClientSize = new Size(384, 105);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.Controls.AddRange(new Control[] { label, text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                return form.ShowDialog() == DialogResult.OK ? text.Text : null;
            }
        }

        /// <summary>
        /// Enables or disables the control and every control inside it.
        /// </summary>
        public static void EnableAllWindows(Control ctrl, bool bEnable)
        {
            ctrl.Enabled = bEnable;
            foreach (Control c in ctrl.Controls)
            {
                EnableAllWindows(c, bEnable);
            }
        }

        /// <summary>
        /// Columns fill the grid's width (true) or keep their own width (false).
        /// </summary>
        public static void AutoColumnSize(this DataGridView grid, bool bAuto)
        {
            grid.AutoSizeColumnsMode = bAuto ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
        }

        /// <summary>
        /// Lets (true) or stops (false) the user sort by clicking a column header, for every column.
        /// </summary>
        public static void EnableColumnSort(this DataGridView grid, bool bEnable)
        {
            foreach (DataGridViewColumn col in grid.Columns)
            {
                col.SortMode = bEnable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            }
        }

        /// <summary>
        /// Freezes (true) or frees (false) every column, so none scrolls sideways.
        /// </summary>
        public static void EnableColumnFrozen(this DataGridView grid, bool bEnable)
        {
            foreach (DataGridViewColumn col in grid.Columns)
            {
                col.Frozen = bEnable;
            }
        }

        /// <summary>
        /// Index of the named column; -1 when the grid has none.
        /// </summary>
        public static int GetColumnIndex(this DataGridView grid, string name)
        {
            return grid.Columns.Contains(name) ? grid.Columns[name].Index : -1;
        }

        /// <summary>
        /// Numbers the rows of the bound table 1, 2, 3, ... in the column.
        /// </summary>
        public static void DataTableSortIndex(this DataGridView grid, string col)
        {
            DataTable dt = BoundTable(grid);
            if (dt != null) DataTableOperation.DataTableSortIndex(dt, col);
        }

        /// <summary>
        /// Moves the current row one place up in the bound table.
        /// </summary>
        public static void DataRowUp(this DataGridView grid)
        {
            MoveCurrentRow(grid, -1);
        }

        /// <summary>
        /// Moves the current row one place down in the bound table.
        /// </summary>
        public static void DataRowDown(this DataGridView grid)
        {
            MoveCurrentRow(grid, 1);
        }

        /// <summary>
        /// Removes the selected rows (or the current row when none is selected) from the bound table.
        /// </summary>
        public static void DeleteSelectDataRow(this DataGridView grid)
        {
            DataTable dt = BoundTable(grid);
            if (dt == null) return;
            List<DataGridViewRow> rows = grid.SelectedRows.Cast<DataGridViewRow>().ToList();
            if (rows.Count == 0 && grid.CurrentRow != null) rows.Add(grid.CurrentRow);
            List<DataRow> dataRows = rows.Select(r => (r.DataBoundItem as DataRowView)?.Row).Where(r => r != null).ToList();
            foreach (DataRow row in dataRows)
            {
                dt.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Sets the named DataGridViewColumn property (e.g. "Resizable") of every column to the value.
        /// </summary>
        public static void SetColumnAttrib(this DataGridView grid, string attr, object value)
        {
            PropertyInfo prop = typeof(DataGridViewColumn).GetProperty(attr);
            if (prop == null) return;
            foreach (DataGridViewColumn col in grid.Columns)
            {
                prop.SetValue(col, value, null);
            }
        }

        private static DataTable BoundTable(DataGridView grid)
        {
            if (grid.DataSource is DataTable) return (DataTable)grid.DataSource;
            if (grid.DataSource is DataView) return ((DataView)grid.DataSource).Table;
            return null;
        }

        /// <summary>
        /// Swaps the current row's values with its neighbour's in the table and makes the
        /// neighbour current.
        /// </summary>
        private static void MoveCurrentRow(DataGridView grid, int step)
        {
            DataTable dt = BoundTable(grid);
            if (dt == null || grid.CurrentRow == null) return;
            DataRow row = (grid.CurrentRow.DataBoundItem as DataRowView)?.Row;
            if (row == null) return;
            int index = dt.Rows.IndexOf(row);
            int other = index + step;
            if (index < 0 || other < 0 || other >= dt.Rows.Count) return;

            DataRow target = dt.Rows[other];
            object[] values = row.ItemArray;
            row.ItemArray = target.ItemArray;
            target.ItemArray = values;

            int col = grid.CurrentCell != null ? grid.CurrentCell.ColumnIndex : 0;
            foreach (DataGridViewRow r in grid.Rows)
            {
                if ((r.DataBoundItem as DataRowView)?.Row == target)
                {
                    grid.CurrentCell = r.Cells[col];
                    break;
                }
            }
        }
    }
}
