using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace CommonLib.IO
{
    /// <summary>
    /// DFS 结果文件
    /// </summary>
    public static class DFSFile
    {
        /// <summary>
        /// Writes the table as a DFS file: the section name on the first line, then one line per
        /// row, "NAME:value" pairs joined by fieldSeparator and the line closed by rowEnd, e.g.
        /// "GAMMA" / "PANEL_ID:A01^X:0.31^Y:0.32;" for ('^', ':', ';'). The folder is created when missing.
        /// </summary>
        public static void SaveDataTableToDFS(string file, DataTable dt, string section, char fieldSeparator, char valueSeparator, char rowEnd)
        {
            DBCSVFile.CreateFolderOf(file);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(section);
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                var fields = dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName + valueSeparator + row[c].ToString());
                sb.AppendLine(string.Join(fieldSeparator.ToString(), fields) + rowEnd);
            }
            File.WriteAllText(file, sb.ToString(), Encoding.Default);
        }
    }
}
