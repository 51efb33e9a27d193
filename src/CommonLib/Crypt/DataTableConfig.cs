using System;
using System.Data;
using System.IO;

namespace CommonLib.Crypt
{
    // In CommonLib.Crypt next to Config: both callers (connectManager.cs, FormRecipeEditor.cs)
    // import that namespace, only one imports CommonLib.IO.

    /// <summary>
    /// 配置表: a DataTable kept in an XML file (DataSet XML, e.g. dtPGIP.xml). ReadXML takes the
    /// first table of the file; its values go into the columns of the same name (a table without
    /// columns takes the file's). SaveXML writes it back, with its schema, to the file it was read from.
    /// </summary>
    public class DataTableConfig : DataTable
    {
        private string xmlFile = string.Empty;
        private string dataSetName = "NewDataSet";

        public void ReadXML(string file)
        {
            xmlFile = file;
            DataSet ds = new DataSet();
            ds.ReadXml(file);
            Rows.Clear();
            if (ds.Tables.Count == 0) return;

            DataTable src = ds.Tables[0];
            TableName = src.TableName;
            dataSetName = ds.DataSetName;
            foreach (DataColumn c in src.Columns)
            {
                if (!Columns.Contains(c.ColumnName)) Columns.Add(c.ColumnName, c.DataType);
            }
            foreach (DataRow s in src.Rows)
            {
                DataRow row = NewRow();
                foreach (DataColumn c in src.Columns)
                {
                    object v = s[c];
                    DataColumn dst = Columns[c.ColumnName];
                    // an empty text in a typed column (bool Select) reads as null
                    if (dst.DataType != typeof(string) && v is string && ((string)v).Trim() == string.Empty) v = DBNull.Value;
                    row[dst] = v;
                }
                Rows.Add(row);
            }
            AcceptChanges();
        }

        public void SaveXML()
        {
            if (string.IsNullOrEmpty(TableName)) TableName = Path.GetFileNameWithoutExtension(xmlFile);
            DataSet ds = new DataSet(dataSetName);
            ds.Tables.Add(Copy());
            ds.WriteXml(xmlFile, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Puts the rows in the order of the column (descending when bDesc).
        /// </summary>
        public void SortDB(string col, bool bDesc)
        {
            DataTable sorted = SortDB(this, col, bDesc);
            Rows.Clear();
            foreach (DataRow r in sorted.Rows)
            {
                Rows.Add(r.ItemArray);
            }
            AcceptChanges();
        }

        /// <summary>
        /// A copy of the table with its rows in the order of the column (descending when bDesc).
        /// </summary>
        public static DataTable SortDB(DataTable dt, string col, bool bDesc)
        {
            DataView view = new DataView(dt);
            view.Sort = "[" + col + "]" + (bDesc ? " DESC" : " ASC");
            return view.ToTable();
        }
    }
}
