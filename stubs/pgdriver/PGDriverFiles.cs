// Stand-in for the PG box vendor's driver: the file side, done for real.
// .pattern files are CSV with a header line of column names, in one of two layouts:
//   new (21 columns): Name,PG_PIN,V1,T1,...,V8,T8,LoopStartNode,LoopEndNode,LoopCount
//   old (8 columns):  PG_PIN,Name,V1,V2,Td,Tw,Tp,Negative
// Voltages in V, times in us. The gamma voltages of a pattern are the V1 of the rows whose
// PG_PIN is VR, VG and VB (PatternData.RGBPins). Periods live in PatternPeriod.csv
// (lines "<pattern>,<period us>") in the pattern folder; a pattern without one has the period
// of one 60 Hz frame.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms.DataVisualization.Charting;

namespace pgdriver
{
    /// <summary>One step of a pin's waveform: a level held for a time.</summary>
    public class WaveScript
    {
        internal float Voltage;
        internal int Ticks;
    }

    public partial class PGDriver
    {
        const string PeriodFile = "PatternPeriod.csv";
        /// <summary>Wave script time ticks per microsecond (1 tick = 1 ns).</summary>
        const int TicksPerUs = 1000;
        /// <summary>Period (us) of a pattern that has none stored: one 60 Hz frame.</summary>
        const float DefaultPeriod = 16666.67f;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public string PatternDirectory { get; private set; } = string.Empty;
        string periodDirectory;

        public void setCurrentPatternDirectory(string dir)
        {
            PatternDirectory = dir;
        }

        /// <summary>
        /// A path as the program writes it (backslashes, any case) made usable here: separators
        /// normalised, and a missing file or folder matched case-insensitively in its parent.
        /// </summary>
        static string LocalPath(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (File.Exists(path) || Directory.Exists(path)) return path;
            string dir = Path.GetDirectoryName(path);
            string name = Path.GetFileName(path);
            dir = string.IsNullOrEmpty(dir) ? "." : LocalPath(dir);
            if (Directory.Exists(dir))
            {
                string hit = Directory.EnumerateFileSystemEntries(dir)
                    .FirstOrDefault(e => string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase));
                if (hit != null) return hit;
            }
            return Path.Combine(dir, name);
        }

        static string PatternFilePath(string dir, string name)
        {
            return LocalPath(dir + "\\" + name + ".pattern");
        }

        /// <summary>Recipe CRC of a PGPattern table and its folder (see PatternData.RecipeCRC).</summary>
        public uint CalcCRC32Value(DataTable pgPattern, string dir)
        {
            var patterns = new List<KeyValuePair<string, byte[]>>();
            foreach (DataRow row in pgPattern.Rows)
            {
                string name = row["Name"].ToString();
                string file = PatternFilePath(dir, name);
                byte[] bytes = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
                patterns.Add(new KeyValuePair<string, byte[]>(name, bytes));
            }
            return PatternData.RecipeCRC(patterns);
        }

        /// <summary>
        /// Reads the R/G/B gamma voltages of a .pattern file into v[0..2] (pins VR, VG, VB). All
        /// three are read whatever the balance colour; a missing file or pin leaves v unchanged.
        /// </summary>
        public static void GetPatternRGBVoltage(string patternFile, ref float[] v, BalanceColor balanceColor)
        {
            if (v == null || v.Length < 3) v = new float[10];
            string file = LocalPath(patternFile);
            if (!File.Exists(file)) return;
            PatternData.ReadRGBVoltage(PatternData.Text(File.ReadAllBytes(file)), v);
        }

        /// <summary>
        /// Loads a .pattern CSV into a table whose columns are already laid out; fields go to the
        /// columns by position. A first line that names the columns is skipped.
        /// </summary>
        public static void LoadDataTableFromCSV(string fileName, DataTable dt)
        {
            string[] lines = File.ReadAllLines(LocalPath(fileName), Encoding.UTF8);
            for (int n = 0; n < lines.Length; n++)
            {
                if (lines[n].Trim() == string.Empty) continue;
                string[] f = lines[n].Split(',');
                if (n == 0 && IsHeader(f, dt)) continue;
                DataRow row = dt.NewRow();
                for (int j = 0; j < dt.Columns.Count && j < f.Length; j++)
                {
                    string s = f[j].Trim();
                    Type t = dt.Columns[j].DataType;
                    if (t == typeof(string))
                        row[j] = f[j];
                    else if (s != string.Empty)
                        row[j] = Convert.ChangeType(s, t, Inv);
                }
                dt.Rows.Add(row);
            }
        }

        static bool IsHeader(string[] f, DataTable dt)
        {
            if (f.Length < dt.Columns.Count) return false;
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                if (!string.Equals(f[j].Trim(), dt.Columns[j].ColumnName, StringComparison.OrdinalIgnoreCase)) return false;
            }
            return true;
        }

        /// <summary>Writes a pattern table as CSV: a header line of column names, then the rows.</summary>
        public static void SaveDataTableToCSV(string fileName, DataTable dt)
        {
            string file = LocalPath(fileName);
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            var lines = new List<string>();
            lines.Add(string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                lines.Add(DataRowToText(row));
            }
            File.WriteAllLines(file, lines, new UTF8Encoding(false));
        }

        static string DataRowToText(DataRow row)
        {
            return string.Join(",", row.ItemArray.Select(o => Convert.ToString(o, Inv)));
        }

        /// <summary>Period (us) of a pattern from the folder's period file, DefaultPeriod when not set.</summary>
        public float? LoadPeriodInfo(string dir, string pattern)
        {
            periodDirectory = dir;
            string file = LocalPath(dir + "\\" + PeriodFile);
            if (!File.Exists(file)) return DefaultPeriod;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] f = line.Split(',');
                if (f.Length >= 2 && string.Equals(f[0].Trim(), pattern, StringComparison.OrdinalIgnoreCase)
                    && float.TryParse(f[1].Trim(), NumberStyles.Float, Inv, out float period))
                {
                    return period;
                }
            }
            return DefaultPeriod;
        }

        /// <summary>Stores a pattern's period in the folder last read by LoadPeriodInfo.</summary>
        public void SetPeriod(float period, string pattern)
        {
            string file = LocalPath((periodDirectory ?? PatternDirectory) + "\\" + PeriodFile);
            var lines = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
            lines.RemoveAll(l => string.Equals(l.Split(',')[0].Trim(), pattern, StringComparison.OrdinalIgnoreCase));
            lines.Add(pattern + "," + period.ToString(Inv));
            File.WriteAllLines(file, lines);
        }

        /// <summary>A pattern table row as one CSV line (the form GetWaveScriptList parses).</summary>
        public string DataRowToString(DataRow row)
        {
            return DataRowToText(row);
        }

        /// <summary>
        /// Parses one pattern row into its waveform steps. New layout: steps V1/T1..V8/T8 with a
        /// time above 0; nodes LoopStartNode..LoopEndNode are played LoopCount more times after
        /// the first pass. Old layout: V1 for Td, V2 for Tw, V1 for the rest of Tp (Negative
        /// swaps V1 and V2). No timed step means DC at V1 (one step of 0 ticks). Returns
        /// nElement = steps, timeScale = ticks per us, width = total ticks.
        /// </summary>
        public List<WaveScript> GetWaveScriptList(ref int nElement, ref int timeScale, ref int width, string row)
        {
            string[] f = row.Split(',');
            var list = new List<WaveScript>();
            timeScale = TicksPerUs;
            float v1 = Num(f, 2);
            if (f.Length > PatternData.OldFieldCount)
            {
                var nodes = new List<int>();
                int start = (int)Num(f, 18, 1), end = (int)Num(f, 19, 8), count = (int)Num(f, 20, 0);
                for (int i = 1; i <= 8; i++)
                {
                    nodes.Add(i);
                    if (i == end)
                    {
                        for (int c = 0; c < count; c++)
                            for (int k = Math.Max(start, 1); k <= end; k++) nodes.Add(k);
                    }
                }
                foreach (int i in nodes)
                {
                    AddStep(list, Num(f, 2 * i), Num(f, 2 * i + 1));
                }
            }
            else
            {
                float lo = v1, hi = Num(f, 3), td = Num(f, 4), tw = Num(f, 5), tp = Num(f, 6);
                if (f.Length > 7 && f[7].Trim().Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    lo = hi;
                    hi = v1;
                }
                if (tp > 0)
                {
                    AddStep(list, lo, td);
                    AddStep(list, hi, tw);
                    AddStep(list, lo, tp - td - tw);
                }
            }
            if (list.Count == 0) list.Add(new WaveScript { Voltage = v1, Ticks = 0 });
            nElement = list.Count;
            width = list.Sum(s => s.Ticks);
            return list;
        }

        static void AddStep(List<WaveScript> list, float volt, float us)
        {
            int ticks = (int)Math.Round(us * TicksPerUs);
            if (ticks > 0) list.Add(new WaveScript { Voltage = volt, Ticks = ticks });
        }

        static float Num(string[] f, int i, float empty = 0)
        {
            if (i < f.Length && float.TryParse(f[i].Trim(), NumberStyles.Float, Inv, out float v)) return v;
            return empty;
        }

        /// <summary>
        /// Chart points of one period (x in us, y in V): each step's start and end, so the line
        /// is square; DC is a flat line over the period.
        /// </summary>
        public void GetPointFromWaveList(List<WaveScript> list, int timeScale, ref List<DataPoint> points, float period, int width)
        {
            points.Clear();
            if (list.Count == 0) return;
            if (width == 0 || timeScale <= 0)
            {
                points.Add(new DataPoint(0, list[0].Voltage));
                points.Add(new DataPoint(period, list[0].Voltage));
                return;
            }
            double t = 0;
            foreach (WaveScript s in list)
            {
                points.Add(new DataPoint(t, s.Voltage));
                t += (double)s.Ticks / timeScale;
                points.Add(new DataPoint(t, s.Voltage));
            }
        }

        /// <summary>Valid when the step times add up to the period (to 1 tick per step) or to 0 (DC).</summary>
        public bool ValidateWaveScripte(List<WaveScript> list, int timeScale, float period, int width)
        {
            if (list.Count == 0) return false;
            if (width == 0) return true;
            long periodTicks = (long)Math.Round((double)period * timeScale);
            return Math.Abs(width - periodTicks) <= list.Count;
        }
    }
}
