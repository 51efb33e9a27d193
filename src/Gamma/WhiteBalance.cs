using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using CommonLib.Gamma;
using CommonLib.LOG;
using pgdriver;
using PG_SERVER2.EDITOR;
using PG_SERVER2.EQHost;
using PG_SERVER2.INST;
using PG_SERVER2.PGHOST;

namespace PG_SERVER2.Gamma
{
    /// <summary>
    /// White-balance adjustment of the panel on one stage. For every Gamma row of the PG's recipe
    /// with CHECK set, in table order, the pattern is shown and R/G/B voltages are adjusted from
    /// the main analyser's readings until L, x, y lie inside the row's Lv/X/Y Min-Max (absolute
    /// limits, inclusive, as PGHost judges them) or the tries run out. The results go into the
    /// row, and the panel is then saved and judged the way WorkStage does it for a skipped panel.
    /// </summary>
    public class WhiteBalance
    {
        /// <summary>
        /// Learned voltages per pattern, shared by all stages.
        /// </summary>
        public static DTVoltage dtVoltageXML = new DTVoltage();
        static readonly object voltageLock = new object();

        const int MaxAdjCnt = 20;          // voltage changes allowed per row
        const float MinVoltage = 0f;
        const float MaxVoltage = 8f;
        const float ProbeStep = 0.1f;      // V, step used to measure the sensitivity
        const float MaxStep = 1.0f;        // V, largest change of one channel per Newton step
        static readonly double MaxLogStep = Math.Log(2);   // largest factor of one luminance step

        /// <summary>
        /// Stage ID ("1-1"); also the key of the PG in WorkStage.DicConnect2PGLink.
        /// </summary>
        public string Tag = string.Empty;
        public WorkStage workStage;
        /// <summary>
        /// Set while no test runs; reset by StartTest, set again when the test ends.
        /// </summary>
        public ManualResetEvent m_EventEndFlag = new ManualResetEvent(true);

        CAnalyseDevice mainInst;
        CAnalyseDevice flexInst;
        bool bOCP = false;

        public void SetMainInst(CAnalyseDevice inst)
        {
            mainInst = inst;
        }

        public void SetFlexInst(CAnalyseDevice inst)
        {
            flexInst = inst;
        }

        public void StartTest()
        {
            m_EventEndFlag.Reset();
            Thread t = new Thread(RunTest);
            t.Name = Tag + "白平衡线程";
            t.IsBackground = true;
            t.Start();
        }

        void RunTest()
        {
            DateTime dtStart = DateTime.Now;
            try
            {
                PGHost pg = workStage.DicConnect2PGLink[Tag];
                DataTable dtGamma = pg.DataSetPGPatternList.Tables["Gamma"];
                LogStorage.Logs.Add(LogLevel.INFO, $"{Tag} 白平衡开始 {pg.strPanelID}");
                PGHost.ClearGammaPreResult(dtGamma);
                LoadVoltageFile(pg);
                bOCP = false;

                bool bOK = pg.Power_on();
                string failName = string.Empty;
                if (bOK)
                {
                    AskFlexAngle(pg);
                    foreach (DataRow row in dtGamma.Rows)
                    {
                        if (!GetBool(row, "CHECK")) continue;
                        if (!AdjustRow(pg, row))
                        {
                            bOK = false;
                            if (failName == string.Empty) failName = row["Name"].ToString();
                        }
                        if (bOCP)
                        {
                            LogStorage.Logs.Add(LogLevel.ERROR, $"{Tag} OCP,白平衡中止");
                            break;
                        }
                    }
                }
                // Rows left untested (power-on failure, OCP) count as failed.
                foreach (DataRow row in dtGamma.Rows)
                {
                    if (GetBool(row, "CHECK") && !GetBool(row, "bChecked"))
                    {
                        bOK = false;
                        if (failName == string.Empty) failName = row["Name"].ToString();
                    }
                }
                // Powered off before saving: SaveStatisticsInfo, SaveDFS and WorkStage's report
                // take this panel's end time from dtPowerOFF.
                pg.Power_off();

                // SaveDFS judges the rows and replaces the pass grade with the grade of the first
                // defect code found (it never replaces "R", left by a skipped panel).
                pg.strTestResult = pg.DataSetPGPatternList.DefectCodes[0];
                pg.SaveStatisticsInfo(bOK ? enumCHKType.enumChkOK : enumCHKType.enumChkFail);
                pg.SaveDFS();
                pg.SaveResultCSV();
                pg.GammaLogAddRow(pg.strPanelID, Tag, dtStart, DateTime.Now, bOK, failName);
                string strErr = string.Empty;
                WorkStage.EQErrorCode errCode = bOCP ? WorkStage.EQErrorCode.ErrorOCP : WorkStage.EQErrorCode.ErrorCommon;
                if (pg.BalanceFailWarning(!bOK, ref strErr, ref errCode))
                    workStage.SendAlarm(Convert.ToByte(errCode), strErr);
                lock (voltageLock)
                {
                    dtVoltageXML.SaveDt2XML();
                }
                LogStorage.Logs.Add(LogLevel.INFO, $"{Tag} 白平衡结束 {pg.strPanelID} 结果 {pg.strTestResult} 调节{(bOK ? "成功" : "失败")}");
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, Tag + " " + ex.Message + ex.StackTrace);
            }
            finally
            {
                m_EventEndFlag.Set();
            }
        }

        /// <summary>
        /// Until a recipe download imports them, no learned voltages are in memory: then those of
        /// the PG's recipe are loaded (its .XMLVoltage file, made from the recipe if missing).
        /// </summary>
        static void LoadVoltageFile(PGHost pg)
        {
            lock (voltageLock)
            {
                if (dtVoltageXML.dtVoltage.Rows.Count == 0 && pg.glXMLPatternsListFileName != string.Empty)
                    dtVoltageXML = new DTVoltage(Path.ChangeExtension(pg.glXMLPatternsListFileName, "XMLVoltage"));
            }
        }

        /// <summary>
        /// Asks the EQ to turn the flex analyser to the recipe's angle and waits for its answer.
        /// </summary>
        void AskFlexAngle(PGHost pg)
        {
            byte angle = 30;
            switch (pg.DataSetPGPatternList.FlexInstAngel)
            {
                case DataSetRecipe.InstAngel.Angel45: angle = 45; break;
                case DataSetRecipe.InstAngel.Angel60: angle = 60; break;
            }
            try
            {
                workStage.EQ.SendFlexInstAngel2EQ_WaitAck(angle, Tag);
                LogStorage.Logs.Add(LogLevel.INFO, $"{Tag} 侧视色分仪角度 {angle}");
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.ERROR, Tag + " " + ex.Message);
            }
        }

        /// <summary>
        /// Tests one Gamma row and fills its result columns. True when it ends inside its limits.
        /// </summary>
        bool AdjustRow(PGHost pg, DataRow row)
        {
            DateTime rowStart = DateTime.Now;
            string name = row["Name"].ToString();
            row["StartTime"] = rowStart.ToString("yyyy-MM-dd HH:mm:ss");
            row["bChecked"] = Boolean.TrueString;

            PGDriver.BalanceColor color;
            if (!Enum.TryParse(row["CHECKType"].ToString(), true, out color))
                color = PGDriver.BalanceColor.WHITE;
            float[] v = Limit(StartVoltage(pg, row, name, color));
            PutVoltage(row, "BeforeVoltage", v);

            bool bRead = false;
            double[] m = new double[3];
            int adj = 0;
            if (!pg.Pattern_select(name, false))
            {
                LogStorage.Logs.Add(LogLevel.ERROR, $"{Tag} 选择图片 {name} 失败");
            }
            else
            {
                bRead = Measure(pg, v, out m);
                if (bRead)
                {
                    PutLxy(row, "Before", m);
                }
                double[] f;
                if (Read(flexInst, out f))
                {
                    PutLxy(row, "BeforeFlex", f);
                }
                row["BeforeCurrent"] = pg.GetCurrent().ToString();
                // Pre-check: the analyser reads and the panel lights.
                bRead = bRead && m[2] > 0;
                row["PreCheck_Result"] = bRead.ToString();

                if (bRead)
                {
                    switch (color)
                    {
                        case PGDriver.BalanceColor.RED: bRead = AdjustOne(pg, row, 0, v, ref m, ref adj); break;
                        case PGDriver.BalanceColor.GREEN: bRead = AdjustOne(pg, row, 1, v, ref m, ref adj); break;
                        case PGDriver.BalanceColor.BLUE: bRead = AdjustOne(pg, row, 2, v, ref m, ref adj); break;
                        default: bRead = AdjustWhite(pg, row, v, ref m, ref adj); break;
                    }
                }
                if (bRead)
                {
                    PutLxy(row, "Result", m);
                }
                if (Read(flexInst, out f))
                {
                    PutLxy(row, "Flex", f);
                }
                row["EndCurrent"] = pg.GetCurrent().ToString();
            }
            if (pg.bOCP) bOCP = true;
            bool ok = bRead && !bOCP && InRange(row, m);

            PutVoltage(row, "Voltage", v);
            row["AdjCnt"] = adj;
            row["CostTime"] = (DateTime.Now - rowStart).TotalSeconds.ToString("F2");
            row["OCP_Result"] = (!bOCP).ToString();
            row["SUCCESSED"] = ok;
            if (ok)
            {
                int okCnt = 0;
                lock (voltageLock)
                {
                    dtVoltageXML.UpdateNewVoltage2File(name, new SRGBVoltageData(v[0], v[1], v[2]), ref okCnt);
                }
            }
            LogStorage.Logs.Add(LogLevel.INFO, $"{Tag} {name} {(ok ? "调节成功" : "调节失败")} 次数{adj} L={m[2]:F3} x={m[0]:F4} y={m[1]:F4} 电压(RGB) {v[0]:F3},{v[1]:F3},{v[2]:F3}");
            return ok;
        }

        /// <summary>
        /// Learned voltages, else the row's BeforeVoltage, else the pattern file's voltages.
        /// </summary>
        static float[] StartVoltage(PGHost pg, DataRow row, string name, PGDriver.BalanceColor color)
        {
            SRGBVoltageData learned;
            lock (voltageLock)
            {
                learned = dtVoltageXML.Get1stRGB(name);
            }
            float[] v = { learned.dbR, learned.dbG, learned.dbB };
            if (v.Any(x => x > 0)) return v;
            float r, g, b;
            if (float.TryParse(row["BeforeVoltage R"].ToString(), out r) &&
                float.TryParse(row["BeforeVoltage G"].ToString(), out g) &&
                float.TryParse(row["BeforeVoltage B"].ToString(), out b))
                return new float[] { r, g, b };
            float[] pv = new float[10];
            PGDriver.GetPatternRGBVoltage(pg.PatternDirectory + "\\" + name + ".Pattern", ref pv, color);
            return new float[] { pv[0], pv[1], pv[2] };
        }

        /// <summary>
        /// WHITE/RGB: first L is brought within 20 % of its target with all three voltages scaled
        /// together; then damped Newton steps on (X, Y, Z) against R/G/B. The 3x3 sensitivity is
        /// measured with a small step on each channel and then kept up to date from each step's
        /// result (Broyden); it is measured again when a step does not bring the reading closer.
        /// </summary>
        bool AdjustWhite(PGHost pg, DataRow row, float[] v, ref double[] m, ref int adj)
        {
            double Lt = Target(row, "Target-Lv", "Lv Min", "Lv Max", m[2]);
            double[] T = ToXYZ(Target(row, "Target-X", "X Min", "X Max", m[0]),
                               Target(row, "Target-Y", "Y Min", "Y Max", m[1]), Lt);
            if (!ScaleToL(pg, v, -1, Lt, mm => InRange(row, mm) || Math.Abs(mm[2] / Lt - 1) < 0.2, ref m, ref adj))
                return false;
            double[] F = ToXYZ(m[0], m[1], m[2]);
            double[,] J = null;
            bool bFresh = false;
            while (!InRange(row, m) && adj < MaxAdjCnt && !pg.bOCP)
            {
                if (J == null)
                {
                    J = Probe(pg, v, F, ref adj);
                    if (J == null) return false;
                    bFresh = true;
                }
                double[] d = Solve(J, new double[] { T[0] - F[0], T[1] - F[1], T[2] - F[2] });
                if (d == null)
                {
                    if (bFresh) break;
                    J = null;
                    continue;
                }
                double big = Math.Max(Math.Abs(d[0]), Math.Max(Math.Abs(d[1]), Math.Abs(d[2])));
                double k = big > MaxStep ? MaxStep / big : 1.0;
                float[] vNew = Limit(new float[] { (float)(v[0] + k * d[0]), (float)(v[1] + k * d[1]), (float)(v[2] + k * d[2]) });
                if (vNew.SequenceEqual(v)) break;   // held at the voltage limits
                double[] mNew;
                adj++;
                if (!Measure(pg, vNew, out mNew)) return false;
                double[] FNew = ToXYZ(mNew[0], mNew[1], mNew[2]);
                double[] dv = { vNew[0] - v[0], vNew[1] - v[1], vNew[2] - v[2] };
                double dd = dv[0] * dv[0] + dv[1] * dv[1] + dv[2] * dv[2];
                for (int i = 0; i < 3; i++)
                {
                    double r = FNew[i] - F[i] - (J[i, 0] * dv[0] + J[i, 1] * dv[1] + J[i, 2] * dv[2]);
                    for (int j = 0; j < 3; j++)
                        J[i, j] += r * dv[j] / dd;
                }
                bFresh = false;
                if (Distance(T, FNew) >= Distance(T, F)) J = null;
                LogStorage.Logs.Add(LogLevel.DEBUG, $"{Tag} 调节{adj} 电压 {vNew[0]:F3},{vNew[1]:F3},{vNew[2]:F3} L={mNew[2]:F3} x={mNew[0]:F4} y={mNew[1]:F4}");
                Array.Copy(vNew, v, 3);
                m = mNew;
                F = FNew;
            }
            return true;
        }

        /// <summary>
        /// Sensitivity of (X, Y, Z) to each voltage from one small step per channel; the base
        /// voltages are set again afterwards. Null when a reading fails.
        /// </summary>
        double[,] Probe(PGHost pg, float[] v, double[] F, ref int adj)
        {
            double[,] J = new double[3, 3];
            for (int c = 0; c < 3; c++)
            {
                float[] vp = (float[])v.Clone();
                vp[c] = v[c] + ProbeStep <= MaxVoltage ? v[c] + ProbeStep : v[c] - ProbeStep;
                vp = Limit(vp);
                double[] mp;
                adj++;
                if (!Measure(pg, vp, out mp)) return null;
                double[] Fp = ToXYZ(mp[0], mp[1], mp[2]);
                for (int i = 0; i < 3; i++)
                    J[i, c] = (Fp[i] - F[i]) / (vp[c] - v[c]);
            }
            SetVoltage(pg, v);
            return J;
        }

        /// <summary>
        /// RED/GREEN/BLUE: only that channel, towards the target L.
        /// </summary>
        bool AdjustOne(PGHost pg, DataRow row, int c, float[] v, ref double[] m, ref int adj)
        {
            double Lt = Target(row, "Target-Lv", "Lv Min", "Lv Max", m[2]);
            return ScaleToL(pg, v, c, Lt, mm => LvInRange(row, mm[2]), ref m, ref adj);
        }

        /// <summary>
        /// Brings L towards Lt by multiplying the voltage of channel c (of all three when c &lt; 0)
        /// by one factor: secant steps on log L against log voltage, at most 2x per step, until
        /// done says so or the tries run out.
        /// </summary>
        bool ScaleToL(PGHost pg, float[] v, int c, double Lt, Func<double[], bool> done, ref double[] m, ref int adj)
        {
            double slope = 1;   // d(log L)/d(log V), until measured
            while (!done(m) && adj < MaxAdjCnt && !pg.bOCP)
            {
                double lk = m[2] > 0 ? Math.Log(Lt / m[2]) / slope : MaxLogStep;
                double k = Math.Exp(Math.Max(-MaxLogStep, Math.Min(MaxLogStep, lk)));
                float[] vNew = Limit(v.Select((x, i) => c >= 0 && i != c ? x : (x > 0 ? (float)(x * k) : (c >= 0 ? ProbeStep : 0f))).ToArray());
                if (vNew.SequenceEqual(v)) break;   // held at the voltage limits
                double[] mNew;
                adj++;
                if (!Measure(pg, vNew, out mNew)) return false;
                LogStorage.Logs.Add(LogLevel.DEBUG, $"{Tag} 调节{adj} 电压 {vNew[0]:F3},{vNew[1]:F3},{vNew[2]:F3} L={mNew[2]:F3} x={mNew[0]:F4} y={mNew[1]:F4}");
                double s0 = c >= 0 ? v[c] : v.Sum(), s1 = c >= 0 ? vNew[c] : vNew.Sum();
                if (m[2] > 0 && mNew[2] > 0 && s0 > 0 && s1 != s0)
                {
                    double sl = Math.Log(mNew[2] / m[2]) / Math.Log(s1 / s0);
                    if (sl > 0.1) slope = sl;
                }
                Array.Copy(vNew, v, 3);
                m = mNew;
            }
            return true;
        }

        /// <summary>
        /// The row's target, or the middle of its Min-Max when the target is unset or outside
        /// them, or the present reading when neither is set.
        /// </summary>
        static double Target(DataRow row, string target, string min, string max, double now)
        {
            double t = GetDouble(row, target), lo = GetDouble(row, min), hi = GetDouble(row, max);
            bool bRange = hi > lo;
            if (t > 0 && (!bRange || (t >= lo && t <= hi))) return t;
            if (bRange) return (lo + hi) / 2;
            return now;
        }

        static bool LvInRange(DataRow row, double L)
        {
            return !GetBool(row, "bChkLv") || (L >= GetDouble(row, "Lv Min") && L <= GetDouble(row, "Lv Max"));
        }

        /// <summary>
        /// m = {x, y, L}; the same inclusive limits PGHost judges with.
        /// </summary>
        static bool InRange(DataRow row, double[] m)
        {
            bool xyOK = !GetBool(row, "bChkXY") ||
                (m[0] >= GetDouble(row, "X Min") && m[0] <= GetDouble(row, "X Max") &&
                 m[1] >= GetDouble(row, "Y Min") && m[1] <= GetDouble(row, "Y Max"));
            return xyOK && LvInRange(row, m[2]);
        }

        void SetVoltage(PGHost pg, float[] v)
        {
            if (!pg.Set_RGB_V(v[0], v[1], v[2]))
                LogStorage.Logs.Add(LogLevel.WARN, $"{Tag} 设置电压 {v[0]:F3},{v[1]:F3},{v[2]:F3} 失败");
            Thread.Sleep(FormMain.configvalue.OtherChangePICDelay);
        }

        /// <summary>
        /// Sets the voltages, waits, and reads the main analyser.
        /// </summary>
        bool Measure(PGHost pg, float[] v, out double[] m)
        {
            SetVoltage(pg, v);
            bool ok = Read(mainInst, out m);
            if (!ok) LogStorage.Logs.Add(LogLevel.ERROR, $"{Tag} 色分仪读取失败");
            return ok;
        }

        /// <summary>
        /// One reading as {x, y, L}, rounded as it is stored in the row.
        /// </summary>
        static bool Read(CAnalyseDevice inst, out double[] m)
        {
            m = new double[3];
            if (inst == null) return false;
            double[] Lxy = new double[3];
            if (!inst.ReadLxy(ref Lxy) || Lxy == null || Lxy.Length < 3) return false;
            m[0] = Math.Round(Lxy[0], 4);
            m[1] = Math.Round(Lxy[1], 4);
            m[2] = Math.Round(Lxy[2], 3);
            return true;
        }

        static float[] Limit(float[] v)
        {
            return v.Select(x => (float)Math.Round(Math.Max(MinVoltage, Math.Min(MaxVoltage, x)), 3)).ToArray();
        }

        static double[] ToXYZ(double x, double y, double L)
        {
            if (y <= 0 || L <= 0) return new double[3];
            return new double[] { x / y * L, L, (1 - x - y) / y * L };
        }

        /// <summary>
        /// Distance of a reading from the target, relative to the target luminance.
        /// </summary>
        static double Distance(double[] T, double[] F)
        {
            return (Math.Abs(T[0] - F[0]) + Math.Abs(T[1] - F[1]) + Math.Abs(T[2] - F[2])) / Math.Max(T[1], 1e-6);
        }

        /// <summary>
        /// Solves J d = e (Cramer's rule); null when J is singular.
        /// </summary>
        static double[] Solve(double[,] J, double[] e)
        {
            double det = Det(J, -1, null);
            double scale = 0;
            foreach (double a in J) scale = Math.Max(scale, Math.Abs(a));
            if (Math.Abs(det) <= 1e-9 * scale * scale * scale) return null;
            return new double[] { Det(J, 0, e) / det, Det(J, 1, e) / det, Det(J, 2, e) / det };
        }

        /// <summary>
        /// Determinant of J, with column col replaced by e when col >= 0.
        /// </summary>
        static double Det(double[,] J, int col, double[] e)
        {
            Func<int, int, double> a = (i, j) => j == col ? e[i] : J[i, j];
            return a(0, 0) * (a(1, 1) * a(2, 2) - a(1, 2) * a(2, 1))
                 - a(0, 1) * (a(1, 0) * a(2, 2) - a(1, 2) * a(2, 0))
                 + a(0, 2) * (a(1, 0) * a(2, 1) - a(1, 1) * a(2, 0));
        }

        static double GetDouble(DataRow row, string col)
        {
            double d;
            double.TryParse(row[col].ToString(), out d);
            return d;
        }

        /// <summary>
        /// The row's "&lt;prefix&gt; L", "LX", "LY" columns from a reading {x, y, L}
        /// </summary>
        static void PutLxy(DataRow row, string prefix, double[] m)
        {
            row[prefix + " L"] = m[2].ToString("F3");
            row[prefix + " LX"] = m[0].ToString("F4");
            row[prefix + " LY"] = m[1].ToString("F4");
        }

        static void PutVoltage(DataRow row, string prefix, float[] v)
        {
            row[prefix + " R"] = v[0].ToString("F3");
            row[prefix + " G"] = v[1].ToString("F3");
            row[prefix + " B"] = v[2].ToString("F3");
        }

        static bool GetBool(DataRow row, string col)
        {
            bool b;
            bool.TryParse(row[col].ToString(), out b);
            return b;
        }
    }
}
