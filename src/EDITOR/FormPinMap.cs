using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace PG_SERVER2.EDITOR
{
    /// <summary>
    /// Shows a model's pin definition (.\mtp\&lt;model&gt;\Pattern.EXAMPLE.xml, DataSet XML, first
    /// table). An admin can import another pin definition file, which replaces the model's one.
    /// </summary>
    public class FormPinMap : Form
    {
        public bool IsAdmin { get; set; }

        /// <summary>
        /// The model name, the folder under .\mtp\.
        /// </summary>
        public string strDirectory { get; set; }

        private DataGridView grid = new DataGridView();
        private Button btnImport = new Button();

        private string PinDefFile
        {
            get { return ".\\mtp\\" + strDirectory + "\\Pattern.EXAMPLE.xml"; }
        }

        public FormPinMap()
        {
            Text = "PIN MAP";
            Width = 700;
            Height = 500;

            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;

            btnImport.Text = "Import";
            btnImport.Dock = DockStyle.Right;
            btnImport.Click += BtnImport_Click;
            Panel panel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            panel.Controls.Add(btnImport);

            Controls.Add(grid);
            Controls.Add(panel);
            Load += FormPinMap_Load;
        }

        private void FormPinMap_Load(object sender, EventArgs e)
        {
            btnImport.Visible = IsAdmin;
            Text = "PIN MAP - " + strDirectory;
            if (File.Exists(PinDefFile)) ShowPinDef(PinDefFile);
        }

        /// <summary>
        /// Reads a DataSet XML file and shows its first table. Returns the DataSet, or null on a
        /// read error or when the file holds no table.
        /// </summary>
        private DataSet ShowPinDef(string fileName)
        {
            try
            {
                DataSet pindef = new DataSet();
                pindef.ReadXml(fileName);
                if (pindef.Tables.Count == 0)
                {
                    MessageBox.Show(fileName + " has no table");
                    return null;
                }
                grid.DataSource = pindef.Tables[0];
                return pindef;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        private void BtnImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "PIN define (*.xml)|*.xml|All files (*.*)|*.*";
                if (dlg.ShowDialog() == DialogResult.OK) Import(dlg.FileName);
            }
        }

        /// <summary>
        /// Shows the chosen pin definition and saves it, with its schema, as the model's one.
        /// </summary>
        private void Import(string fileName)
        {
            DataSet pindef = ShowPinDef(fileName);
            if (pindef == null) return;
            try
            {
                pindef.WriteXml(PinDefFile, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
