/*
 * Holds one pattern as a DataTable whose columns follow one of two layouts: an older eight-column
 * layout, or a newer 21-column layout of name, pin, eight voltage/time pairs and loop settings.
 * The one-argument constructor sizes the schema from the field count of a CSV file's first line
 * and then hands that file to the driver's CSV loader. The three-argument constructor picks the
 * schema from a flag and fills it from a pin-definition file, which is either comma-separated
 * `.example` lines or DataSet XML. Both constructors record the directory and base name that
 * save() later joins into a `.pattern` path. Load and save errors are shown in message boxes
 * rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace PG_SERVER2.EDITOR
{
    /// <summary>
    /// Pattern File 业务逻辑类
    /// </summary>
    public  class PatternFile
    {
        /// <summary>
        /// Both constants reach InitPatternDT only through its "&gt; OldDtFieldCnt" test, so any
        /// count above 10, including 19, selects the new layout.
        /// </summary>
        public const int NewDtFieldCnt = 19;
        public const int OldDtFieldCnt = 10;

        /// <summary>
        /// Path of the last pin-definition file given to LoadPindef; it is set even when that file
        /// does not exist.
        /// </summary>
        string exampleName;
        public int Ver
        {
            get
            {
               // Derived from the current schema rather than stored. The new layout has 21 columns
               // and gives 1; the old one has 8 and gives 0, as does a table left with no columns
               // after a failed load.
               return this.PatternTable.Columns.Count > OldDtFieldCnt ? 1 : 0;
            }
        }
        /// <summary>
        /// Set by both constructors from the given path and joined by save() as
        /// directory\name.pattern, so changing either moves where the table is written.
        /// </summary>
        public string strDirectory { get; set; }
        public string strFileName { get; set; }

        /// <summary>
        /// 读入的Pattern表
        /// </summary>
        public DataTable PatternTable = new DataTable();
        /// <summary>
        ///常规读pattern表用的构造函数
        /// </summary>
        /// <param name="fullName"></param>
        public PatternFile(string fullName)
        {
            // The file is read here only to count the header fields: a header of 21
            // comma-separated names selects the new layout, one of 8 the old. An empty file makes
            // lines[0] throw, which lands in the catch and leaves PatternTable with no columns.
            try
            {
                strDirectory = System.IO.Path.GetDirectoryName(fullName);
                strFileName = System.IO.Path.GetFileNameWithoutExtension(fullName);
                string[] lines = File.ReadAllLines(fullName);
                string[] fields = lines[0].Split(',');
                InitPatternDT(fields.Count());
                pgdriver.PGDriver.LoadDataTableFromCSV(fullName, PatternTable);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }
        /// <summary>
        /// Rows are appended when PatternTable is empty and overwritten by position otherwise,
        /// following the rules of the two LoadPatternDT overloads.
        /// </summary>
        public void LoadPindef(string exampleFileFullName)
        {
            try
            {
                exampleName = exampleFileFullName;
                if (File.Exists(exampleName))
                {
                    string[] examples = File.ReadAllLines(exampleName);
                    // The extension test ignores letter case, so ".EXAMPLE" also takes the
                    // comma-separated path; every other extension is read as DataSet XML.
                    if (Path.GetExtension(exampleName).ToLower() == ".example") //第一次不存在自动生成example文件用的
                        LoadPatternDT(examples);
                    else
                    {
                        DataSet pindef = new DataSet();
                        pindef.ReadXml(exampleName);
                        // Only the first table of the DataSet is used; any further tables in the
                        // XML are ignored.
                        LoadPatternDT(pindef.Tables[0]);
                    }
                }
                else
                {
                    // A missing file only prompts for the definition to be imported in PinMap;
                    // PatternTable keeps its columns and rows unchanged.
                    MessageBox.Show(exampleName + "不存在,请在PinMap里Import指定PIN定义");
                }
            }
            catch (Exception e2)
            {
                MessageBox.Show(e2.Message + "\n" + e2.StackTrace);
            }
        }
        //Init OMF8902 信号取出MAP
        public static void InitOMF6902SignalPinMap(DataTable dtSignalPIN)
        {
            // 48 entries in all: SIGNAL1 to SIGNAL43, ELVDD, ELVSS and three empty names. Each
            // becomes one row, in this order.
            string[] signals = new string[] {"SIGNAL1","SIGNAL2","SIGNAL3","SIGNAL4","SIGNAL5",
                "SIGNAL6","SIGNAL7","SIGNAL8","SIGNAL9","SIGNAL10",
                "SIGNAL11","SIGNAL12","SIGNAL13","SIGNAL14","SIGNAL15",
                "SIGNAL16","SIGNAL17","SIGNAL18","SIGNAL19","SIGNAL20",
                "SIGNAL21","SIGNAL22","SIGNAL23","SIGNAL24","SIGNAL25",
                "SIGNAL26","SIGNAL27","SIGNAL28","SIGNAL29","SIGNAL30",
                "SIGNAL31","SIGNAL32","SIGNAL33","SIGNAL34","SIGNAL35",
                "SIGNAL36","SIGNAL37","SIGNAL38","SIGNAL39","SIGNAL40",
                "SIGNAL41","SIGNAL42","SIGNAL43","ELVDD","ELVSS","","",""
            };

            // Works on the caller's table in place, so the caller sees the new columns, the added
            // rows and the table name; OLED_PinName starts as a single space in every row.
            dtSignalPIN.Columns.Clear();
            string[] columns = new string[] { "PG_PinName", "OLED_PinName" };
            foreach (string cName in columns)
            {
                DataColumn dc = new System.Data.DataColumn(cName);
                dtSignalPIN.Columns.Add(dc);
            }
            foreach (string signalPin in signals)
            {
                DataRow dr = dtSignalPIN.NewRow();
                dr["PG_PinName"] = signalPin;
                dr["OLED_PinName"] = " ";
                dtSignalPIN.Rows.Add(dr);
            }
            dtSignalPIN.TableName = "OMF8902";
        }
        //GMS操作和编辑用的构造函数
        public PatternFile(string fullName, string exampleName, bool isNewVer = true)
        {
            // Unlike the CSV constructor, the layout comes from isNewVer. The table is still empty
            // when LoadPindef runs, so the pin definitions are always appended as new rows.
            try
            {
                strDirectory = System.IO.Path.GetDirectoryName(fullName);
                strFileName = System.IO.Path.GetFileNameWithoutExtension(fullName);
                if (isNewVer)
                    InitPatternDT(NewDtFieldCnt);
                else
                    InitPatternDT(OldDtFieldCnt);

                LoadPindef(exampleName);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }
        /// <summary>
        /// 从DataTable读入Pattern数据
        /// </summary>
        /// <param name="dtsrc"></param>
        void LoadPatternDT(DataTable dtsrc)
        {
            int i = 0;
            try
            {
                // Decided once, before the loop. An empty table gets one new row per source row; a
                // filled table has its rows overwritten by position, so a source with more rows
                // than the table fails at Rows[i]. The catch reports that failure after the
                // earlier rows were already updated.
                bool bAppend = PatternTable.Rows.Count == 0;
                foreach (DataRow row in dtsrc.AsEnumerable())
                {
                    DataRow rowNew = null;
                    if (bAppend)
                        rowNew = PatternTable.NewRow();
                    else
                        rowNew = PatternTable.Rows[i];
                    for (int j = 0; j < PatternTable.Columns.Count; j++)
                    {
                        // Stops one column short of the source: with a 5-column source only target
                        // columns 0 to 3 are copied, and the rest keep their default or previous
                        // values.
                        if (j > dtsrc.Columns.Count - 2)
                        {
                            break;
                        }
                        // Conversion follows the target column's type, matched by the type's short
                        // name.
                        Type t = PatternTable.Columns[j].DataType;
                        switch (t.Name)
                        {
                            case "Boolean":
                                // Any text other than exactly "False" counts as true, including
                                // "false", an empty string and DBNull.
                                rowNew[j] = row[j].ToString() != "False"; break;
                            case "Single":
                                // Convert.ToSingle throws on non-numeric text and on DBNull, which
                                // ends the whole load in the catch.
                                rowNew[j] = Convert.ToSingle(row[j]); break;
                            case "String":
                                rowNew[j] = row[j]; break;
                            // UInt32 columns such as the loop settings land here and are never
                            // copied, so appended rows keep their column defaults.
                            default:
                                break;
                        }
                    }
                    if (true == bAppend)
                    {
                        PatternTable.Rows.Add(rowNew);
                    }
                    i++;
                }
            }
            catch (Exception e2)
            {
                MessageBox.Show(e2.Message);
            }
        }
        /// <summary>
        /// Load .example文件的各行到DataTable
        /// </summary>
        /// <param name="lines"></param>
        void LoadPatternDT(string[] lines)
        {
            int i = 0;
            DataRow row = null;
            // Same append-or-overwrite rule as the DataTable overload, but with no local catch: a
            // line count beyond the table's rows throws up to LoadPindef's handler.
            bool bAppend = PatternTable.Rows.Count == 0;
            foreach (string line in lines)
            {
                // One line is one row, split on commas without quoting, so a value that contains a
                // comma shifts every later column.
                string[] items = line.Split(',');
                if (bAppend)
                    row = PatternTable.NewRow();
                else
                    row = PatternTable.Rows[i];
                for (int j = 0; j < PatternTable.Columns.Count; j++)
                {
                    Type t = PatternTable.Columns[j].DataType;
                    // A short line fills only its leading columns. On the new layout "N1,3,1.5"
                    // sets Name, PG_PIN and V1 and leaves the others at their defaults (new rows)
                    // or previous values (overwritten rows).
                    if (j > items.Count() - 1)
                    {
                        break;
                    }
                    switch (t.Name)
                    {
                        case "Boolean":
                            // Unlike the DataTable overload, only "true" in any letter case gives
                            // true; everything else is false.
                            row[j] = items[j].ToLower() == "true"; break;
                            case "Single":
                            {
                                try
                                {
                                    // An empty item leaves the cell as it was, and text that fails
                                    // to parse is ignored the same way, so one bad number does not
                                    // stop the row.
                                    if (items[j] !="")
                                     row[j] = Convert.ToSingle(items[j]);
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            }
                            case "String": row[j] = items[j]; break;
                        // UInt32 and any other column types receive the raw text; a failure here
                        // is not caught locally, unlike the Single case.
                        default: row[j] = items[j]; break;
                    }
                }
                if (true == bAppend)
                {
                    PatternTable.Rows.Add(row);
                }
                i++;
            }
        }
        void InitPatternDT(int columnCount)
        {
            // Counts of 10 or fewer, including the 8 columns of the old layout itself, select the
            // old layout.
            if (columnCount > OldDtFieldCnt)
            {
                InitNewPatternDt();
            }
            else
            {
                InitOldPatternDt();
            }
        }
        void InitOldPatternDt()
        {
            // Columns are cleared first, so calling this on an existing table replaces the schema.
            // Every column except Negative is text, and no defaults are set.
            PatternTable.Columns.Clear();
            // PG_PIN comes before Name here but after it in the new layout; the loaders copy by
            // position, so a file's column order must match the chosen layout.
            DataColumn pg_pinColumn = new DataColumn("PG_PIN", typeof(string));
            DataColumn nameColumn = new DataColumn("Name", typeof(string));
            DataColumn v1Column = new DataColumn("V1", typeof(string));
            DataColumn v2Column = new DataColumn("V2", typeof(string));
            DataColumn tdColumn = new DataColumn("Td", typeof(string));
            DataColumn twColumn = new DataColumn("Tw", typeof(string));
            DataColumn tpColumn = new DataColumn("Tp", typeof(string));
            DataColumn boolColumn = new DataColumn("Negative", Type.GetType("System.Boolean"));
            PatternTable.Columns.Add(pg_pinColumn);
            PatternTable.Columns.Add(nameColumn);
            PatternTable.Columns.Add(v1Column);
            PatternTable.Columns.Add(v2Column);
            PatternTable.Columns.Add(tdColumn);
            PatternTable.Columns.Add(twColumn);
            PatternTable.Columns.Add(tpColumn);
            PatternTable.Columns.Add(boolColumn);
        }


        void InitNewPatternDt()
        {
            PatternTable.Columns.Clear();

            // Each tuple holds the column name, type and default value. The defaults fill rows
            // created by NewRow, e.g. LoopStartNode 1, LoopEndNode 8 and LoopCount 0 on every
            // appended row.
            List<Tuple<string, Type, string>> lsdataColumns = new List<Tuple<string, Type, string>>();
            // This order is the order the loaders and the CSV use: Name, PG_PIN, eight V/T pairs,
            // then the three loop settings, 21 columns in all.
            lsdataColumns.Add(new Tuple<string, Type, string>("Name", typeof(string), " "));
            lsdataColumns.Add(new Tuple<string, Type, string>("PG_PIN", typeof(string), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("V1", typeof(float),"0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("T1", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("V2", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("T2", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("V3", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("T3", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("V4", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("T4", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("V5", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("T5", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("V6", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("T6", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("V7", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("T7", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("V8", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("T8", typeof(float), "0"));
            lsdataColumns.Add(new Tuple<string, Type, string>("LoopStartNode", typeof(UInt32), "1"));
            lsdataColumns.Add(new Tuple<string, Type, string>("LoopEndNode", typeof(UInt32), "8"));
            lsdataColumns.Add(new Tuple<string, Type, string>("LoopCount", typeof(UInt32), "0"));
            foreach (var item in lsdataColumns)
            {
                DataColumn newColumn = new System.Data.DataColumn(item.Item1, item.Item2);
                newColumn.DefaultValue = item.Item3;
                PatternTable.Columns.Add(newColumn);
            }
        }


        /// <summary>
        /// 将Pattern的DataTable保存为csv文件
        /// 每个表单独一个文件
        /// </summary>
        public bool save()
        {
            try
            {
                // The path is joined with a backslash, following Windows path rules.
                pgdriver.PGDriver.SaveDataTableToCSV(strDirectory + @"\" +strFileName+ ".pattern", PatternTable);            
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
                // false is returned only when the driver call throws, after its message has been
                // shown.
                return false;
            }
            return true;
        }


    }
}
