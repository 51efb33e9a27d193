using System;
using System.Data;

namespace PG_SERVER2.EDITOR
{
    /// <summary>
    /// A model's recipe (.\mtp\&lt;model&gt;\&lt;recipe&gt;.xmlRecipe, DataSet XML, namespace "").
    /// The constructor builds every table and column the program reads, so ReadXml only fills
    /// rows. Columns a file lacks keep their defaults: a recipe saved by FormRecipeEditor has no
    /// OCPCurrent, none of the Gamma settings and run-time columns below, and none of the
    /// optional tables (DefectCode, JNCDParam, LvJudge, DVList), and it still runs.
    /// </summary>
    public class DataSetRecipe : DataSet
    {
        /// <summary>
        /// Angle of the flex (side) analyser.
        /// </summary>
        public enum InstAngel { Angel30, Angel45, Angel60 }

        /// <summary>
        /// Grades. [0] is the pass grade, the same "A" the align judge gives; a failed panel gets
        /// the DefectCode column of its DefectCode row instead.
        /// </summary>
        public string[] DefectCodes { get; } = { "A" };

        /// <summary>
        /// Kept in degrees (30, 45 or 60) in the FlexInstAngel column of Align row 0. Without that
        /// row, or with another value, it is 30 degrees.
        /// </summary>
        public InstAngel FlexInstAngel
        {
            get
            {
                DataTable dt = Tables["Align"];
                if (dt.Rows.Count == 0)
                    return InstAngel.Angel30;
                switch (dt.Rows[0]["FlexInstAngel"].ToString())
                {
                    case "45": return InstAngel.Angel45;
                    case "60": return InstAngel.Angel60;
                    default: return InstAngel.Angel30;
                }
            }
        }

        public DataSetRecipe()
        {
            // The station pattern lists, as FormRecipeEditor builds them.
            foreach (string name in new[] { "Manual", "TP", "AOI", "Mura" })
            {
                DataTable dt = AddTable(name);
                AddColumn(dt, "No.", typeof(int), 0);
                AddColumn(dt, "Name", typeof(string), null);
            }

            DataTable gamma = AddTable("Gamma");
            // Written by FormRecipeEditor, with its types and defaults.
            AddColumn(gamma, "No.", typeof(int), 0);
            AddColumn(gamma, "Name", typeof(string), "");
            foreach (string name in new[] { "Target-Lv", "Target-X", "Target-Y", "Lv Min", "Lv Max", "X Min", "X Max", "Y Min", "Y Max" })
                AddColumn(gamma, name, typeof(float), 0f);
            AddColumn(gamma, "CIMUSE", typeof(bool), true);
            AddColumn(gamma, "CHECK", typeof(bool), true);
            AddColumn(gamma, "CHECKType", typeof(string), "WHITE");
            AddColumn(gamma, "CHECKRange", typeof(bool), true);
            foreach (string name in new[] { "Result L", "Result LX", "Result LY", "Flex L", "Flex LX", "Flex LY", "Voltage R", "Voltage G", "Voltage B", "CostTime" })
                AddColumn(gamma, name, typeof(string), "");
            AddColumn(gamma, "AdjCnt", typeof(int), 0);
            AddColumn(gamma, "SUCCESSED", typeof(bool), false);
            // Settings the editor does not write: judge luminance and x,y, compute efficiency and
            // JNCD, raise a JNCD code above JNCD_Threshold.
            AddColumn(gamma, "bChkLv", typeof(bool), true);
            AddColumn(gamma, "bChkXY", typeof(bool), true);
            AddColumn(gamma, "CAL_EFFIC", typeof(bool), false);
            AddColumn(gamma, "CAL_JNCD", typeof(bool), false);
            AddColumn(gamma, "EN_JNCDCODE", typeof(bool), false);
            AddColumn(gamma, "JNCD_Threshold", typeof(double), 0d);
            // Run-time results. Flags are the strings "True"/"False"; the defaults are the values
            // PGHost.ClearGammaPreResult sets.
            AddColumn(gamma, "bChecked", typeof(string), bool.FalseString);
            AddColumn(gamma, "PreCheck_Result", typeof(string), bool.FalseString);
            AddColumn(gamma, "OCP_Result", typeof(string), bool.TrueString);
            // No default: PGHost fills an empty (DBNull) BeforeVoltage from the pattern file.
            foreach (string name in new[] { "BeforeVoltage R", "BeforeVoltage G", "BeforeVoltage B" })
                AddColumn(gamma, name, typeof(string), null);
            foreach (string name in new[] { "Before L", "Before LX", "Before LY", "BeforeFlex L", "BeforeFlex LX", "BeforeFlex LY" })
                AddColumn(gamma, name, typeof(string), "");
            AddColumn(gamma, "BeforeCurrent", typeof(string), "0");
            AddColumn(gamma, "EndCurrent", typeof(string), "0");
            foreach (string name in new[] { "GammaCodeLv", "GammaCodeXY", "JNCDCode", "MTP_RECIPE_NAME", "StartTime" })
                AddColumn(gamma, name, typeof(string), "");

            DataTable align = AddTable("Align");
            AddColumn(align, "No.", typeof(int), 0);
            AddColumn(align, "Name", typeof(string), null);
            AddColumn(align, "Max_I", typeof(float), 0f);
            AddColumn(align, "Min_I", typeof(float), 0f);
            AddColumn(align, "LightTime", typeof(float), 2000f);
            AddColumn(align, "Current", typeof(float), 0f);
            AddColumn(align, "FlexInstAngel", typeof(int), 30);

            // Row order is the pattern index on the PG box.
            DataTable pattern = AddTable("PGPattern");
            AddColumn(pattern, "No.", typeof(uint), null);
            AddColumn(pattern, "Name", typeof(string), null);
            AddColumn(pattern, "Time", typeof(string), "0:0:0");
            AddColumn(pattern, "Imax", typeof(float), 1000f);
            // Compared with the PG's channel current; 1000 is PGHost's limit before any pattern.
            AddColumn(pattern, "OCPCurrent", typeof(float), 1000f);

            // ErrorType holds one of 画面亮度, 画面色坐标, PreCheck, JNCD, OCP, LvJudge; Code is the
            // defect code, DefectCode its grade. Row order is the priority.
            DataTable defect = AddTable("DefectCode");
            foreach (string name in new[] { "Name", "ErrorType", "Code", "DefectCode" })
                AddColumn(defect, name, typeof(string), "");

            // JNCD offset per stage position (third character of the stage ID).
            DataTable jncd = AddTable("JNCDParam");
            AddColumn(jncd, "POS", typeof(string), "");
            AddColumn(jncd, "Limit-", typeof(double), 0d);
            AddColumn(jncd, "Limit+", typeof(double), 0d);
            AddColumn(jncd, "Offset", typeof(double), 0d);

            // Type is "(A-B)/A=X", "(A-B)/B=X", "(B-A)/A=X" or "(B-A)/B=X".
            DataTable lvJudge = AddTable("LvJudge");
            AddColumn(lvJudge, "PatternA", typeof(string), "");
            AddColumn(lvJudge, "PatternB", typeof(string), "");
            AddColumn(lvJudge, "Type", typeof(string), "(A-B)/A=X");
            AddColumn(lvJudge, "XMin", typeof(double), 0d);
            AddColumn(lvJudge, "XMax", typeof(double), 0d);

            // DV prefix (W, R, G, B, G1-G4) and the Gamma row it reports.
            DataTable dvList = AddTable("DVList");
            AddColumn(dvList, "DV", typeof(string), "");
            AddColumn(dvList, "Name", typeof(string), "");
        }

        private DataTable AddTable(string name)
        {
            DataTable dt = new DataTable(name);
            Tables.Add(dt);
            return dt;
        }

        private static void AddColumn(DataTable dt, string name, Type type, object defaultValue)
        {
            DataColumn column = new DataColumn(name, type);
            if (defaultValue != null)
            {
                // ReadXml gives a missing cell DBNull when the column allows it; a column that
                // does not gets its default.
                column.DefaultValue = defaultValue;
                column.AllowDBNull = false;
            }
            dt.Columns.Add(column);
        }
    }
}
