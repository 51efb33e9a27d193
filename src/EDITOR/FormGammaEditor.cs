using System;
using System.Data;
using System.Windows.Forms;

namespace PG_SERVER2.EDITOR
{
    /// <summary>
    /// Edits the recipe's Gamma table in a larger grid. The edits are made on a copy; OK puts the
    /// copy back into dtGamma, Cancel leaves dtGamma as it was when the dialog opened.
    /// </summary>
    public class FormGammaEditor : Form
    {
        /// <summary>
        /// The table to edit (the one bound to the editor's Gamma grid). May be null.
        /// </summary>
        public DataTable dtGamma;

        private DataTable dtEdit;
        private DataGridView grid = new DataGridView();

        public FormGammaEditor()
        {
            Text = "Gamma";
            Width = 900;
            Height = 500;

            grid.Dock = DockStyle.Fill;
            // Rows are added, removed and ordered in the recipe editor, which keeps No. in step.
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.DataBindingComplete += (s, e) =>
            {
                if (grid.Columns.Contains("No.")) grid.Columns["No."].ReadOnly = true;
                if (grid.Columns.Contains("Name")) grid.Columns["Name"].ReadOnly = true;
                foreach (DataGridViewColumn col in grid.Columns)
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
            };
            // A value that does not fit the column type keeps the cell in edit instead of throwing.
            grid.DataError += (s, e) => { e.Cancel = true; };

            Button btnOK = new Button { Text = "OK", Dock = DockStyle.Right };
            Button btnCancel = new Button { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
            btnOK.Click += BtnOK_Click;
            Panel panel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            panel.Controls.Add(btnOK);
            panel.Controls.Add(btnCancel);

            Controls.Add(grid);
            Controls.Add(panel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Load += FormGammaEditor_Load;
        }

        private void FormGammaEditor_Load(object sender, EventArgs e)
        {
            if (dtGamma == null) return;
            // Copy keeps row states and original values, so pending editor changes stay pending.
            dtEdit = dtGamma.Copy();
            grid.DataSource = dtEdit;
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            if (dtEdit != null)
            {
                grid.EndEdit();
                BindingContext[dtEdit].EndCurrentEdit();
                // Put the edited rows back with their states, so the editor sees them as changes.
                dtGamma.Clear();
                foreach (DataRow row in dtEdit.Rows)
                    dtGamma.ImportRow(row);
            }
            DialogResult = DialogResult.OK;
        }
    }
}
