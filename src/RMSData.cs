using System.Collections.Generic;
using System.Data;
using System.IO;
using PG_SERVER2.EDITOR;

namespace PG_SERVER2
{
    /// <summary>
    /// The recipe parameters sent to the host as RecipeParameterReport and kept in a local file.
    /// </summary>
    public class RMSData
    {
        public class RecipeParameter
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// The report body (serialised with Newtonsoft.Json).
        /// </summary>
        public class RecipeParameterReport
        {
            public string RecipeID { get; set; } = string.Empty;
            public List<RecipeParameter> Parameters { get; set; } = new List<RecipeParameter>();
        }

        public RecipeParameterReport recipeParameterReport = new RecipeParameterReport();

        /// <summary>
        /// The setting columns reported per table: {table, column, column, ...}. Each row gives
        /// one parameter per column, named "table.row Name.column", e.g. "Gamma.W.Target-Lv".
        /// </summary>
        static readonly string[][] ReportColumns =
        {
            new[] { "PGPattern", "OCPCurrent" },
            new[] { "Align", "Max_I", "Min_I", "LightTime", "FlexInstAngel" },
            new[] { "Gamma", "CHECKType", "Target-Lv", "Target-X", "Target-Y", "Lv Min", "Lv Max", "X Min", "X Max", "Y Min", "Y Max" },
        };

        public void ImportDataset(DataSetRecipe ds)
        {
            recipeParameterReport.Parameters.Clear();
            foreach (string[] columns in ReportColumns)
            {
                DataTable dt = ds.Tables[columns[0]];
                foreach (DataRow row in dt.Rows)
                {
                    for (int i = 1; i < columns.Length; i++)
                    {
                        recipeParameterReport.Parameters.Add(new RecipeParameter
                        {
                            Name = dt.TableName + "." + row["Name"] + "." + columns[i],
                            Value = row[columns[i]].ToString()
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Writes "RecipeID=..." and then one "name=value" line per parameter.
        /// </summary>
        public void SaveRMSFile(string file)
        {
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            List<string> lines = new List<string>();
            lines.Add("RecipeID=" + recipeParameterReport.RecipeID);
            foreach (RecipeParameter p in recipeParameterReport.Parameters)
                lines.Add(p.Name + "=" + p.Value);
            File.WriteAllLines(file, lines);
        }
    }
}
