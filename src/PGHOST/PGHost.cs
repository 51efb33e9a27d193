/*
 * Drives one pattern generator (PG) for a gamma station and exports its results. A recipe XML is
 * loaded into DataSetPGPatternList. The device is then connected, given the recipe by Download,
 * switched between patterns with per-pattern RGB voltages, and watched through power and OCP
 * events that can cut its output. After a test, ImportData turns the Gamma table into a
 * customer-specific DFS table through name-pair maps built by InitDic, grading rows from the
 * DefectCode table; SaveDFS writes that table and SaveJNCDCode reads it back. The gamma logs,
 * voltage cache, DFS maps, KValue and stage failure counts are static, so all instances share
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms.DataVisualization.Charting;
using System.Runtime.InteropServices;
using System.Collections.Concurrent;
using System.IO;
using System.Xml.Linq;
using CommonLib;
using LOG = CommonLib.LOG;
using EQHost;
using pgdriver;
using PG_SERVER2.Properties;
using PG_SERVER2.MES;
using PG_SERVER2.EDITOR;

namespace PG_SERVER2.PGHOST
{
    /// <summary>
    /// Each instance drives one device named by TagName. The third character of TagName selects the
    /// JNCD offset position, and "-1" or "-2" in it selects the left or right stage counter, so
    /// tags follow the "1-1" form that NewPGHost uses by default.
    /// </summary>
    public class PGHost : PGDriver, IDisposable
    {
        public EventHandler<LOG.LogEventArgs> EventLogMsg;
        /// <summary>
        /// Customer key, such as V2, V3 or t4, copied from the configuration by InitDic. It picks
        /// the DFS field list in SaveDFS and the numbering column in ReNum, so it is empty until
        /// InitDic has run.
        /// </summary>
        string customer = string.Empty;
        /// <summary>
        /// Cache behind DicPriorities. Null means the map is rebuilt from the DefectCode table on
        /// its next read; LoadPGPatternList sets it to null for each new recipe.
        /// </summary>
        Dictionary<string, string> mDicPriorities = null;
        private GammaIniFile StageIDIni = new GammaIniFile();
        /// <summary>
        /// 随机失败工位
        /// </summary>
        public string strFailName = string.Empty;
        /// <summary>
        /// PG连续失败计数
        /// </summary>
        public int PGFailCnt { get; private set; } = 0;
        /// <summary>
        /// 左工位连续失败计数
        /// </summary>
        public static int LeftStageFailCnt { get; private set; } = 0;
        /// <summary>
        /// 右工位连续失败计数
        /// </summary>
        public static int RightStageFailCnt { get; private set; } = 0;
        /// <summary>
        /// 随机失败计数
        /// </summary>
        public List<int> ListRandomFail = new List<int>();
        private string strMacAddress = string.Empty;
        /// <summary>
        /// Raised after a successful connect or power-on, after each close and power-off, after a
        /// successful pattern selection, after the local DFS save, and at the end of every download
        /// attempt, so listeners can refresh their view of the device.
        /// </summary>
        public event EventHandler EventDoAction;
        /// <summary>
        /// 当前测试图片
        /// </summary>
        public string CurrentPattern = string.Empty;
        /// <summary>
        /// PG编号
        /// </summary>
        public string TagName = string.Empty;
        /// <summary>
        /// 全局XML图片配方文件的名字
        /// </summary>
        public string glXMLPatternsListFileName { get; private set; } = string.Empty;
        /// <summary>
        /// PG图片数据库
        /// </summary>
        public DataSetRecipe DataSetPGPatternList = new DataSetRecipe();
        public event EventHandler<EventArgs> EventConnectStageChange;
        /// <summary>
        /// 手动测试
        /// </summary>
        public bool bManualTest = false;

        /// <summary>
        /// 空白字段(非工程模式)
        /// </summary>
        private String[] EmptyField = null;

        /// <summary>
        /// AFT-only subset of the DFS field list, rebuilt together with EmptyField on every SaveDFS
        /// call.
        /// </summary>
        private String[] AftEmptyField = null;

        /// <summary>
        /// Replaced with a fresh packet on every SaveJNCDCode call and filled there with the cell
        /// ID and four pattern readings.
        /// </summary>
        public PG_SERVER2.MES.DFS.PACKET_JNCD packJNCD = new MES.DFS.PACKET_JNCD(1);
        static string PG_PIN_DEF_FILE_EXAMPLE = "Pattern.EXAMPLE.xml";
        static string strOledDefName = "OLEDDef.xml";
        public static string strMtpPath = ".\\mtp\\";
        /// <summary>
        /// Number of consecutive power updates in which channel 3 or 4 drew more than
        /// OCPThreashold. PGHost_EventPowerUpdate sets it back to zero on any update within the
        /// limit.
        /// </summary>
        private int nOCPCnt = 0;
        /// <summary>
        /// Shared by all instances: each constructor raises it and the finalizer lowers it.
        /// </summary>
        private static int RefCount = 0;

        /// <summary>
        /// Set by either OCP event handler or by the current check in PGHost_EventPowerUpdate.
        /// OnEventOCPUpdate also clears it when every OCP word is zero, and Power_on clears it
        /// before resetting the device OCP. GetOutputState reports output only while it is false.
        /// </summary>
        public bool bOCP { get; set; } = false;
        /// <summary>
        /// The value "R" is special: while it is held, GetErrCode returns no codes and ReGrade
        /// leaves the value unchanged. Otherwise ReGrade overwrites it with the grade of the
        /// highest-priority code it finds.
        /// </summary>
        public string strTestResult = string.Empty;
        /// <summary>
        /// Panel identifier. It is put into DFS paths through EncodeFilePath, written into any
        /// PANEL_ID column, sent with the DV report and placed in result CSV names.
        /// </summary>
        public string strPanelID = string.Empty;
        public string strProductID = string.Empty;
        /// <summary>
        /// Tracks the last power command. It takes the result of base.Power_on, and the negation of
        /// the base.Power_off result, so a failed power-off leaves it true.
        /// </summary>
        public bool bPower_On { get; private set; } = false;

        /// <summary>
        /// Both get and set call straight through to the base read and write methods, with nothing
        /// cached here. CheckCRC32OK compares the read value against CalcCRC32Value before each
        /// power-on.
        /// </summary>
        public uint RecipeCRC32
        {
            get { return base.ReadRecipeCRC32(); }
            set { base.WriteRecipeCRC32(value); }
        }

        /// <summary>
        /// Calls through to the base on every access. Download writes the recipe file name, without
        /// directory or extension, through WriteRecipeName.
        /// </summary>
        public string RecipeName
        {
            get { return base.ReadRecipeName(); }
            set { base.WriteRecipeName(value); }
        }

        /// <summary>
        /// Expands $TOKEN$ placeholders in a configured path template from the configured IPs, the
        /// given time and the cell ID. $CELLID5$, $CELLID8$ and $CELLID13$ take the first 5, 8 and
        /// 13 characters of the untrimmed cell ID, and only when it has at least 13 characters. For
        /// the cell AB12345678901XYZ they become AB123, AB123456 and AB12345678901. A leftover "$",
        /// from a short cell ID or an unknown token, is logged as an error, but the string is still
        /// returned.
        /// </summary>
        public static string EncodeFilePath(string strSrc, ConfigValue cfg, DateTime dateTime, string strCELLID)
        {
            string strYYYY = dateTime.ToString("yyyy");//年，
            string strMM = dateTime.ToString("MM");
            string strDD = dateTime.ToString("dd");
            string strHHMMSS = dateTime.ToString("HHmmss");
            string strETCIP = cfg.strHOSTIP;//Client Ip address.
            string strEQIP = cfg.strEQIP;
            // The station-name token is a fixed text here and does not come from the
            // configuration.
            string strStationName = "Gamma";
            StringBuilder sb = new StringBuilder(strSrc);
            sb.Replace("$EQ_IP$", strEQIP);
            sb.Replace("$HOST_IP$", strETCIP);
            sb.Replace("$YYYY$", strYYYY);
            sb.Replace("$MM$", strMM);
            sb.Replace("$DD$", strDD);
            sb.Replace("$CELLID$", strCELLID.Trim());
            if (strCELLID.Length >= 13)
            {
                sb.Replace("$CELLID5$", strCELLID.Substring(0, 5));
                sb.Replace("$CELLID8$", strCELLID.Substring(0, 8));
                sb.Replace("$CELLID13$", strCELLID.Substring(0, 13));
            }
            sb.Replace("$HHMMSS$", strHHMMSS);
            sb.Replace("$STATIONNAME$", strStationName);
            string strDes = sb.ToString();
            if (strDes.Contains("$"))
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, strDes + "路径配置错误!");
            }
            return strDes;
        }

        private bool disposedValue = false;

        /// <summary>
        /// Starts signaled, so a wait made before the first download returns at once.
        /// </summary>
        public ManualResetEvent m_EventEndFlag = new ManualResetEvent(true);

        /// <summary>
        /// Hooks the device's OCP, OCP/OVP, power and property-change events to the handlers below.
        /// It then points the shared gamma log tables at their file and loads any that are not
        /// loaded yet.
        /// </summary>
        public PGHost()
        {
            RefCount++;
            EventOCPUpdate2 += OnEventOCPUpdate;
            EventOCPUpdate_6902 += PGHost_EventOCPUpdate_6902;
            EventPowerUpdate += PGHost_EventPowerUpdate;
            PropertyChanged += PGHost_PropertyChanged;
            InitGammaLog();
        }

        /// <summary>
        /// Handles the per-channel OCP/OVP status update. Any channel whose ERRORSTATUS is nonzero
        /// sets bOCP and logs its 1-based channel number, with voltage and current to three
        /// decimals. This handler only sets bOCP; clearing it is left to OnEventOCPUpdate and
        /// Power_on.
        /// </summary>
        private void PGHost_EventOCPUpdate_6902(object sender, EventArgs e)
        {
            OCPEvent6902Args eventArgs = e as OCPEvent6902Args;
            var arr = eventArgs.nOCPOVPUpdate2;
            for (int i = 0; i < arr.Count(); i++)
            {
                if (arr[i].ERRORSTATUS != 0)
                {
                    bOCP = true;
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, $"{i + 1}通道{arr[i].ERRORSTATUS},电压{arr[i].Voltage.ToString("F3")},电流{arr[i].current.ToString("F3")}");
                }
            }
        }

        /// <summary>
        /// When the Pattern property changes, reads the OCP current limit for the new pattern from
        /// the OCPCurrent cell of the PGPattern row at the same index, so PGPattern rows must be in
        /// device pattern order. An index beyond the table leaves the previous limit in place.
        /// </summary>
        private void PGHost_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Pattern))
            {
                var dt = DataSetPGPatternList.Tables["PGPattern"];
                lock (dt.Rows.SyncRoot)
                {
                    if (Pattern < dt.Rows.Count)
                    {
                        lock (OCPThreashold)
                        {
                            // float.Parse throws on an empty or non-numeric OCPCurrent cell; the
                            // limit then keeps its old value because the assignment never happens.
                            var sOCP = dt.Rows[(int)Pattern]["OCPCurrent"].ToString();
                            OCPThreashold = float.Parse(sOCP);
                            var patternName = PatternNames[(int)Pattern];
                            LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, $"{patternName}设定OCP电流值为{((float)OCPThreashold).ToString("F3")}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on each power reading. The absolute currents of channels 3 and 4 are compared with
        /// a snapshot of OCPThreashold. More than three consecutive readings over it, so the fourth
        /// in a row, set bOCP and switch the output off. Example: with a limit of 0.5, readings of
        /// 0.6, 0.7, 0.6 and 0.8 bring the counter to 4 on the last one and Power_off runs; a
        /// reading of 0.4 in between would have reset it to 0.
        /// </summary>
        private void PGHost_EventPowerUpdate(object sender, EventArgs e)
        {
            bool bcheckOCPCurr = false;
            float fymz = 0;
            float fcurrent = 0;
            lock (OCPThreashold)
            {
                // The limit is read under the same lock that PGHost_PropertyChanged holds when it
                // replaces it. It is copied by parsing its text, which accepts both the initial
                // int and the float values stored later.
                fymz = float.Parse(OCPThreashold.ToString());
            }
            //OLED bit3,4 Current
            for (int i = 3; i < 5; i++)
            {
                fcurrent = Math.Abs(this.powerInfo.vol_cur[i].Current);
                if (fcurrent > fymz)
                {
                    bcheckOCPCurr = true;
                    break;
                }
            }
            // The counter is not reset after a trip, so while readings stay high, each further
            // update trips again.
            nOCPCnt = bcheckOCPCurr ? nOCPCnt + 1 : 0;
            if (nOCPCnt > 3)
            {
                bOCP = true;
                LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, $"{PatternNames[(int)Pattern]}电流为{fcurrent.ToString("F3")}超过设定的OCP电流值{fymz.ToString("F3")},关断输出");
                Power_off();
            }
        }

        /// <summary>
        /// Points both shared log tables at GammaLogFileName, gives dtGammaLog the shared file
        /// lock, and loads each table only while its bLoaded flag is false. The static lock
        /// serializes this across instances constructed at the same time.
        /// </summary>
        private void InitGammaLog()
        {
            lock (objStaticFileLock)
            {
                dtGammaSumLog.GammaLogFileName = GammaLogFileName;
                dtGammaLog.FileLock = objStaticFileLock;
                dtGammaLog.GammaLogFileName = GammaLogFileName;
                if (!dtGammaSumLog.bLoaded)
                {
                    dtGammaSumLog.Load();
                }
                if (!dtGammaLog.bLoaded)
                {
                    dtGammaLog.Load();
                }
            }
        }

        /// <summary>
        /// Lowers the shared RefCount, then releases through Dispose(false).
        /// </summary>
        ~PGHost()
        {
            RefCount--;
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Reads the device configuration file named by DeviceGetLocalCfgFileName and returns, in
        /// document order, the text of the first LanIP child of each element under every Items
        /// element. A missing file shows a message box, logs an error and gives an empty array. A
        /// parse error is logged, and the addresses gathered before it are returned. The file name
        /// comes from a temporary PGHost, whose construction also hooks events and raises RefCount.
        /// </summary>
        public string[] LoadIPInfo()
        {
            List<string> listIP = new List<string>();
            PGHost pg = new PGHost();
            pg.DeviceGetLocalCfgFileName(out string ngiConfigFileName);
            IEnumerable<XElement> IpQuery;
            try
            {
                if (!File.Exists(ngiConfigFileName))
                {
                    System.Windows.Forms.MessageBox.Show(ngiConfigFileName + "不存在!");
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, ngiConfigFileName + "不存在!");
                }
                else
                {
                    XDocument doc = XDocument.Load(ngiConfigFileName);
                    IpQuery = from p in doc.Descendants("Items")
                              select p;
                    listIP.Clear();
                    foreach (var p in IpQuery)
                    {
                        var items = from q in p.Elements()
                                    select q;
                        foreach (var q in items)
                        {
                            foreach (XElement xp in q.Elements())
                            {
                                if (xp.Name == "LanIP")
                                {
                                    listIP.Add(xp.Value);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, e.Message + "\n" + e.StackTrace);
            }

            return listIP.ToArray();
        }

        /// <summary>
        /// 1、加载PatternList图片文件；
        /// 2、下载相应文件到PG服务器；
        /// 3、得到CRC32.
        /// </summary>
        /// <param name="XmlRecipeFileName"></param>
        public void Download(string XmlRecipeFileName)
        {
            // Runs on a background thread. m_EventEndFlag is reset before the thread starts and set
            // in finally, so a waiter resumes after success, failure or exception alike;
            // EventDoAction also fires in every case.
            m_EventEndFlag.Reset();
            // Takes the recipe name and pattern directory from the file path and connects first if
            // needed. It then writes the recipe name to the device and hands the PGPattern table
            // and the directory to SavePattern.
            Thread t = new Thread(new ThreadStart(() =>
            {
                try
                {
                    string strPatternDirectory = Path.GetDirectoryName(XmlRecipeFileName);
                    string RecipeName = Path.GetFileNameWithoutExtension(XmlRecipeFileName);
                    if (!bConnect) Initial();
                    if (bConnect)
                    {
                        WriteRecipeName(RecipeName);
                        SavePattern(DataSetPGPatternList.Tables["PGPattern"], strPatternDirectory);
                        LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, this.TagName + "Recipe下载完成" + XmlRecipeFileName);
                    }
                    else
                    {
                        // OnProgressChange receives -1 when the device could not be connected, so
                        // progress listeners see the download end without success.
                        OnProgressChange(this, -1);
                        LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, this.TagName + "PG  没有连接" + XmlRecipeFileName + "无法下载!");
                    }
                }
                catch (Exception exp)
                {
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, exp.ToString());
                }
                finally
                {
                    m_EventEndFlag.Set();
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, this.TagName + "下载线程退出!");
                    EventDoAction?.Invoke(this, new EventArgs());
                }
            }));
            // A background thread does not keep the process alive, so a download still running at
            // exit is abandoned.
            t.IsBackground = true;
            t.Name = this.TagName + "下载线程";
            t.Start();
        }

        /// <summary>
        /// Maps the device's current pattern to its position in a station's pattern list by
        /// comparing names. -1 means the current pattern is not in that station's table. Pattern
        /// must be a valid index into PatternNames.
        /// </summary>
        public int GetCurrentPatternIndexByClientID(int stationID)
        {
            int CurrentIndex = -1;
            string strCurPatternName = this.PatternNames[(int)this.Pattern];
            string[] strPatternName = GetPatternNamesByClientID(stationID);
            for (uint i = 0; i < strPatternName.Count(); i++)
            {
                if (strCurPatternName == strPatternName[i])
                {
                    CurrentIndex = (int)i;
                    break;
                }
            }
            return CurrentIndex;
        }

        /// <summary>
        /// Steps to the next pattern in the station's list and wraps around. With 5 names and the
        /// current one at position 4, (4+1)%5 selects position 0. When the current pattern is not
        /// in the list, the index starts from -1, so position 0 is chosen. An empty list returns
        /// false without selecting anything.
        /// </summary>
        public bool Pattern_next(int stationID)
        {
            int PatternIndex = GetCurrentPatternIndexByClientID(stationID);
            string[] strPatternName = GetPatternNamesByClientID(stationID);
            int Count = strPatternName.Count();
            if (Count <= 0) return false;
            PatternIndex += 1;
            PatternIndex = PatternIndex % Count;
            return Pattern_select(stationID, PatternIndex);
        }

        /// <summary>
        /// Steps back and wraps around; adding Count before the modulo keeps the index
        /// non-negative. From position 0 of 5, (-1+5)%5 gives 4. A current pattern missing from the
        /// list starts at -1, which for 5 names lands on position 3.
        /// </summary>
        public bool Pattern_pre(int stationID)
        {
            int PatternIndex = GetCurrentPatternIndexByClientID(stationID);
            string[] strPatternName = GetPatternNamesByClientID(stationID);
            int Count = strPatternName.Count();
            if (Count <= 0) return false;
            PatternIndex -= 1;
            PatternIndex = (PatternIndex + Count) % Count;
            return Pattern_select(stationID, PatternIndex);
        }

        /// <summary>
        /// Selects by position within the station's list, then passes the name to the name-based
        /// overload with voltage adjustment on. The device index therefore comes from the PGPattern
        /// table, not from this position.
        /// </summary>
        public bool Pattern_select(int stationID, int PatternIndex)
        {
            if (!bConnect) return false;
            string[] strPatternName = GetPatternNamesByClientID(stationID);
            if (PatternIndex < 0) return false;
            if (PatternIndex >= strPatternName.Count())
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, "Pattern NO超范围");
                return false;
            }
            return Pattern_select(strPatternName[PatternIndex], true);
        }

        /// <summary>
        /// Sliding-window failure check. Each entry in ListRandomFail is a countdown: every call
        /// first decrements all entries and drops those that reach 0, and a failure then adds an
        /// entry of RandomFailSampleMaxCnt. When the list holds RandomFailThreashold entries, the
        /// code becomes ErrorRandomNG and the oldest entry is dropped. Example with a window of 10
        /// and a threshold of 3: failures at calls 1, 4 and 8 leave entries 3, 6 and 10 at call 8,
        /// which trips. With the check disabled, the list is left untouched.
        /// </summary>
        private bool BalanceRandomFailWarning(bool bBalanceFail, ref string strErrMessage, ref EQHost.WorkStage.EQErrorCode ErrorCode)
        {
            // Keeps the caller's original code. The OCP note below is added whenever that code was
            // ErrorOCP, whether or not the window tripped.
            EQHost.WorkStage.EQErrorCode errorCode = ErrorCode;
            string errMessage = string.Empty;
            bool bfail = false;
            ConfigValue cfg = FormMain.configvalue;
            int nFailSampleCnt = cfg.RandomFailSampleMaxCnt;
            int nFailThreashold = cfg.RandomFailThreashold;
            bool bCheckRandomFail = (cfg.bCheckRandomFail > 0);

            if (!bCheckRandomFail) return bfail;

            for (int i = ListRandomFail.Count - 1; i >= 0; i--)
            {
                ListRandomFail[i] -= 1;
                if (ListRandomFail[i] == 0) ListRandomFail.RemoveAt(i);
            }
            if (bBalanceFail)
                ListRandomFail.Add(nFailSampleCnt);
            if (ListRandomFail.Count >= nFailThreashold)
            {
                ErrorCode = EQHost.WorkStage.EQErrorCode.ErrorRandomNG;
                bfail = true;
                errMessage = $"PG {TagName} 在{nFailSampleCnt}次检测内失败达到了{nFailThreashold}次 ,";
                ListRandomFail.RemoveAt(0);
            }
            if (errorCode == EQHost.WorkStage.EQErrorCode.ErrorOCP)
            {
                errMessage += "最后一次为OCP故障";
            }
            strErrMessage += errMessage;
            return bfail;
        }

        /// <summary>
        /// Updates the failure counters after one panel and builds the alarm text. A failure raises
        /// PGFailCnt and, for tags containing -1 or -2, the shared left or right stage count; a
        /// pass zeroes them. ErrorCode is assigned in this order: random window, PG count, stage
        /// count, so a later hit overwrites an earlier one. A count alarms once it exceeds the
        /// configured maximum, so with OnePGMaxErrCount at 3 the fourth failure in a row alarms.
        /// The result is true when the accumulated strErrMessage, including any text the caller
        /// passed in, is not empty.
        /// </summary>
        public bool BalanceFailWarning(bool bBalanceFail, ref string strErrMessage, ref PG_SERVER2.EQHost.WorkStage.EQErrorCode ErrorCode)
        {

            string errMessage = string.Empty;
            bool bfail = false;
            strErrMessage += errMessage;
            if (bBalanceFail)
            {
                PGFailCnt++;
                if (TagName.Contains("-1"))
                    LeftStageFailCnt++;
                if (TagName.Contains("-2"))
                    RightStageFailCnt++;
            }
            else
            {
                PGFailCnt = 0;
                if (TagName.Contains("-1"))
                    LeftStageFailCnt = 0;
                if (TagName.Contains("-2"))
                    RightStageFailCnt = 0;
            }
            // The random-window result is not used directly. Its message lands in errMessage and
            // its code in ErrorCode, which the checks below may overwrite.
            BalanceRandomFailWarning(bBalanceFail, ref errMessage, ref ErrorCode);
            //计算pg连续失败
            ConfigValue cfg = FormMain.configvalue;
            if (cfg.EnOnePGErrCount && cfg.OnePGMaxErrCount < PGFailCnt)
            {
                ErrorCode = PG_SERVER2.EQHost.WorkStage.EQErrorCode.ErrorSameStage; //连续失败报错..
                errMessage += "PG " + TagName + "连续失败了" + PGFailCnt + "次,请检查PG设备  ";
            }
            if (TagName.Contains("-1"))
            {
                //计算gamma左右工位
                if (cfg.EnOneStageErrCount && cfg.OneStageMaxErrCount < LeftStageFailCnt)
                {
                    ErrorCode = PG_SERVER2.EQHost.WorkStage.EQErrorCode.ErrorSameInst;//连续失败报错..
                    errMessage += "Gamma左工位连续失败了" + LeftStageFailCnt + "次,请检查色分仪设备";
                }
            }
            if (TagName.Contains("-2"))
            {
                if (cfg.EnOneStageErrCount && cfg.OneStageMaxErrCount < RightStageFailCnt)
                {
                    ErrorCode = PG_SERVER2.EQHost.WorkStage.EQErrorCode.ErrorSameInst;//连续失败报错..
                    errMessage += "Gamma右工位连续失败了" + RightStageFailCnt + "次,请检查色分仪设备";
                }
            }
            strErrMessage += errMessage;
            if (strErrMessage != String.Empty)
            {
                bfail = true;
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, errMessage);
            }
            return bfail;
        }

        /// <summary>
        /// 任务线程
        /// </summary>
        public float[] GetCurrentRGB()
        {
            // Copies the voltages of the first three power channels out of powerInfo; this method
            // sends no request to the device.
            float[] vol = new float[3];
            vol[0] = powerInfo.vol_cur[0].Voltage;//VAD1
            vol[1] = powerInfo.vol_cur[1].Voltage;//VAD2
            vol[2] = powerInfo.vol_cur[2].Voltage;//VAD3
            return vol;
        }

        /// <summary>
        /// 任务线程
        /// </summary>
        public float GetCurrent()
        {
            // Blocks the calling thread for 50 ms before each read, so callers polling in a loop
            // are paced by it. The value returned is the absolute current of channel 4.
            Thread.Sleep(50);
            return Math.Abs(powerInfo.vol_cur[4].Current);//OELD-VDD
        }

        /// <summary>
        /// 任务线程
        /// </summary>
        /// <param name="ClientID"></param>
        /// <returns></returns>
        public string[] GetPatternNamesByClientID(string ClientID)
        {
            // Returns the Name column of the table named by ClientID, in row order. When no such
            // table exists, the result is an empty array.
            List<string> listPatternName = new List<string>(20);
            if (DataSetPGPatternList.Tables.Contains(ClientID))
            {
                var table = DataSetPGPatternList.Tables[ClientID];
                foreach (System.Data.DataRow row in table.Rows)
                {
                    listPatternName.Add(row["Name"].ToString());
                }
            }
            return listPatternName.ToArray();
        }

        /// <summary>
        /// The number is first compared with the count of recipe tables, then turned into a table
        /// name through ConnectManager.stationType. A number at or beyond the table count yields an
        /// empty array.
        /// </summary>
        public string[] GetPatternNamesByClientID(int ClientID)
        {
            List<string> listPatternName = new List<string>(20);
            if (ClientID < DataSetPGPatternList.Tables.Count)
            {
                var strtable = ConnectManager.stationType[ClientID];
                var table = DataSetPGPatternList.Tables[strtable];
                foreach (System.Data.DataRow row in table.Rows)
                {
                    listPatternName.Add(row["Name"].ToString());
                }
            }
            return listPatternName.ToArray();
        }

        /// <summary>
        /// Shared by every instance. InitGammaLog sets its file name and loads it if it is not
        /// loaded yet.
        /// </summary>
        public static DataTableGammaSumLog dtGammaSumLog = new DataTableGammaSumLog();
        /// <summary>
        /// InitGammaLog applies this name to both shared log tables at each construction, so a
        /// change reaches the shared tables when the next instance is built.
        /// </summary>
        public static string GammaLogFileName { get; set; } = "_GAMMA生产统计.xls";
        /// <summary>
        /// 静态文件锁对象
        /// </summary>
        static object objStaticFileLock = new object();
        /// <summary>
        /// 静态GammaLog类对象，无论多少个PG类，只有一个Gamma的记录文件
        /// </summary>
        public static DataTableGammaLog dtGammaLog = new DataTableGammaLog();
        /// <summary>
        /// Adds one row to the shared gamma log. AdjCnt defaults to 1; for a failed pattern it is
        /// read from the AdjCnt cell of the first Gamma row with that name. The row carries
        /// whatever strTestResult holds at the time of the call.
        /// </summary>
        public void GammaLogAddRow(string strCellID, string StageNO, DateTime dtStart, DateTime dtEnd, bool bResult, string FailPatternName)
        {
            int AdjCnt = 1;
            if (FailPatternName != string.Empty)     //从DataTablePGPatternList.Gammas中获取"AdjCnt"值,写到gammsLog.
            {
                System.Data.DataRow[] dr = DataSetPGPatternList.Tables["Gamma"].Select("Name='" + FailPatternName + "'");
                if (dr.Count() > 0)
                {
                    AdjCnt = int.Parse(dr[0]["AdjCnt"].ToString());
                }
            }
            dtGammaLog.AddRow(strCellID, StageNO, dtStart, dtEnd, bResult, FailPatternName, strTestResult, AdjCnt);
        }

        /// <summary>
        /// Delegates to the shared summary log, passing this tag and the last power-off time along
        /// with the check type.
        /// </summary>
        public bool SaveStatisticsInfo(enumCHKType chkType)
        {
            return dtGammaSumLog.SaveStatisticsInfo(chkType, TagName, dtPowerOFF);
        }

        /// <summary>
        /// 清空
        /// </summary>
        /// <param name="dt"></param>
        public static void ClearGammaPreResult(System.Data.DataTable dt)
        {
            // Resets the per-test result cells in every row of the given table. Measured values
            // become empty strings, counts and currents 0, SUCCESSED, bChecked and PreCheck_Result
            // false, and OCP_Result true, so a row never measured afterwards reads as unchecked
            // with no OCP failure. BeginLoadData turns off notifications, index maintenance and
            // constraints until EndLoadData. A missing column throws; the exception is logged, and
            // rows already reset stay reset.
            int index = 0;
            try
            {
                #region 清空旧数据
                var clockStart = new System.Diagnostics.Stopwatch();
                clockStart.Start();
                dt.BeginInit();
                dt.BeginLoadData();
                string[] GammaClearFieldArray = {"Result L", "Result LX", "Result LY", "Flex L", "Flex LX", "Flex LY",
                "Voltage R", "Voltage G", "Voltage B", "CostTime", "GammaCodeLv", "GammaCodeXY", "JNCDCode",
                "Before L", "Before LX", "Before LY", "BeforeFlex L", "BeforeFlex LX", "BeforeFlex LY","StartTime"};
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    foreach (string ss in GammaClearFieldArray)
                    {
                        row[ss] = String.Empty;
                    }
                    row["SUCCESSED"] = Boolean.FalseString;
                    row["AdjCnt"] = 0;
                    row["BeforeCurrent"] = 0;
                    row["EndCurrent"] = 0;
                    row["bChecked"] = Boolean.FalseString;
                    row["PreCheck_Result"] = Boolean.FalseString;
                    row["OCP_Result"] = Boolean.TrueString;
                }
                dt.EndLoadData();
                dt.EndInit();
                clockStart.Stop();
                LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, "PG ClearGammaPreResult 消耗时间" + clockStart.ElapsedMilliseconds.ToString("F3"));

                #endregion
            }
            catch (Exception exp)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, $"{dt.Columns[index].Caption.ToString()}  " + exp.Message + exp.StackTrace);
            }

        }

        /// <summary>
        /// 生成数据格式
        /// </summary>
        static string[] strFieldNamesV2 = {
            "GAMMA_DEFECT_NO","GAMMA_IMAGE_NAME", "GAMMA_DEFECT_CODE","GAMMA_DEFECT_GRADE", "BEF_VR",  "BEF_VG",  "BEF_VB",  "BEF_VERTICAL_X",  "BEF_VERTICAL_Y",  "BEF_VERTICAL_LV",  
            "BEF_SIDE_X",  "BEF_SIDE_Y",  "BEF_SIDE_LV", "BEF_CURRENT",  "AFT_VR",  "AFT_VG",  "AFT_VB" , "AFT_VERTICAL_X",  "AFT_VERTICAL_Y",  "AFT_VERTICAL_LV",  "AFT_SIDE_X",  "AFT_SIDE_Y",  
            "AFT_SIDE_LV","AFT_CURRENT", "MTP_RECIPE_NAME", "BEF_VERTICAL_EFFICIENCY", "BEF_SIDE_EFFICIENCY", "AFT_VERTICAL_EFFICIENCY", "AFT_SIDE_EFFICIENCY","BEF_SIDE_JNCD", "AFT_SIDE_JNCD",
            "BEF_VERTICAL_U", "BEF_VERTICAL_V", "BEF_SIDE_U","BEF_SIDE_V", "AFT_VERTICAL_U", "AFT_VERTICAL_V","AFT_SIDE_U", "AFT_SIDE_V",
            "BEF_SIDE_X_30",  "BEF_SIDE_Y_30",  "BEF_SIDE_LV_30", "BEF_SIDE_EFFICIENCY_30", "BEF_SIDE_JNCD_30","BEF_SIDE_U_30", "BEF_SIDE_V_30",
            "AFT_SIDE_X_30",  "AFT_SIDE_Y_30",  "AFT_SIDE_LV_30", "AFT_SIDE_EFFICIENCY_30", "AFT_SIDE_JNCD_30","AFT_SIDE_U_30", "AFT_SIDE_V_30",
            "BEF_SIDE_X_60",  "BEF_SIDE_Y_60",  "BEF_SIDE_LV_60", "BEF_SIDE_EFFICIENCY_60", "BEF_SIDE_JNCD_60","BEF_SIDE_U_60", "BEF_SIDE_V_60",
            "AFT_SIDE_X_60",  "AFT_SIDE_Y_60",  "AFT_SIDE_LV_60", "AFT_SIDE_EFFICIENCY_60", "AFT_SIDE_JNCD_60","AFT_SIDE_U_60", "AFT_SIDE_V_60","DATA1","DATA2","DATA3"};

        /// <summary>
        /// Column list of the DFS table for V3. Up to AFT_SIDE_V it has the same fields in the same
        /// order as the V2 list, without the 30 and 60 degree side fields and DATA1 to DATA3.
        /// </summary>
        static string[] strFieldNamesV3 = {
                  "GAMMA_DEFECT_NO","GAMMA_IMAGE_NAME","GAMMA_DEFECT_CODE","GAMMA_DEFECT_GRADE",
                  "BEF_VR",  "BEF_VG",  "BEF_VB",  "BEF_VERTICAL_X",  "BEF_VERTICAL_Y",  "BEF_VERTICAL_LV",  "BEF_SIDE_X",  "BEF_SIDE_Y",  "BEF_SIDE_LV",
                  "BEF_CURRENT", "AFT_VR",  "AFT_VG",  "AFT_VB",  "AFT_VERTICAL_X",  "AFT_VERTICAL_Y",  "AFT_VERTICAL_LV",  "AFT_SIDE_X",  "AFT_SIDE_Y",
                  "AFT_SIDE_LV","AFT_CURRENT",  "MTP_RECIPE_NAME",  "BEF_VERTICAL_EFFICIENCY",  "BEF_SIDE_EFFICIENCY",  "AFT_VERTICAL_EFFICIENCY",  "AFT_SIDE_EFFICIENCY", "BEF_SIDE_JNCD", "AFT_SIDE_JNCD", "BEF_VERTICAL_U", "BEF_VERTICAL_V", "BEF_SIDE_U","BEF_SIDE_V", "AFT_VERTICAL_U", "AFT_VERTICAL_V","AFT_SIDE_U", "AFT_SIDE_V"
        };
        //t4要求:panel id  开始测试时间     recipe name    总时间    测试时间  gamma工位   test time    判定结果   判定代码      
        //        图片名称     检查时间   MTP结果   MTP代码   Before red  Before green    Before blue Before CIE Lx   Before CIE Ly    Before U   Before V    Before Y  后工位色分Ix
        //        后工位色分Iy  Before Y(a) BeforeCurrent  Before 效率    Before WAD    After red   After green    After blue After CIE Lx  After CIE Ly   After U      After V        After Y      
        //        后工位色分IIx   后工位色分IIy     After Y(a) After 电流     After 效率     After WAD
        static string[] strFieldNames_t4 = {"PANEL_ID","START_TIME","RECIPE_NAME","TOTAL_TIME","TEST_TIME",
                  "MTP_FINAL_RESULT","MTP_FINAL_CODE","MTP_PATTERN_NAME","INSPECTION_TIME","MTP_RESULT","MTP_CODE",
                  "BEF_VR","BEF_VG","BEF_VB","BEF_VERTICAL_X","BEF_VERTICAL_Y","BEF_VERTICAL_U","BEF_VERTICAL_V","BEF_VERTICAL_LV","BEF_SIDE_X","BEF_SIDE_Y","BEF_SIDE_U","BEF_SIDE_V","BEF_SIDE_LV","BEF_CURRENT","BEF_EFFICIENCY", "BEF_WAD",
                  "AFT_VR","AFT_VG","AFT_VB","AFT_VERTICAL_X","AFT_VERTICAL_Y","AFT_VERTICAL_U","AFT_VERTICAL_V","AFT_VERTICAL_LV","AFT_SIDE_X","AFT_SIDE_Y","AFT_SIDE_U","AFT_SIDE_V","AFT_SIDE_LV","AFT_CURRENT","AFT_EFFICIENCY","AFT_WAD"
        };
        /// <summary>
        /// Maps the customer key to its DFS column list. SaveDFS looks it up by customer, so a key
        /// other than V2, V3 or t4 throws there and is logged as a save failure.
        /// </summary>
        static Dictionary<string, string[]> dicCustomer = new Dictionary<string, string[]>(0) { { "V2", strFieldNamesV2 }, { "V3", strFieldNamesV3 }, { "t4", strFieldNames_t4 } };


        //SD发给MES的数据   键为自定义表格的标题  值为dtgamma中的列名
        static string[][] strNamePairMustArrayV2V3 = {new string[]{"GAMMA_DEFECT_NO","No."  }
                                              ,new string[]{"GAMMA_IMAGE_NAME","Name"}
                                              ,new string[]{"MTP_RECIPE_NAME","MTP_RECIPE_NAME"}
                                              ,new string[]{"BEF_VR","BeforeVoltage R"}
                                              ,new string[]{"BEF_VG","BeforeVoltage G"}
                                              ,new string[]{"BEF_VB","BeforeVoltage B"}
                                              ,new string[]{"BEF_CURRENT","BeforeCurrent" }
        };
        /// <summary>
        /// Result pairs, from DFS column to Gamma column, for measured values. TranslateRow copies
        /// these only for rows whose CIMUSE is true, while the must-fill pairs above are copied for
        /// every row.
        /// </summary>
        static string[][] strNamePairResultArrayV2V3 = { new string[]{"BEF_VERTICAL_X","Before LX"}
                                              ,new string[]{"BEF_VERTICAL_Y","Before LY"}
                                              ,new string[]{"BEF_VERTICAL_LV","Before L"}
                                              ,new string[]{"BEF_SIDE_X","BeforeFlex LX"}
                                              ,new string[]{"BEF_SIDE_Y","BeforeFlex LY"}
                                              ,new string[]{"BEF_SIDE_LV","BeforeFlex L"}
                                              ,new string[]{"AFT_VR","Voltage R"}
                                              ,new string[]{"AFT_VG","Voltage G"}
                                              ,new string[]{"AFT_VB","Voltage B"}
                                              ,new string[]{"AFT_VERTICAL_X","Result LX"}
                                              ,new string[]{"AFT_VERTICAL_Y","Result LY"}
                                              ,new string[]{"AFT_VERTICAL_LV","Result L"}
                                              ,new string[]{"AFT_SIDE_X","Flex LX"}
                                              ,new string[]{"AFT_SIDE_Y","Flex LY"}
                                              ,new string[]{"AFT_SIDE_LV","Flex L"}
                                              ,new string[]{"AFT_CURRENT","EndCurrent"}
        };

        /// <summary>
        /// Calculated-field pairs. Each key is a fixed name that the code looks up, and each value
        /// is the DFS column that receives the result. For V2 and V3, every name maps to itself.
        /// </summary>
        static string[][] strNamePairCalFieldArray_V2V3 = {     new string[]{"GAMMA_IMAGE_Name","GAMMA_IMAGE_Name"},
                                                        new string[]{"GAMMA_DEFECT_CODE","GAMMA_DEFECT_CODE"},
                                                        new string[]{"GAMMA_DEFECT_GRADE","GAMMA_DEFECT_GRADE"},
                                                        new string[]{"BEF_VERTICAL_EFFICIENCY","BEF_VERTICAL_EFFICIENCY"},
                                                        new string[]{"BEF_SIDE_EFFICIENCY","BEF_SIDE_EFFICIENCY"},
                                                        new string[]{"AFT_VERTICAL_EFFICIENCY","AFT_VERTICAL_EFFICIENCY"},
                                                        new string[]{"AFT_SIDE_EFFICIENCY","AFT_SIDE_EFFICIENCY"},
                                                        new string[]{"BEF_SIDE_JNCD","BEF_SIDE_JNCD"},
                                                        new string[]{"AFT_SIDE_JNCD","AFT_SIDE_JNCD"},
                                                        new string[]{"JNCDCode","JNCDCode"},
                                                        new string[]{"BEF_VERTICAL_LV","BEF_VERTICAL_LV"},
                                                        new string[]{"BEF_VERTICAL_U","BEF_VERTICAL_U"},
                                                        new string[]{"BEF_VERTICAL_V","BEF_VERTICAL_V"},
                                                        new string[]{"AFT_VERTICAL_LV","AFT_VERTICAL_LV"},
                                                        new string[]{"AFT_VERTICAL_U","AFT_VERTICAL_U"},
                                                        new string[]{"AFT_VERTICAL_V","AFT_VERTICAL_V"},
                                                        new string[]{"BEF_SIDE_LV","BEF_SIDE_LV"},
                                                        new string[]{"BEF_SIDE_U","BEF_SIDE_U"},
                                                        new string[]{"BEF_SIDE_V","BEF_SIDE_V"},
                                                        new string[]{"AFT_SIDE_LV","AFT_SIDE_LV"},
                                                        new string[]{"AFT_SIDE_U","AFT_SIDE_U"},
                                                        new string[]{"AFT_SIDE_V","AFT_SIDE_V"},
                                                        new string[]{"BEF_EFFICIENCY","BEF_EFFICIENCY"},
                                                        new string[]{"AFT_EFFICIENCY","AFT_EFFICIENCY"},
                                                        new string[]{"BEF_CURRENT","BEF_CURRENT"},
                                                        new string[]{"AFT_CURRENT","AFT_CURRENT"},

        };
        /// <summary>
        /// t4 renames some calculated fields: the defect code goes to MTP_CODE, the grade to
        /// MTP_RESULT and the side JNCD values to the WAD columns. An empty value, as for
        /// BEF_SIDE_EFFICIENCY, makes CAL_EFFIC skip writing that figure.
        /// </summary>
        static string[][] strNamePairCalFieldArray_t4 = {     new string[]{"GAMMA_IMAGE_Name","MTP_PATTERN_NAME"},
                                                        new string[]{"GAMMA_DEFECT_CODE","MTP_CODE"},
                                                        new string[]{"GAMMA_DEFECT_GRADE","MTP_RESULT"},
                                                        new string[]{"BEF_VERTICAL_EFFICIENCY","BEF_EFFICIENCY"},
                                                        new string[]{"BEF_SIDE_EFFICIENCY",""},
                                                        new string[]{"AFT_VERTICAL_EFFICIENCY","AFT_EFFICIENCY"},
                                                        new string[]{"AFT_SIDE_EFFICIENCY",""},
                                                        new string[]{"BEF_SIDE_JNCD","BEF_WAD"},
                                                        new string[]{"AFT_SIDE_JNCD","AFT_WAD"},
                                                        new string[]{"JNCDCode","JNCDCode"},
                                                        new string[]{"BEF_VERTICAL_LV","BEF_VERTICAL_LV"},
                                                        new string[]{"BEF_VERTICAL_U","BEF_VERTICAL_U"},
                                                        new string[]{"BEF_VERTICAL_V","BEF_VERTICAL_V"},
                                                        new string[]{"AFT_VERTICAL_LV","AFT_VERTICAL_LV"},
                                                        new string[]{"AFT_VERTICAL_U","AFT_VERTICAL_U"},
                                                        new string[]{"AFT_VERTICAL_V","AFT_VERTICAL_V"},
                                                        new string[]{"BEF_SIDE_LV","BEF_SIDE_LV"},
                                                        new string[]{"BEF_SIDE_U","BEF_SIDE_U"},
                                                        new string[]{"BEF_SIDE_V","BEF_SIDE_V"},
                                                        new string[]{"AFT_SIDE_LV","AFT_SIDE_LV"},
                                                        new string[]{"AFT_SIDE_U","AFT_SIDE_U"},
                                                        new string[]{"AFT_SIDE_V","AFT_SIDE_V"},
                                                        new string[]{"BEF_EFFICIENCY","BEF_EFFICIENCY"},
                                                        new string[]{"BEF_WAD","BEF_WAD"},
                                                        new string[]{"AFT_EFFICIENCY","AFT_EFFICIENCY"},
                                                        new string[]{"AFT_WAD","AFT_WAD"},
                                                        new string[]{"BEF_CURRENT","BEF_CURRENT"},
                                                        new string[]{"AFT_CURRENT","AFT_CURRENT"}};
        /// <summary>
        /// t4 must-fill pairs, copied for every Gamma row: pattern name, recipe name, start time
        /// and cost time.
        /// </summary>
        static readonly string[][] strNamePairMustArray_t4 = {new string[]{"MTP_PATTERN_NAME","Name",}
                                                     ,new string[]{"RECIPE_NAME","MTP_RECIPE_NAME"}
                                                     ,new string[]{"START_TIME","StartTime"}
                                                     ,new string[]{"INSPECTION_TIME","CostTime"}
        };

        static readonly string[][] strNamePairResultArray_t4 = { new string[]{"BEF_VR","BeforeVoltage R"}
                                                        ,new string[]{"BEF_VG","BeforeVoltage G"}
                                                        ,new string[]{"BEF_VB","BeforeVoltage B"}
                                                        ,new string[]{"BEF_VERTICAL_X","Before LX"}
                                                        ,new string[]{"BEF_VERTICAL_Y","Before LY"}
                                                        ,new string[]{"BEF_VERTICAL_LV","Before L"}
                                                        ,new string[]{"BEF_SIDE_X","BeforeFlex LX"}
                                                        ,new string[]{"BEF_SIDE_Y","BeforeFlex LY"}
                                                        ,new string[]{"BEF_SIDE_LV","BeforeFlex L"}
                                                        ,new string[]{"BEF_CURRENT","BeforeCurrent"}
                                                        ,new string[]{"AFT_VR","Voltage R"}
                                                        ,new string[]{"AFT_VG","Voltage G"}
                                                        ,new string[]{"AFT_VB","Voltage B"}
                                                        ,new string[]{"AFT_VERTICAL_X","Result LX"}
                                                        ,new string[]{"AFT_VERTICAL_Y","Result LY"}
                                                        ,new string[]{"AFT_VERTICAL_LV","Result L"}
                                                        ,new string[]{"AFT_SIDE_X","Flex LX"}
                                                        ,new string[]{"AFT_SIDE_Y","Flex LY"}
                                                        ,new string[]{"AFT_SIDE_LV","Flex L"}
                                                        ,new string[]{"AFT_CURRENT","EndCurrent"}
        };

        /// <summary>
        /// For each customer, three pair arrays in a fixed order: index 0 must-fill, 1 result, 2
        /// calculated. InitDic reads them by position, so the order matters.
        /// </summary>
        static Dictionary<string, string[][][]> DicNamePair = new Dictionary<string, string[][][]>(1) {
            { "V2", new string[][][]{strNamePairMustArrayV2V3, strNamePairResultArrayV2V3, strNamePairCalFieldArray_V2V3} },
            {"V3",new string[][][]{strNamePairMustArrayV2V3,strNamePairResultArrayV2V3,strNamePairCalFieldArray_V2V3} },
            {"t4", new string[][][]{strNamePairMustArray_t4,strNamePairResultArray_t4,strNamePairCalFieldArray_t4} }};
        /// <summary>
        /// Built by InitDic from the customer's pair arrays and shared by all instances. An empty
        /// dicDFSResult is what tells InitDic to build all three maps.
        /// </summary>
        static Dictionary<string, string> dicDFSResult = new Dictionary<string, string>(0);
        static Dictionary<string, string> dicDFSMustFill = new Dictionary<string, string>(0);
        static Dictionary<string, string> dicDFSCalcResult = new Dictionary<string, string>(0);
        /// <summary>
        /// Loaded together with the maps through base.LoadKValue and passed to every efficiency
        /// calculation.
        /// </summary>
        static double KValue = 0;

        /// <summary>
        /// Current limit for the OCP check, held as an object that also serves as the lock for its
        /// own reads and writes. It starts as the int 1000 and later holds floats parsed from the
        /// recipe; readers convert it through its text.
        /// </summary>
        private object OCPThreashold = 1000;
        /// <summary>
        /// Previous OCP words, kept so OnEventOCPUpdate can log only changes: a bit newly set or
        /// newly cleared since the last event.
        /// </summary>
        private pgdriver.OCPEventArgs OldOCPArgs = new pgdriver.OCPEventArgs();
        /// <summary>
        /// Static cache from a full pattern file path to the RGB voltages read from that file.
        /// MakeGammaDefaultVoltage fills it only while it is empty, and ClearGammaDefaultVoltage
        /// empties it.
        /// </summary>
        private static ConcurrentDictionary<string, Single[]> dicRGBDefaultVoltage = new
                  ConcurrentDictionary<string, Single[]>();


        /// <summary>
        /// After this call, the next recipe load reads the default voltages from the pattern files
        /// again.
        /// </summary>
        public static void ClearGammaDefaultVoltage()
        {
            PGHost.dicRGBDefaultVoltage.Clear();
        }

        /// <summary>
        /// Loads a recipe XML into DataSetPGPatternList, replacing the rows of every table already
        /// present, and drops the cached defect priority map. Empty BeforeVoltage cells in Gamma
        /// are then filled from the shared default voltage cache.
        /// </summary>
        public bool LoadPGPatternList(string XMLPatternListFileName)
        {
            try
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, "PG " + this.TagName + "载入XMLRecipe文件{0}", XMLPatternListFileName);
                string strPatternDirectory = System.IO.Path.GetDirectoryName(XMLPatternListFileName);
                this.setCurrentPatternDirectory(strPatternDirectory);
                foreach (System.Data.DataTable dataTable in this.DataSetPGPatternList.Tables)
                {
                    // Rows are cleared but the tables are kept, so the schema stays in place and
                    // ReadXml reads the new recipe into it.
                    dataTable.Rows.Clear();
                }
                this.DataSetPGPatternList.ReadXml(XMLPatternListFileName);
                mDicPriorities = null;
                // The file name is recorded before the table check, so it names the attempted
                // recipe even if loading then fails.
                glXMLPatternsListFileName = XMLPatternListFileName;

                #region 检查必须添加表
                // All seven tables must be present. A missing one throws, and the catch below logs it
                // and returns false.
                string[] strTableNameFC = new string[] { "Manual", "TP", "AOI", "Mura", "Gamma", "Align", "PGPattern" };
                List<string> strExistsTableArray = new List<string>(8);
                foreach (System.Data.DataTable table in this.DataSetPGPatternList.Tables)
                {
                    strExistsTableArray.Add(table.TableName);
                }
                foreach (string Tablename in strTableNameFC)
                {
                    bool bFound = false;
                    foreach (var tablename in strExistsTableArray)
                    {
                        if (tablename == Tablename)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        throw new Exception(XMLPatternListFileName + "  " + Tablename + "Table  not found in recipe Database");
                    }
                }

                #endregion
                // The cache is filled first, so the defaults are there for the fill step on the
                // next line.
                MakeGammaDefaultVoltage(this.DataSetPGPatternList.Tables["Gamma"], XMLPatternListFileName);
                AddGammaDefaultVoltage(this.DataSetPGPatternList.Tables["Gamma"], XMLPatternListFileName);

            }
            catch (Exception e)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, e.ToString());
                return false;
            }
            // Errors are logged and not rethrown; the result is false after an error.
            return true;
        }

        /// <summary>
        /// For each Gamma row with no BeforeVoltage R, copies the first three cached voltages of
        /// the row's pattern file into BeforeVoltage R, G and B as three-decimal text. It also
        /// stamps MTP_RECIPE_NAME with the recipe file name; rows whose file is not cached get only
        /// that name. Rows that already hold a BeforeVoltage R are left alone. Enum.Parse on
        /// CHECKType throws for an unknown name, which aborts the recipe load.
        /// </summary>
        private void AddGammaDefaultVoltage(System.Data.DataTable dtGamma, string XMLPatternListFileName)
        {
            string PatternDirectory = Path.GetDirectoryName(XMLPatternListFileName);
            string strRecipeName = Path.GetFileNameWithoutExtension(XMLPatternListFileName);
            foreach (DataRow row in dtGamma.Rows)
            {
                Single[] RGBVoltage = new Single[10];
                string PatternFileName = PatternDirectory + "\\" + row["Name"].ToString() + ".Pattern";
                var strBALANCEType = row["CHECKType"].ToString();
                var BalanceColor = (pgdriver.PGDriver.BalanceColor)Enum.Parse(typeof(pgdriver.PGDriver.BalanceColor), strBALANCEType);
                if (row["BeforeVoltage R"] == DBNull.Value)
                {
                    if (dicRGBDefaultVoltage.TryGetValue(PatternFileName, out RGBVoltage))
                    {
                        row["BeforeVoltage R"] = RGBVoltage[0].ToString("F3");
                        row["BeforeVoltage G"] = RGBVoltage[1].ToString("F3");
                        row["BeforeVoltage B"] = RGBVoltage[2].ToString("F3");
                    }
                    row["MTP_RECIPE_NAME"] = strRecipeName;
                }
            }
        }

        /// <summary>
        /// 读取Gamma图片的默认RGB电压
        /// </summary>
        /// <param name="dtGamma"></param>
        /// <param name="XMLPatternListFileName"></param>
        public void MakeGammaDefaultVoltage(System.Data.DataTable dtGamma,
            string XMLPatternListFileName)
        {
            // Runs only while the shared cache is empty, so the voltages come from the first
            // recipe loaded since start or since ClearGammaDefaultVoltage. Each Gamma row's
            // pattern file, in the recipe's directory with the .Pattern extension, is read with
            // the row's CHECKType as balance colour. TryAdd keeps the first value when two rows
            // share a file.
            if (dicRGBDefaultVoltage.Count() == 0)
            {

                string PatternDirectory = Path.GetDirectoryName(XMLPatternListFileName);
                string strRecipeName = Path.GetFileNameWithoutExtension(XMLPatternListFileName);
                //将bit值读入图片,不需要写入到服务器
                foreach (DataRow row in dtGamma.Rows)
                {
                    // Ten slots are passed in, but only the first three are used when
                    // BeforeVoltage is filled.
                    Single[] RGBVoltage = new Single[10];
                    string PatternFileName = PatternDirectory + "\\" + row["Name"].ToString() + ".Pattern";
                    var strBALANCEType = row["CHECKType"].ToString();
                    var BalanceColor = (pgdriver.PGDriver.BalanceColor)Enum.Parse(typeof(pgdriver.PGDriver.BalanceColor), strBALANCEType);
                    PGDriver.GetPatternRGBVoltage(PatternFileName, ref RGBVoltage, BalanceColor);
                    dicRGBDefaultVoltage.TryAdd(PatternFileName, RGBVoltage);
                }
            }
        }

        /// <summary>
        /// Builds the instance through a delegate's BeginInvoke and waits on EndInvoke. The
        /// constructor thus runs on a thread-pool thread while the caller blocks until it finishes.
        /// An exception in the constructor is rethrown to the caller by EndInvoke.
        /// </summary>
        public static PGHost NewPGHost(string Tag = "1-1")
        {
            PGHost pg = null;
            Action act = new Action(() =>
            {
                pg = new PGHost();
                pg.TagName = Tag;
            });
            IAsyncResult ia = act.BeginInvoke(null, null);
            if (ia != null) act.EndInvoke(ia);
            return pg;
        }

        /// <summary>
        /// Logs the raw OCP words in hex, then compares each bit with the previous event. The six
        /// words form 3 layers of 2 words of 32 channels: bit i of word r*2+c is layer r+1, channel
        /// c*32+i+1. Example: bit 5 of word 3 (r=1, c=1) is layer 2, channel 38. A newly set bit
        /// logs a warning and a newly cleared one logs its release. Afterwards bOCP is true exactly
        /// when some word is nonzero, and the first six words are saved for the next comparison.
        /// </summary>
        private void OnEventOCPUpdate(object sender, OCPEventArgs e)
        {
            int row = 3;
            int col = 2;
            string strPatternName = "";
            // The pattern name goes into the messages only when Pattern indexes into PatternNames;
            // otherwise it stays empty.
            if (this.PatternNames.Count() > this.Pattern)
            {
                strPatternName = PatternNames[(int)this.Pattern];
            }
            string Msg = this.TagName + " PG 发生OCP过流事件,当前Pattern " + strPatternName + ",字节:";
            Msg += e.Count.ToString() + "个,内容:";
            for (int i = 0; i < e.Count; i++)
            {
                Msg += e.OCPEvent[i].ToString("X8") + " ";
            }
            LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, Msg);

            for (int r = 0; r < row; r++)
                for (int c = 0; c < col; c++)
                {
                    for (int i = 0; i < Marshal.SizeOf(typeof(uint)) * 8; i++) //每个单通道
                    {
                        if ((e.OCPEvent[r * col + c] & (1 << i)) != 0
                            && (OldOCPArgs.OCPEvent[r * col + c] & (1 << i)) == 0)//上次没有异常
                        {
                            var str = this.TagName + "   " + (r + 1) +
                                "层PG  " + (c * Marshal.SizeOf(typeof(uint)) * 8 + i + 1) +
                                "通道发生OCP过流事件,当前Pattern " + strPatternName;
                            LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, str);
                            bOCP = true;
                        }
                        if ((e.OCPEvent[r * col + c] & (1 << i)) == 0
                              && (OldOCPArgs.OCPEvent[r * col + c] & (1 << i)) != 0)//上次有异常
                        {
                            var str = this.TagName + "   " + (r + 1) +
                                              "层PG  " + (c * Marshal.SizeOf(typeof(uint)) * 8 + i + 1) +
                                              "通道OCP事件解除,当前Pattern " + strPatternName;
                            LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, str);
                        }
                    }
                }

            bOCP = false;
            //所有的通道都不触发OCP报警.
            foreach (uint ea in e.OCPEvent)
            {
                if (ea != 0)
                {
                    bOCP = true;
                    break;
                }
            }

            Array.Copy(e.OCPEvent, OldOCPArgs.OCPEvent, 6);
            OldOCPArgs.Count = e.Count;
        }


        #region Public/Private Methodic

        /// <summary>
        /// Opens the port at FLanIP and FPort, clears the device OCP state, reloads PatternNames
        /// from the device and records the name at the current Pattern index. When the port does
        /// not open, it logs a warning and returns false. Download and Power_on call this when
        /// bConnect is false.
        /// </summary>
        public bool Initial()
        {
            bool bResult = false;
            if (this.PGPortOpen(FLanIP, FPort))
            {
                this.ResetOCP();
                PatternNames = this.ReadPatternName();
                uint idx = Pattern;
                // An empty name list leaves CurrentPattern as it was.
                if (PatternNames.Count() != 0)
                {
                    CurrentPattern = PatternNames[(int)idx];
                }
                bResult = true;
                var str = string.Format("PG IP {0},Port {1} Open sucessed!", FLanIP, FPort);
                LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, str);
                EventDoAction?.Invoke(this, new EventArgs());
            }
            else
            {
                var str = string.Format("PG IP {0},Port {1} Open Failed!", FLanIP, FPort);
                LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, str);
            }
            return bResult;
        }

        /// <summary>
        /// Closes the port and returns true whatever the base close did.
        /// </summary>
        public bool Close()
        {
            this.PGPortClose();
            var str = string.Format("PG IP {0},Port {1} Closed!", FLanIP, FPort);
            LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, str);
            EventDoAction?.Invoke(this, new EventArgs());
            return true;
        }


        /// <summary>
        /// True only while the last power command succeeded and no OCP condition is recorded.
        /// </summary>
        public bool GetOutputState()
        {
            return !bOCP && bPower_On;
        }


        /// <summary>
        /// Recomputes the CRC of the local PGPattern table with its pattern directory and compares
        /// it with the value stored on the device. Without a PGPattern table the local value is 0,
        /// so the check passes only if the device also holds 0. A mismatch means the device holds a
        /// different recipe from the one loaded here.
        /// </summary>
        public bool CheckCRC32OK()
        {
            DataTable dtPGPattern = DataSetPGPatternList.Tables["PGPattern"];
            uint CRCVal = 0;
            if (dtPGPattern != null)
                CRCVal = CalcCRC32Value(dtPGPattern, PatternDirectory);

            return ReadRecipeCRC32() == CRCVal;
        }

        /// <summary>
        /// Powers the panel in a fixed order: connect if needed, refuse when the device CRC does
        /// not match the loaded recipe, clear any recorded OCP on the device, then switch on. Under
        /// a debugger the result is forced to true and exceptions are not logged. dtPowerON is set
        /// at the start, even when the call then fails; together with dtPowerOFF it gives the t4
        /// TEST_TIME.
        /// </summary>
        public bool Power_on()
        {
            bool RetVal = false;
            try
            {
                dtPowerON = DateTime.Now;
                LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, "PG " + this.TagName + " Turn On ");
                if (!this.bConnect)
                {
                    RetVal = Initial();
                    if (!RetVal)
                    {
                        LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, "PG " + this.TagName + " 掉线,无法连接!");
                        return false;
                    }
                }
                if (!CheckCRC32OK())
                {
                    //有异常，不发图片到PG.给PG重新连接的机会。
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, this.TagName + "CRC32 值和当前Recipe不匹配,请重新下载 ");
                    return false;
                }
                if (bOCP)
                {
                    bOCP = false;
                    RetVal = this.ResetOCP();
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, this.TagName + "清除短路 ");
                }
                // The ResetOCP result is overwritten here; only the base power-on result is
                // returned.
                bPower_On = RetVal = base.Power_on();
                if (bPower_On)
                {
                    EventDoAction?.Invoke(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                RetVal = false;
                if (!CommonLib.Debug.Debugger.isInDebug())
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, this.TagName + ex.Message + ex.Source);
            }
            finally
            {
                if (CommonLib.Debug.Debugger.isInDebug()) RetVal = true;
                if (!RetVal)
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, "PG " + this.TagName + " PG Gamma Power_On失败");
            }
            return RetVal;
        }

        /// <summary>
        /// Moves the last power-off time into dtPrePowerOFF before stamping the new one, so the
        /// pair spans one full cycle, and t4 TOTAL_TIME is their difference. Example: power-offs
        /// 42.5 s apart give a TOTAL_TIME of 42.50.
        /// </summary>
        public bool Power_off()
        {
            dtPrePowerOFF = dtPowerOFF;
            dtPowerOFF = DateTime.Now;
            LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, "PG " + this.TagName + " Turn Off");
            bool RetVal = base.Power_off();
            bPower_On = !RetVal;
            EventDoAction?.Invoke(this, new EventArgs());
            return RetVal;
        }

        /// <summary>
        /// Selects by device index, which must be below the PatternNames count. With bNeedADJVol,
        /// the RGB voltages stored for that pattern are applied after the switch. When the
        /// PGPattern table is missing or the index is out of range, it returns false without
        /// touching the device.
        /// </summary>
        public bool Pattern_select(uint PatternIndex, bool bNeedADJVol = false)
        {
            bool bRet = false;
            DataTable DataTablePGPattern = DataSetPGPatternList.Tables["PGPattern"];
            if (DataTablePGPattern == null)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, "找不到PGPattern数据库,请确认Recipe正确");
                return false;
            }

            if (PatternIndex < PatternNames.Count())
            {
                bRet = base.Pattern_select(PatternIndex);   //此处也必须产生特征事件
            }
            if (bRet)
            {
                if (bNeedADJVol)
                {
                    string PatternName = PatternNames[(int)PatternIndex];
                    UpdateRGBVoltage(PatternName);
                }
                EventDoAction?.Invoke(this, new EventArgs());
            }
            return bRet;
        }

        /// <summary>
        /// Finds the first PGPattern row whose name matches, ignoring case, and sends that row's
        /// position as the device index, so PGPattern row order must follow the device's pattern
        /// order. An unknown name returns false without logging. The selection is logged only when
        /// no voltage adjustment is requested.
        /// </summary>
        public bool Pattern_select(string PatternName, bool bNeedADJVol = false)
        {
            bool bRet = false;
            DataTable DataTablePGPattern = DataSetPGPatternList.Tables["PGPattern"];
            if (DataTablePGPattern == null)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, "找不到PGPattern数据库,请确认Recipe正确");
                return false;
            }
            {
                int i;
                for (i = 0; i < DataTablePGPattern.Rows.Count; i++)
                    if (DataTablePGPattern.Rows[i]["Name"].ToString().ToUpper() == PatternName.ToUpper()) //pattern不定长
                    {
                        bRet = base.Pattern_select((uint)i);   //此处也必须产生特征事件
                        if (!bNeedADJVol)
                            LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, "PG " + this.TagName + " 选中图片 " + PatternName);
                        break;
                    }
            }
            if (bRet)
            {
                if (bNeedADJVol)
                {
                    UpdateRGBVoltage(PatternName);
                }
                EventDoAction?.Invoke(this, new EventArgs());
            }
            return bRet;

        }


        /// <summary>
        /// Applies Voltage R, G and B from each Gamma row with this name whose CHECK and SUCCESSED
        /// cells are 'true', waiting OtherChangePICDelay plus 20 ms after each write. The result is
        /// that of the last write, and false when no row matched or a conversion threw. The callers
        /// in this class return their pattern-selection result regardless.
        /// </summary>
        private bool UpdateRGBVoltage(string PatternName)
        {
            bool bRet = false;
            try
            {
                DataTable DataTableGamma = DataSetPGPatternList.Tables["Gamma"];
                string filterString = string.Format("[Name]='{0}' and [CHECK]='true' and [SUCCESSED]='true' ", PatternName);
                DataRow[] drRepeat = DataTableGamma.Select(filterString);
                foreach (DataRow dr in drRepeat)
                {
                    float fVgmaR = 0.0F, fVgmaG = 0.0F, fVgmaB = 0.0F;
                    fVgmaR = Convert.ToSingle(dr["Voltage R"]);
                    fVgmaG = Convert.ToSingle(dr["Voltage G"]);
                    fVgmaB = Convert.ToSingle(dr["Voltage B"]);
                    bRet = base.Set_RGB_V(fVgmaR, fVgmaG, fVgmaB);
                    Thread.Sleep(FormMain.configvalue.OtherChangePICDelay);
                    Thread.Sleep(20);
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, "PG " + PatternName + "  电压(RGB) " + dr["Voltage R"] + "," + dr["Voltage G"] + "," + dr["Voltage B"]);
                }
            }
            catch (Exception exp)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, exp.Message + "\n" + exp.StackTrace);
            }
            return bRet;
        }

        /// <summary>
        /// Advances in the device's own pattern order, unlike the station overload. It then applies
        /// the stored voltages of the new pattern if that pattern is in PatternNames.
        /// </summary>
        public bool Pattern_next()
        {
            bool bRet = base.Pattern_next();
            if (bRet)  //将RGB电压设定文件替换
            {
                if (this.PatternNames.Count() > this.Pattern)
                {
                    string PatternName = PatternNames[(int)this.Pattern];
                    UpdateRGBVoltage(PatternName);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Steps back in the device's own pattern order, then applies the stored voltages of the
        /// new pattern if that pattern is in PatternNames.
        /// </summary>
        public bool Pattern_pre()
        {
            bool bRet = base.Pattern_pre();
            if (bRet)
            {
                if (this.PatternNames.Count() > this.Pattern)
                {
                    string PatternName = PatternNames[(int)this.Pattern];
                    UpdateRGBVoltage(PatternName);
                }
            }
            return bRet;
        }

        #endregion

        /// <summary>
        /// Starts at construction time, so the first t4 TOTAL_TIME measures from object creation to
        /// the first power-off.
        /// </summary>
        public DateTime dtPrePowerOFF { get; set; } = DateTime.Now;
        public DateTime dtPowerON { get; set; } = DateTime.Now;
        public DateTime dtPowerOFF { get; set; } = DateTime.Now;

        /// <summary>
        /// Returns the Code of every DefectCode row for this pattern whose ErrorType contains the
        /// given text, using a substring match, in table order. It returns nothing when
        /// strTestResult is R or the DefectCode table is absent.
        /// </summary>
        private string[] GetErrCode(string PatternName, string ErrorType)
        {
            #region
            List<string> listErrors = new List<string>(2);
            if (this.DataSetPGPatternList != null && strTestResult != "R")//全白失败忽略
            {
                if (this.DataSetPGPatternList.Tables.Contains("DefectCode"))
                {
                    var dt = this.DataSetPGPatternList.Tables["DefectCode"];
                    var ds = from p in dt.AsEnumerable()
                             where p.Field<string>("Name").ToString() == PatternName &&
                                 p.Field<string>("ErrorType").ToString().Contains(ErrorType)
                             select p;
                    foreach (var row in ds)
                    {
                        listErrors.Add(row["Code"].ToString());
                    }
                }
            }

            #endregion
            return listErrors.ToArray();
        }

        /// <summary>
        /// Groups the codes found for one Gamma row by check. Every array starts empty, so callers
        /// can count them without null checks.
        /// </summary>
        public class ErrorCodes
        {
            public string[] OCPErrorCodes;
            public string[] PreCheckErrorCodes;
            public string[] JNCDErrorCodes;
            public string[] LErrorCodes;
            public string[] xyErrorCodes;
            public string[] lvJudgeErrorCodes;

            public ErrorCodes()
            {
                OCPErrorCodes = new string[0];
                PreCheckErrorCodes = new string[0];
                JNCDErrorCodes = new string[0];
                LErrorCodes = new string[0];
                xyErrorCodes = new string[0];
                lvJudgeErrorCodes = new string[0];
            }
        }

        /// <summary>
        /// Writes emptyValue into each listed field except those whose name contains 30 or 60, so
        /// the angled side fields keep whatever they hold.
        /// </summary>
        private void FillRowResult(System.Data.DataRow row, string[] EmptyField, string emptyValue)
        {
            string[] angleParam = new string[] { "30", "60" };
            foreach (var field in EmptyField)
            {
                if (field.Contains(angleParam[0]) || field.Contains(angleParam[1])) continue;
                row[field] = emptyValue;
            }//填充空值空白栏。
        }

        /// <summary>
        /// 如果错误代码列非空,则创建一行保存到DFS表中。
        /// </summary>
        /// <param name="rowResult">dtGamma中一行</param>
        /// <param name="row">DFS表中的一行</param>
        /// <returns></returns>
        private bool GetDFSErrorCodeRow(DataRow rowResult, out DataRow row)
        {
            // Gives the caller a row to hold one more defect code. If the code cell of rowResult
            // is still empty, rowResult itself is returned. Otherwise a copy with all its values
            // is appended to the same table and returned, so a Gamma pattern with three codes
            // yields three DFS rows that differ only in the code. The return value tells whether a
            // copy was made.
            string sGamma_Defect_CodeColumnName = DataSetPGPatternList.DefectCodes[0];
            DataTable dst = rowResult.Table;
            string defCode = dicDFSCalcResult["GAMMA_DEFECT_CODE"];
            string defGrade = dicDFSCalcResult["GAMMA_DEFECT_GRADE"];
            string defCodeValue = rowResult[defCode].ToString();
            string defGradeValue = rowResult[defGrade].ToString();
            bool bFind = (defCodeValue != "");
            row = rowResult;
            if (bFind)
            {
                row = dst.NewRow();
                row.ItemArray = rowResult.ItemArray;
                dst.Rows.Add(row);
            }
            return bFind;
        }


        /// <summary>
        /// PG DataTablePGPatternList.Gamma --> dtDFS
        /// </summary>
        public void ImportData(DataTable dtsrc, DataTable dtDst)
        {
            // Converts the Gamma table row by row into DFS rows. TranslateRow copies the mapped
            // cells and collects codes, and the first xy or brightness code goes into the code
            // column. For CIM-used rows, efficiency and JNCD are then calculated and each further
            // code is placed through GetDFSErrorCodeRow. The table-wide steps at the end must keep
            // their order: grading needs every code in place, numbering counts the appended
            // copies, and the final result reads the codes. An exception stops the import and is
            // logged, leaving the rows added so far.
            try
            {

                bool bOK = true;
                bool bGammaCIMUSE = false;
                bool bChecked = false;
                //方便直接使用配方中结果位置 禁止修改表中的列值
                string defCode = dicDFSCalcResult["GAMMA_DEFECT_CODE"];
                string defGrade = dicDFSCalcResult["GAMMA_DEFECT_GRADE"];
                string jncdCodeColumn = dicDFSCalcResult["JNCDCode"];

                for (int row = 0; row < dtsrc.Rows.Count; row++)
                {
                    string gammaName = dtsrc.Rows[row]["Name"].ToString();
                    ErrorCodes errCodes = null;
                    // The DFS row is added before it is filled, so copies made by
                    // GetDFSErrorCodeRow come after it in the table.
                    DataRow dstRow = dtDst.NewRow();
                    dtDst.Rows.Add(dstRow);
                    bool.TryParse(dtsrc.Rows[row]["CIMUSE"].ToString(), out bGammaCIMUSE);
                    bool bOKRow = TranslateRow(dtsrc, dstRow, row, out errCodes, ref bOK, out bChecked);
                    string[] ocpErrCodes = errCodes.OCPErrorCodes;
                    string[] preCheckErr = errCodes.PreCheckErrorCodes;
                    string[] jncdErrCodes = errCodes.JNCDErrorCodes;
                    string[] gammaErrCodes = errCodes.LErrorCodes;
                    string[] xyErrCodes = errCodes.xyErrorCodes;
                    string[] lvJudgeErrorCodes = errCodes.lvJudgeErrorCodes;
                    // defectCode holds the xy codes first, then the brightness codes. The first
                    // one becomes the row's code and the second, if present, goes to an extra row
                    // below; further codes in either list are not written.
                    bool bOkgamma = gammaErrCodes.Count() == 0 && xyErrCodes.Count() == 0;//成功代码中不能包含GAMMA LV,XY
                    List<string> defectCode = new List<string>(2);
                    defectCode.AddRange(xyErrCodes);
                    defectCode.AddRange(gammaErrCodes);
                    dstRow[defCode] = bOkgamma ? "" : defectCode[0];
                    // DefectCodes[0] is the pass grade. Every row starts with it, and ReGrade
                    // replaces it for rows whose code is in the priority map.
                    string defGradeCodeOK = DataSetPGPatternList.DefectCodes[0];//成功代码
                    dstRow[defGrade] = defGradeCodeOK;
                    // True for a row that TranslateRow judged successful, or for a row that is not
                    // CIM-used.
                    bool bBeforeChecked = bOKRow || !bGammaCIMUSE;
                    if (bBeforeChecked)
                    {
                        //skip cell
                        gammaErrCodes = new string[0];
                        xyErrCodes = new string[0];
                        dtsrc.Rows[row]["GammaCodeXY"] = ""; //清除原中value
                        dtsrc.Rows[row]["GammaCodeLv"] = ""; //清除原中value
                        dstRow[defGrade] = defGradeCodeOK;
                    }
                    #region t4特殊字段
                    // Both times are in seconds with two decimals; Power_off and Power_on set the
                    // stamps they are taken from.
                    if (customer == "t4")
                    {
                        var totaltime = (dtPowerOFF - dtPrePowerOFF).TotalSeconds;
                        dstRow["TOTAL_TIME"] = totaltime.ToString("F2");
                        var testTime = (dtPowerOFF - dtPowerON).TotalSeconds;
                        dstRow["TEST_TIME"] = testTime.ToString("F2");
                    }
                    #endregion
                    // bChecked holds the bChecked column from TranslateRow. For an unchecked row,
                    // every BEF and AFT field except the 30 and 60 degree ones is blanked, before
                    // efficiency and JNCD are computed from those same cells.
                    if (!bChecked)
                    {
                        FillRowResult(dstRow, EmptyField, "");
                    }
                    if (bGammaCIMUSE)
                    {
                        DataRow rowSrc = dtsrc.Rows[row];
                        CAL_EFFIC(rowSrc, dstRow);
                        // The JNCD codes written below are the ones CAL_JNCD returns from its
                        // threshold check.
                        jncdErrCodes = CAL_JNCD(rowSrc, dstRow);
                        //补充错误代码
                        if (defectCode.Count() > 1)
                        {
                            DataRow defRow = null;
                            bool bOK1 = GetDFSErrorCodeRow(dstRow, out defRow);
                            defRow[defCode] = defectCode[1];
                        }
                        if (jncdErrCodes.Count() > 0)
                        {
                            DataRow defRow = null;
                            bool bOK1 = GetDFSErrorCodeRow(dstRow, out defRow);
                            //修改DataTablePGPatternList中的代码为JNCDFail
                            dtsrc.Rows[row][jncdCodeColumn] = jncdErrCodes[0];
                            defRow[defCode] = jncdErrCodes[0];
                        }
                        if (preCheckErr.Count() > 0)
                        {
                            DataRow defRow = null;
                            bool bOK1 = GetDFSErrorCodeRow(dstRow, out defRow);
                            defRow[defCode] = preCheckErr[0];
                        }
                        if (ocpErrCodes.Count() > 0)
                        {
                            DataRow defRow = null;
                            bool bOK1 = GetDFSErrorCodeRow(dstRow, out defRow);
                            defRow[defCode] = ocpErrCodes[0];
                        }
                        if (lvJudgeErrorCodes.Count() > 0)
                        {
                            DataRow defRow = null;
                            bool bOK1 = GetDFSErrorCodeRow(dstRow, out defRow);
                            defRow[defCode] = lvJudgeErrorCodes[0];
                        }

                    }
                }
                ReGrade(dtDst);
                ReNum(dtDst);
                FillCellID(dtDst, strPanelID);
                FillFinalResult(dtDst);
            }
            catch (Exception exp)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, exp.Message + exp.StackTrace);
            }


        }

        /// <summary>
        /// Lists the non-empty defect codes of the last DFS table in row order, duplicates
        /// included. It needs dtDFS built by SaveDFS.
        /// </summary>
        public string[] GetDefCode()
        {
            List<string> codes = new List<string>();
            //Gamma
            string defCode = dicDFSCalcResult["GAMMA_DEFECT_CODE"];
            string strFilter = string.Format("[{0}] <>''", defCode);  //gamma错误代码栏

            DataRow[] drs = dtDFS.Select(strFilter);
            foreach (DataRow dr in drs)
            {
                codes.Add(dr[defCode].ToString());
            }
            return codes.ToArray();
        }

        /// <summary>
        /// For t4 only, sets every row's MTP_FINAL_RESULT and MTP_FINAL_CODE from the first
        /// priority key, in DicPriorities enumeration order, that appears in the code column of any
        /// row; that key's DefectCode becomes the result. With no match, every row gets the pass
        /// code DefectCodes[0] and MTP_FINAL_CODE is not touched. The customer is read from the
        /// configuration here, not from the customer field.
        /// </summary>
        private void FillFinalResult(DataTable dtDst)
        {
            bool bHasErrCode = false;
            Dictionary<string, string> DicPriorities = this.DicPriorities;
            ConfigValue cfg = FormMain.configvalue;
            if (cfg.Customer == "t4")
            {
                string defCode = dicDFSCalcResult["GAMMA_DEFECT_CODE"];
                foreach (var item in DicPriorities)
                {
                    string strFilter = string.Format("[{0}]='{1}'", defCode, item.Key);  //gamma错误代码栏
                    DataRow[] drs = dtDst.Select(strFilter);
                    if (drs.Count() > 0)
                    {
                        foreach (DataRow row in dtDst.Rows)
                        {
                            row["MTP_FINAL_RESULT"] = item.Value;
                            row["MTP_FINAL_CODE"] = item.Key;
                        }
                        bHasErrCode = true;
                        break;
                    }

                }
                if (!bHasErrCode)
                {
                    foreach (DataRow row in dtDst.Rows)
                    {
                        row["MTP_FINAL_RESULT"] = (DataSetPGPatternList.DefectCodes[0]);
                    }
                }
            }
        }



        /// <summary>
        /// Writes the panel ID into every row, but only when the table has a PANEL_ID column, which
        /// among the field lists here only t4 has.
        /// </summary>
        private void FillCellID(DataTable dtDst, string _PANEL_ID)
        {
            const string CELL_ID = "PANEL_ID";
            if (dtDst.Columns.Contains(CELL_ID))
            {
                for (int i = 0; i < dtDst.Rows.Count; i++)
                {
                    dtDst.Rows[i][CELL_ID] = _PANEL_ID;
                }
            }
        }

        /// <summary>
        /// Rebuilt empty by every SaveDFS call and filled by ImportData; SaveJNCDCode and
        /// GetDefCode read it afterwards.
        /// </summary>
        public System.Data.DataTable dtDFS { get; private set; }

        /// <summary>
        /// Adds the position-specific correction from the JNCDParam table. The position is the
        /// third character of TagName, 1 for the tag 1-1, and a row applies when its POS matches
        /// and Limit- &lt;= JNCD &lt; Limit+. Example: a JNCD of 0.012 with a row from 0.010 to
        /// 0.020 and an Offset of -0.002 gives 0.010. When rows overlap, the last match wins; with
        /// no match or no table, the value is returned unchanged. A TagName shorter than three
        /// characters throws.
        /// </summary>
        private double OffsetJNCD(double __JNCD)
        {
            string strPOS = TagName.Substring(2, 1);
            double offset = 0;
            if (DataSetPGPatternList.Tables.Contains("JNCDParam"))
            {
                DataTable dtJNCD = DataSetPGPatternList.Tables["JNCDParam"];

                var querys = from p in dtJNCD.AsEnumerable()
                             where p.Field<string>("POS").ToString() == strPOS &&
                             __JNCD >= Convert.ToDouble(p.Field<double>("Limit-").ToString()) && __JNCD < Convert.ToDouble(p.Field<double>("Limit+").ToString())
                             select p;
                foreach (var q in querys)
                {
                    offset = Convert.ToDouble(q["Offset"].ToString());
                    string strLog = string.Format("PG{0}原始JNCD值为{1},增加修正值{2}", TagName, __JNCD, offset);
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, strLog);
                }
            }
            return __JNCD + offset;
        }

        /// <summary>
        /// Builds a DV report from the whole recipe data set, the current test result and the panel
        /// ID, then hands it to the shared connection manager. The time passed as the start is
        /// dtPowerOFF, the moment of the last power-off.
        /// </summary>
        public void SendDVDataReport()
        {
            var dtTimeStarted = dtPowerOFF;
            var dataSet = DataSetPGPatternList;
            string strPanelID = this.strPanelID;
            CDVData dv = new CDVData();
            dv.MakeDV(dataSet, strTestResult, dtTimeStarted, strPanelID);

            dv.PanelID = strPanelID;
            FormMain.ConnManager.SendDVDataReport(dv);
        }

        #region GAMMA
        /// <summary>
        /// 获取PG缺陷代码优先级表
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetDefectCodePriority()
        {
            // Maps each DefectCode row's Code to its DefectCode value, in table order. For a
            // repeated Code the first row is kept and the repeat is logged. An absent table yields
            // an empty map, and then nothing is graded.
            Dictionary<string, string> dicGCodes = new Dictionary<string, string>();
            if (this.DataSetPGPatternList != null)
            {
                if (this.DataSetPGPatternList.Tables.Contains("DefectCode"))
                {
                    //Code:7,Contents:'Gamma GRB Other   ',ErrorType:'None   ',DefectCode:'GRO'
                    var dt = this.DataSetPGPatternList.Tables["DefectCode"];
                    foreach (System.Data.DataRow row in dt.Rows)
                    {
                        var col0 = row["Code"].ToString();
                        var col3 = row["DefectCode"].ToString();
                        if (!dicGCodes.ContainsKey(col0))
                        {
                            dicGCodes.Add(col0, col3);
                        }
                        else
                        {
                            LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, "Code 出现了重复值,code为'" + col0 + "'");
                        }
                    }

                }

            }
            return dicGCodes;
        }

        /// <summary>
        /// Built lazily from the DefectCode table and cached until LoadPGPatternList loads another
        /// recipe and sets mDicPriorities back to null.
        /// </summary>
        public Dictionary<string, string> DicPriorities
        {
            get
            {
                if (mDicPriorities == null)
                {
                    mDicPriorities = GetDefectCodePriority();
                }
                return mDicPriorities;
            }
        }
        /// <summary>
        /// After the per-row grades, picks the overall grade: the DefectCode of the first key,
        /// while enumerating DicPriorities, that appears in any row. Example: if codes 5 and 7 are
        /// present and 7 comes earlier in the map, strTestResult takes the grade of 7.
        /// strTestResult is replaced unless it is R, and stays as it was when no key matches.
        /// </summary>
        private void ReGrade(DataTable dtDst)
        {
            string defCode = dicDFSCalcResult["GAMMA_DEFECT_CODE"];
            string defGrade = dicDFSCalcResult["GAMMA_DEFECT_GRADE"];
            // Each row's grade is the DefectCode looked up by its code in DicPriorities. Codes not
            // in the map keep the pass grade set in ImportData.
            for (int i = 0; i < dtDst.Rows.Count; i++)
            {
                string tmp = dtDst.Rows[i][defCode].ToString();
                if (DicPriorities.ContainsKey(tmp))
                    dtDst.Rows[i][defGrade] = this.DicPriorities[tmp];
            }
            string strOk = DataSetPGPatternList.DefectCodes[0];
            string strWarning = this.strTestResult;
            bool bCodeFound = false;
            foreach (string key in this.DicPriorities.Keys)
            {
                String filter = String.Format(String.Format("[{0}]='{1}'", defCode, key));
                DataRow[] dr = dtDst.Select(filter);
                if (dr.Count() > 0)
                {
                    bCodeFound = true;
                    if (this.DicPriorities.ContainsKey(key))
                        strWarning = this.DicPriorities[key];
                    break;
                }
            }
            {
                if (this.strTestResult != "R")
                    this.strTestResult = strWarning;
                else
                {
                    if (!bCodeFound)
                    { strWarning = strOk; }
                }
            }
        }

        /// <summary>
        /// Numbers the rows 1, 2, 3 in table order, including the copies appended for extra codes.
        /// The column depends on the customer, with t4 using STEP_ID, and nothing is written if the
        /// table lacks that column. A customer key not in this map throws.
        /// </summary>
        private void ReNum(DataTable dtDst)
        {
            Dictionary<string, string> renum = new Dictionary<string, string>() {
                { "V2", "GAMMA_DEFECT_NO" }, { "V3", "GAMMA_DEFECT_NO" },{ "t4", "STEP_ID" }
            };
            string defindex = renum[customer];
            if (dtDst.Columns.Contains(defindex))
            {
                for (int i = 0; i < dtDst.Rows.Count; i++)
                {
                    dtDst.Rows[i][defindex] = (i + 1).ToString();
                }
            }
        }

        /// <summary>
        /// 亮度 条件判断
        /// </summary>
        /// <param name="PatternName"></param>
        /// <returns></returns>
        private string[] GetLightErrorCode(string PatternName, DataTable dtGamma)
        {
            // Brightness check of one pattern against the first Gamma row with that name. When
            // bChkLv is set, a Result L outside Lv Min to Lv Max, or a row never checked, yields
            // the brightness codes from DefectCode, and the first is stored in GammaCodeLv.
            // Example: with limits of 100 to 120, a Result L of 98 fails. An unparsable Result L
            // counts as 0. Any exception, such as no matching row or empty limits, returns the
            // brightness codes, so missing data is reported as a failure.
            List<string> CodeList = new List<string>(2);

            string strFilter = string.Format("[Name]='{0}'", PatternName);
            bool bCheckLv = false;
            bool bSuccessed = false;
            try
            {
                DataRow[] rows = dtGamma.Select(strFilter);
                int idx = 0;
                var lvmin = double.Parse(rows[idx]["Lv Min"].ToString());            //亮度
                var lvmax = double.Parse(rows[idx]["Lv Max"].ToString());
                bool bChkLv = bool.Parse(rows[idx]["bChkLv"].ToString());

                bool.TryParse(rows[0]["SUCCESSED"].ToString(), out bSuccessed);
                bool.TryParse(rows[0]["bChecked"].ToString(), out bCheckLv);
                DataRow row = rows[0];
                double Lv = 0;
                double.TryParse(row["Result L"].ToString(), out Lv);
                string[] strErrorCodes = GetErrCode(PatternName, "画面亮度");

                // The !bCheckLv term makes a row that was never measured fail whenever brightness
                // checking is enabled for it.
                if (bChkLv && (Lv > lvmax || Lv < lvmin || !bCheckLv))
                {
                    if (strErrorCodes.Count() > 0)
                    {
                        CodeList.AddRange(strErrorCodes);
                        row["GammaCodeLv"] = strErrorCodes[0];
                    }
                }
            }
            catch (Exception exp)
            {
                CodeList.AddRange(GetErrCode(PatternName, "画面亮度"));  //漏掉 未连接上pg
                LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, exp.Message + exp.StackTrace);
            }
            return CodeList.ToArray();
        }

        /// <summary>
        /// Same scheme for colour coordinates: Result LX must lie within X Min to X Max and Result
        /// LY within Y Min to Y Max. Unlike the brightness check, a pattern with no Gamma row
        /// yields no codes, though unparsable limits still return the codes. The first code is
        /// stored in GammaCodeXY.
        /// </summary>
        private string[] GetxyErrorCode(string PatternName, DataTable dtGamma)
        {
            List<string> CodeList = new List<string>(2);

            string strFilter = string.Format("[Name]='{0}'", PatternName);
            bool bCheckxy = false;
            bool bSuccessed = false;
            try
            {
                DataRow[] rows = dtGamma.Select(strFilter);
                int idx = 0;
                if (rows.Count() > 0)
                {
                    var xymin = double.Parse(rows[idx]["X Min"].ToString());
                    var xymax = double.Parse(rows[idx]["X Max"].ToString());
                    var yymin = double.Parse(rows[idx]["Y Min"].ToString());
                    var yymax = double.Parse(rows[idx]["Y Max"].ToString());
                    bool bChkXY = bool.Parse(rows[idx]["bChkXY"].ToString());

                    bool.TryParse(rows[idx]["SUCCESSED"].ToString(), out bSuccessed);
                    bool.TryParse(rows[idx]["bChecked"].ToString(), out bCheckxy);

                    DataRow row = rows[0];
                    double Lv = 0;
                    double.TryParse(row["Result L"].ToString(), out Lv);
                    double LvX = 0;
                    double.TryParse(row["Result LX"].ToString(), out LvX);
                    double Lvy = 0;
                    double.TryParse(row["Result LY"].ToString(), out Lvy);

                    if (bChkXY && (LvX > xymax || LvX < xymin || Lvy > yymax || Lvy < yymin || !bCheckxy))
                    {
                        string[] strErrorCodes = GetErrCode(PatternName, "画面色坐标");
                        if (strErrorCodes.Count() > 0)
                        {
                            CodeList.AddRange(strErrorCodes);
                            row["GammaCodeXY"] = strErrorCodes[0];
                        }
                    }

                }
            }
            catch (Exception exp)
            {
                CodeList.AddRange(GetErrCode(PatternName, "画面色坐标"));  //漏掉 未连接上pg
                LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, exp.Message + exp.StackTrace);
            }
            return CodeList.ToArray();
        }

        /// <summary>
        /// Fills one DFS row from Gamma row j in two passes, must-fill pairs first and then result
        /// pairs. A DBNull or empty source cell becomes an empty string, and a missing source
        /// column is logged. Rows with CIMUSE false stop after the first pass. For CIM-used rows,
        /// codes are gathered between the passes: a checked row runs pre-check, then brightness and
        /// xy unless pre-check produced codes, then JNCD and OCP, while an unchecked row gets
        /// brightness, xy and JNCD codes directly. The return value is SUCCESSED, forced to false
        /// by any code.
        /// </summary>
        private bool TranslateRow(DataTable dtsrc, DataRow rowDst, int j, out ErrorCodes ErrorCodes, ref bool bOK, out bool bChecked)
        {
            //原始row
            DataTable dst = rowDst.Table;
            ErrorCodes = new ErrorCodes();
            string[] OCPErrorCodes = ErrorCodes.OCPErrorCodes;
            string[] PreCheckErrorCodes = ErrorCodes.PreCheckErrorCodes;

            string[] JNCDErrorCodes = ErrorCodes.JNCDErrorCodes;
            string[] LErrorCodes = ErrorCodes.LErrorCodes;
            string[] xyErrorCodes = ErrorCodes.xyErrorCodes;
            string[] lvJudgeErrorCodes = ErrorCodes.lvJudgeErrorCodes;
            bool bPreOK = true;
            bool bPreJudge = false;
            bool bGammaCIMUSE = false;
            bool.TryParse(dtsrc.Rows[j]["CIMUSE"].ToString(), out bGammaCIMUSE);
            bool bSuccessed = false;
            bool.TryParse(dtsrc.Rows[j]["SUCCESSED"].ToString(), out bSuccessed);
            // The out parameter receives the bChecked column, not SUCCESSED; ImportData reads it
            // as its bChecked.
            bool.TryParse(dtsrc.Rows[j]["bChecked"].ToString(), out bChecked);
            var dicPair = new Dictionary<string, string>[2] { dicDFSMustFill, dicDFSResult };
            for (int i = 0; i < dicPair.Length; i++)
            {
                for (int k = 0; k < dst.Columns.Count; k++)
                {
                    string column = dst.Columns[k].ColumnName;
                    if (dicPair[i].ContainsKey(column))
                    {
                        var cell = dicPair[i][column];
                        if (dtsrc.Columns.Contains(cell))
                        {
                            if (dtsrc.Rows[j][cell] != DBNull.Value && dtsrc.Rows[j][cell].ToString() != "")
                                rowDst[column] = dtsrc.Rows[j][cell];
                            else
                                rowDst[column] = "";
                        }
                        else
                        {
                            LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, ($"{cell}字段不存在!"));

                        }
                    }
                }
                if (i == 0)
                {
                    string gammaName = dtsrc.Rows[j]["Name"].ToString();
                    if (bGammaCIMUSE)
                    {
                        if (bChecked)
                        {
                            if (dtsrc.Columns.Contains("PreCheck_Result"))
                            {
                                // TryParse sets bPreOK to false when the cell does not parse;
                                // bPreJudge then stays false and no pre-check code is looked up.
                                bPreJudge = bool.TryParse(dtsrc.Rows[j]["PreCheck_Result"].ToString(), out bPreOK);
                                if (bPreJudge)
                                {
                                    if (!bPreOK) PreCheckErrorCodes = GetErrCode(gammaName, "PreCheck");
                                }
                            }
                            if (PreCheckErrorCodes.Count() == 0)
                            {
                                LErrorCodes = GetLightErrorCode(gammaName, dtsrc);
                                xyErrorCodes = GetxyErrorCode(gammaName, dtsrc);

                            }
                            bool bgammaOk = (LErrorCodes.Count() == 0 && xyErrorCodes.Count() == 0);
                            // A row that passes both limits counts as successful even if SUCCESSED
                            // was false, so gammaPass equals bSuccessed from here on.
                            if (!bSuccessed & bgammaOk)
                            {
                                bSuccessed = true;
                            }
                            bool gammaPass = (bSuccessed | bgammaOk);
                            bool bCheckJNCD = false;
                            bool.TryParse(dtsrc.Rows[j]["CAL_JNCD"].ToString(), out bCheckJNCD);
                            //补充gamma不成功 JNCD检查
                            if (!gammaPass && bCheckJNCD)
                            {
                                JNCDErrorCodes = GetErrCode(gammaName, "JNCD");  //skip cell
                            }
                            if (dtsrc.Columns.Contains("OCP_Result"))
                            {
                                if (dtsrc.Rows[j]["OCP_Result"].ToString().ToUpper() == "FALSE")
                                    OCPErrorCodes = GetErrCode(gammaName, "OCP");  //skip cell
                            }
                        }
                        else
                        {
                            // An unchecked row gets the JNCD codes without any calculation, in
                            // addition to any brightness or xy code.
                            LErrorCodes = GetLightErrorCode(gammaName, dtsrc);
                            xyErrorCodes = GetxyErrorCode(gammaName, dtsrc);
                            JNCDErrorCodes = GetErrCode(gammaName, "JNCD");
                        }
                        // The brightness comparison between patterns runs for every CIM-used row,
                        // checked or not.
                        lvJudgeErrorCodes = GetLvJudgeErrorCode(gammaName, dtsrc);
                    }
                    else break;
                }
            }
            ErrorCodes.OCPErrorCodes = OCPErrorCodes;
            ErrorCodes.PreCheckErrorCodes = PreCheckErrorCodes;
            ErrorCodes.JNCDErrorCodes = JNCDErrorCodes;
            ErrorCodes.LErrorCodes = LErrorCodes;
            ErrorCodes.xyErrorCodes = xyErrorCodes;
            ErrorCodes.lvJudgeErrorCodes = lvJudgeErrorCodes;
            var dd = new List<string>(10);
            dd.AddRange(OCPErrorCodes);
            dd.AddRange(PreCheckErrorCodes);
            dd.AddRange(JNCDErrorCodes);
            dd.AddRange(LErrorCodes);
            dd.AddRange(xyErrorCodes);
            dd.AddRange(lvJudgeErrorCodes);
            if (dd.Count() > 0)
            {
                bSuccessed = false;
            }
            // bOK accumulates over the rows of one import. A row lowers it only when the row is
            // CIM-used and unsuccessful and bPreOK is false, which requires its PreCheck_Result
            // cell to read as false or fail to parse.
            bool bokrow = bSuccessed || !bGammaCIMUSE || bPreOK;
            bOK = bOK && bokrow;
            return bSuccessed;
        }

        /// <summary>
        /// Runs only when the Gamma row's CAL_EFFIC is true. The four luminances and two currents
        /// are read from the DFS row, and the currents are multiplied by 1000 before GetEFFICIENCY
        /// is called with KValue. Vertical and side figures of a stage share that stage's current.
        /// Results are rounded to two decimals, NaN or infinite results become 0, and a blank
        /// target name in the calc map skips that write. Cells that do not parse count as 0.
        /// </summary>
        private void CAL_EFFIC(DataRow rowSrc, DataRow rowDst)
        {
            bool bCalc = false;
            string N_BEF_VERTICAL_EFFICIENCY = dicDFSCalcResult["BEF_VERTICAL_EFFICIENCY"];
            string N_BEF_SIDE_EFFICIENCY = dicDFSCalcResult["BEF_SIDE_EFFICIENCY"];
            string N_AFT_VERTICAL_EFFICIENCY = dicDFSCalcResult["AFT_VERTICAL_EFFICIENCY"];
            string N_AFT_SIDE_EFFICIENCY = dicDFSCalcResult["AFT_SIDE_EFFICIENCY"];
            string N_BEF_VERTICAL_LV = dicDFSCalcResult["BEF_VERTICAL_LV"];
            string N_BEF_SIDE_LV = dicDFSCalcResult["BEF_SIDE_LV"];
            string N_AFT_VERTICAL_LV = dicDFSCalcResult["AFT_VERTICAL_LV"];
            string N_AFT_SIDE_LV = dicDFSCalcResult["AFT_SIDE_LV"];
            string N_BEF_CURRENT = dicDFSCalcResult["BEF_CURRENT"];
            string N_AFT_CURRENT = dicDFSCalcResult["AFT_CURRENT"];
            bool.TryParse(rowSrc["CAL_EFFIC"].ToString(), out bCalc);
            if (bCalc)
            {
                double Lv1 = 0, Lv2 = 0, Lv3 = 0, Lv4 = 0, BEF_CURRENT = 0, AFT_CURRENT = 0;
                double.TryParse(rowDst[N_BEF_VERTICAL_LV].ToString(), out Lv1);
                double.TryParse(rowDst[N_BEF_SIDE_LV].ToString(), out Lv2);
                double.TryParse(rowDst[N_AFT_VERTICAL_LV].ToString(), out Lv3);
                double.TryParse(rowDst[N_AFT_SIDE_LV].ToString(), out Lv4);
                double.TryParse(rowDst[N_BEF_CURRENT].ToString(), out BEF_CURRENT);
                double.TryParse(rowDst[N_AFT_CURRENT].ToString(), out AFT_CURRENT);
                BEF_CURRENT = BEF_CURRENT * 1000;//mA
                AFT_CURRENT = AFT_CURRENT * 1000;//mA
                var EFF1 = CommonLib.Gamma.OLED.GetEFFICIENCY(Lv1, BEF_CURRENT, KValue);
                EFF1 = Math.Round(EFF1, 2);
                if (!string.IsNullOrEmpty(N_BEF_VERTICAL_EFFICIENCY))
                    rowDst[N_BEF_VERTICAL_EFFICIENCY] = double.IsNaN(EFF1) || double.IsInfinity(EFF1) ? 0 : EFF1;
                var EFF2 = CommonLib.Gamma.OLED.GetEFFICIENCY(Lv2, BEF_CURRENT, KValue);
                EFF2 = Math.Round(EFF2, 2);
                if (!string.IsNullOrEmpty(N_BEF_SIDE_EFFICIENCY))
                    rowDst[N_BEF_SIDE_EFFICIENCY] = double.IsNaN(EFF2) || double.IsInfinity(EFF2) ? 0 : EFF2;
                var EFF3 = CommonLib.Gamma.OLED.GetEFFICIENCY(Lv3, AFT_CURRENT, KValue);
                EFF3 = Math.Round(EFF3, 2);
                if (!string.IsNullOrEmpty(N_AFT_VERTICAL_EFFICIENCY))
                    rowDst[N_AFT_VERTICAL_EFFICIENCY] = double.IsNaN(EFF3) || double.IsInfinity(EFF3) ? 0 : EFF3;
                var EFF4 = CommonLib.Gamma.OLED.GetEFFICIENCY(Lv4, AFT_CURRENT, KValue);
                EFF4 = Math.Round(EFF4, 2);
                if (!string.IsNullOrEmpty(N_AFT_SIDE_EFFICIENCY))
                    rowDst[N_AFT_SIDE_EFFICIENCY] = double.IsNaN(EFF4) || double.IsInfinity(EFF4) ? 0 : EFF4;
            }
        }

        /// <summary>
        /// Converts the four x,y pairs of the DFS row to u,v with three decimals, whether or not
        /// CAL_JNCD is set; unparsable cells count as 0. With CAL_JNCD true, the before JNCD is
        /// taken between the before vertical and side points and the after JNCD between the after
        /// ones, each corrected by OffsetJNCD. Codes are returned only when the Gamma table has
        /// EN_JNCDCODE, it is true, and the after value exceeds JNCD_Threshold. For example, a
        /// threshold of 0.010 and an after value of 0.012 return the JNCD codes.
        /// </summary>
        private string[] CAL_JNCD(DataRow rowsrc, DataRow rowDst)
        {
            string[] JNCDErrorCodes = new string[0];

            bool bCalc = false;
            string gammaName = rowsrc["Name"].ToString();
            bool.TryParse(rowsrc["CAL_JNCD"].ToString(), out bCalc);
            string N_BEF_SIDE_JNCD = dicDFSCalcResult["BEF_SIDE_JNCD"];
            string N_AFT_SIDE_JNCD = dicDFSCalcResult["AFT_SIDE_JNCD"];
            // xy_BEF_VERTICAL and xy_BEF_SIDE hold the before x,y pairs. xy_AFT holds the
            // after vertical x,y followed by the after side x,y. These DFS column names are fixed
            // here rather than taken from the calc map, so they must exist in the customer's field
            // list.
            double[] xy_BEF_VERTICAL = new double[2], xy_BEF_SIDE = new double[2];
            double[] xy_AFT = new double[4];
            double.TryParse(rowDst["BEF_VERTICAL_X"].ToString(), out xy_BEF_VERTICAL[0]);
            double.TryParse(rowDst["BEF_VERTICAL_Y"].ToString(), out xy_BEF_VERTICAL[1]);
            double.TryParse(rowDst["BEF_SIDE_X"].ToString(), out xy_BEF_SIDE[0]);
            double.TryParse(rowDst["BEF_SIDE_Y"].ToString(), out xy_BEF_SIDE[1]);
            double.TryParse(rowDst["AFT_VERTICAL_X"].ToString(), out xy_AFT[0]);
            double.TryParse(rowDst["AFT_VERTICAL_Y"].ToString(), out xy_AFT[1]);
            double.TryParse(rowDst["AFT_SIDE_X"].ToString(), out xy_AFT[2]);
            double.TryParse(rowDst["AFT_SIDE_Y"].ToString(), out xy_AFT[3]);
            // The same two-slot buffer is reused for each conversion; each result is written out
            // before the next call overwrites it.
            double[] u_Values = new double[2];
            CommonLib.Gamma.OLED.xy2uv(xy_BEF_VERTICAL, ref u_Values);
            rowDst["BEF_VERTICAL_U"] = u_Values[0].ToString("F3");
            rowDst["BEF_VERTICAL_V"] = u_Values[1].ToString("F3");

            CommonLib.Gamma.OLED.xy2uv(xy_BEF_SIDE, ref u_Values);
            rowDst["BEF_SIDE_U"] = u_Values[0].ToString("F3");
            rowDst["BEF_SIDE_V"] = u_Values[1].ToString("F3");

            CommonLib.Gamma.OLED.xy2uv(xy_AFT.Take(2).ToArray(), ref u_Values);
            rowDst["AFT_VERTICAL_U"] = u_Values[0].ToString("F3");
            rowDst["AFT_VERTICAL_V"] = u_Values[1].ToString("F3");

            CommonLib.Gamma.OLED.xy2uv(xy_AFT.Skip(2).ToArray(), ref u_Values);
            rowDst["AFT_SIDE_U"] = u_Values[0].ToString("F3");
            rowDst["AFT_SIDE_V"] = u_Values[1].ToString("F3");
            if (bCalc)
            {
                {
                    double JNCD = CommonLib.Gamma.OLED.GetJNCDInXY(xy_BEF_VERTICAL, xy_BEF_SIDE);
                    JNCD = OffsetJNCD(JNCD);
                    rowDst[N_BEF_SIDE_JNCD] = JNCD.ToString("F3");
                    double JNCD_aft = CommonLib.Gamma.OLED.GetJNCDInXY(xy_AFT.Take(2).ToArray(), xy_AFT.Skip(2).ToArray());
                    JNCD_aft = OffsetJNCD(JNCD_aft);
                    rowDst[N_AFT_SIDE_JNCD] = JNCD_aft.ToString("F3");
                    DataTable dtSrc = rowsrc.Table;
                    if (dtSrc.Columns.Contains("EN_JNCDCODE"))
                    {
                        var testJNCD = Convert.ToBoolean(rowsrc["EN_JNCDCODE"]);

                        var JNCDLimit = Convert.ToDouble(rowsrc["JNCD_Threshold"]);

                        if (testJNCD && JNCD_aft > JNCDLimit)
                        {
                            JNCDErrorCodes = GetErrCode(gammaName, "JNCD");
                        }
                    }

                }
            }
            return JNCDErrorCodes;
        }
        #endregion

        #region 亮度值对比
        /// <summary>
        /// Computes the relative brightness difference named by Type and passes when it lies within
        /// XMin to XMax inclusive. Example: LvA 100, LvB 90 and (A-B)/A=X give 0.1, which passes
        /// for limits 0.05 to 0.15. An unknown Type leaves the value at 0. Division by zero in
        /// double arithmetic does not throw; it gives an infinity or NaN, which fails the range
        /// test.
        /// </summary>
        public static bool CompareLv(LvJudgeInfo info)
        {
            bool compareRes = false;
            try
            {

                double value = 0;
                if (info.Type == "(A-B)/A=X")
                {
                    value = ((info.LvA - info.LvB) / info.LvA);
                }
                else if (info.Type == "(A-B)/B=X")
                {
                    value = ((info.LvA - info.LvB) / info.LvB);
                }
                else if (info.Type == "(B-A)/A=X")
                {
                    value = ((info.LvB - info.LvA) / info.LvA);
                }
                else if (info.Type == "(B-A)/B=X")
                {
                    value = ((info.LvB - info.LvA) / info.LvB);
                }
                if (value >= info.XMin && value <= info.XMax)
                {
                    compareRes = true;
                }
            }
            catch (Exception e)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, "计算亮度卡控异常 " + e.Message + "\n" + e.StackTrace);
            }
            return compareRes;
        }

        /// <summary>
        /// Uses the first LvJudge rule whose PatternA is this pattern, reads the Result L of
        /// PatternA and PatternB from the Gamma table, and returns the LvJudge codes when CompareLv
        /// fails. No rule, or no PatternB row, returns nothing. An empty Result L or a missing
        /// LvJudge table throws, is logged, and also returns nothing.
        /// </summary>
        private string[] GetLvJudgeErrorCode(string PatternName, DataTable dtsrc)
        {
            List<string> stringsCodes = new List<string>();
            try
            {
                DataTable dt = DataSetPGPatternList.Tables["LvJudge"];
                var info = dt.AsEnumerable().Where(row => row["PatternA"].ToString() == PatternName).ToArray();
                if (info.Count() > 0)
                {
                    LvJudgeInfo lvInfo = new LvJudgeInfo();
                    lvInfo.LvA = lvInfo.LvB = 0;
                    lvInfo.PatternA = info[0]["PatternA"].ToString();
                    lvInfo.PatternB = info[0]["PatternB"].ToString();
                    lvInfo.Type = info[0]["Type"].ToString();
                    double.TryParse(info[0]["XMax"].ToString(), out lvInfo.XMax);
                    double.TryParse(info[0]["XMin"].ToString(), out lvInfo.XMin);
                    info = dtsrc.AsEnumerable().Where(row => row["Name"].ToString() == lvInfo.PatternA).ToArray();
                    if (info.Count() > 0)
                    {
                        lvInfo.LvA = Convert.ToDouble(info[0]["Result L"].ToString());
                        info = dtsrc.AsEnumerable().Where(row => row["Name"].ToString() == lvInfo.PatternB).ToArray();
                        if (info.Count() > 0)
                        {
                            lvInfo.LvB = Convert.ToDouble(info[0]["Result L"].ToString());
                            if (!CompareLv(lvInfo))
                            {
                                stringsCodes.AddRange(GetErrCode(PatternName, "LvJudge"));
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, "计算亮度卡控异常代码是吧 " + e.Message + "\n" + e.StackTrace);
            }
            return stringsCodes.ToArray();
        }
        #endregion

        /// <summary>
        /// Selects the fields whose names contain BEF or AFT. ImportData blanks these, apart from
        /// the 30 and 60 degree ones, for unchecked rows.
        /// </summary>
        private String[] MakeCalEmptyField(string[] strFieldNames)
        {
            //总能计算的只有前工位成对,后工位成对数据
            return strFieldNames.Where(name => name.Contains("BEF") || name.Contains("AFT")).ToArray();
        }
        private String[] MakeCalAFTEmptyField(string[] strFieldNames)
        {
            return strFieldNames.Where(name => name.Contains("AFT")).ToArray();
        }

        /// <summary>
        /// Both paths are set by SaveDFS from the configured templates through EncodeFilePath,
        /// using dtPowerOFF and strPanelID.
        /// </summary>
        public string DFSLocalPath { get; private set; }
        public string DFSRemotePath { get; private set; }
        /// <summary>
        /// 保存DFS文件
        /// </summary>
        /// <returns></returns>
        public bool SaveDFS()
        {
            Func<string, string> MakeDefCode = (string Code) =>
            {
                string defcode = "G";
                if (DataSetPGPatternList != null)
                {
                    if (DataSetPGPatternList.Tables.Contains("DefectCode"))
                    {
                        //Code:7,Contents:'Gamma GRB Other   ',ErrorType:'None   ',DefectCode:'GRO'
                        var dt = DataSetPGPatternList.Tables["DefectCode"];
                        defcode = dt.Rows[0]["Code"].ToString();
                        var ds = from p in dt.AsEnumerable()
                                 where p.Field<string>("Code").ToString() == Code
                                 select p;
                        foreach (var row in ds)
                        {
                            defcode = row["Code"].ToString();
                        }
                    }
                }
                return defcode;
            };
            // Exports the last test. It builds the customer's DFS table, fills it through
            // ImportData, writes it in DFS format with the given separators and as a CSV of the
            // same name, then copies the DFS file to the remote path unless this is a manual test.
            // File paths take their time from dtPowerOFF. It returns false only when a step up to
            // the local CSV fails; a failed remote copy is logged and still returns true.
            bool bokDFS = true;
            ConfigValue config = FormMain.configvalue;
            string LocalPath = config.DFSLocalPath;
            string RemotePath = config.DFSURLPath;
            try
            {
                InitDic();
                string[] dfsFieldName = null;
                dfsFieldName = dicCustomer[customer];

                // A fresh table on each call, so rows from an earlier panel do not carry over.
                dtDFS = CommonLib.IO.DBCSVFile.MakeEmptyDataTable(dfsFieldName);
                EmptyField = MakeCalEmptyField(dfsFieldName);
                AftEmptyField = MakeCalAFTEmptyField(dfsFieldName);
                DataTable dtGamma = DataSetPGPatternList.Tables["Gamma"];
                DateTime dtPOD = dtPowerOFF;
                DFSRemotePath = EncodeFilePath(RemotePath, config, dtPOD, strPanelID);
                DFSLocalPath = EncodeFilePath(LocalPath, config, dtPOD, strPanelID);
                ImportData(dtGamma, dtDFS);
                CommonLib.IO.DFSFile.SaveDataTableToDFS(DFSLocalPath, dtDFS,
                                  "GAMMA", '^', ':', ';');
                string csvFileName = Path.ChangeExtension(DFSLocalPath, ".CSV");
                CommonLib.IO.DBCSVFile.SaveDataTableToCSVWithHeader(csvFileName, dtDFS);

                LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, DFSLocalPath + "保存完毕");
                EventDoAction?.Invoke(this, new EventArgs());
                if (this.bManualTest == false)
                {
                    var dfsPath = Path.GetDirectoryName(DFSRemotePath);
                    try
                    {
                        // The copy runs only when TestAndCreateDir returns true for the target
                        // directory, and an existing remote file is overwritten.
                        if (CommonLib.IO.CommonFile.TestAndCreateDir(dfsPath))
                        {
                            LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, $"{dfsPath}目录存在!");

                            File.Copy(DFSLocalPath, DFSRemotePath, true);
                            if (File.Exists(DFSRemotePath))
                            {
                                LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, DFSRemotePath + "保存完毕");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, DFSRemotePath + String.Format("文件保存失败{0}", ex.ToString()));
                    }
                }
                else
                {
                    LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, $"{strPanelID}手动模式或者非正常结束 {DFSRemotePath}不予保存");
                }
            }
            catch (Exception exp)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, exp.Message + exp.StackTrace);
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, DFSLocalPath + String.Format("文件保存失败{0}", exp.ToString()));
                bokDFS = false;
            }
            return bokDFS;
        }

        /// <summary>
        /// 将红绿蓝值转为CSV
        /// </summary>
        public void SaveResultCSV()
        {
            // Writes copies of the Align and Gamma tables to a CSV under year, year-month and day
            // folders relative to the working directory. The name joins panel ID, product ID, tag
            // and a timestamp to the second. Failures are logged, not thrown.
            string csvFN = "";
            try
            {
                string fn = String.Format("{0:yyyy}", DateTime.Now);
                String fnMonth = String.Format("{0:yyyy-MM}", DateTime.Now);
                String dn = String.Format("{0:yyyy-MM-dd}", DateTime.Now);
                String tn = String.Format("{0:yyyyMMdd-HHmmss}", DateTime.Now);
                csvFN = ".\\测试结果LOG\\" + fn + "\\" + fnMonth + "\\" + dn + "\\"
                + strPanelID.Trim() + "-" + strProductID.Trim() + "-" + "[" + TagName + "]"
                + "-" + tn + ".csv";

                DataSet ds = new DataSet();
                ds.Tables.Add(DataSetPGPatternList.Tables["Align"].Copy());
                ds.Tables.Add(DataSetPGPatternList.Tables["Gamma"].Copy());
                CommonLib.IO.DBCSVFile.SaveDataSetToCSVWithHeader(csvFN, ds);
                LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, csvFN + "保存完毕");

            }
            catch (Exception ex)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, TagName + ex.Message + ex.StackTrace);
                LOG.LogStorage.Logs.Add(LOG.LogLevel.INFO, csvFN + "保存失败");

            }
        }


        /// <summary>
        /// 保存PG数据到JNCD CODE
        /// </summary>
        /// <returns></returns>
        public bool SaveJNCDCode()
        {
            // Fills a new JNCD packet with the cell ID and four patterns, where slots 0 to 3 take
            // the Gamma rows numbered 2, 3, 4 and 1. Each slot gets the side (Flex) luminance and
            // x,y. The after side JNCD of the matching DFS row goes into the field for the
            // recipe's instrument angle, and only that angle's field is set. The JNCD values are
            // read from the dtDFS built by the last SaveDFS call; without one, the Select throws,
            // is logged, and false is returned.
            bool bokJNCD = false;
            try
            {
                InitDic();
                string N_GAMMA_IMAGE_Name = dicDFSCalcResult["GAMMA_IMAGE_Name"];
                string N_AFT_SIDE_JNCD = dicDFSCalcResult["AFT_SIDE_JNCD"];
                packJNCD = new MES.DFS.PACKET_JNCD(1);
                //封包
                packJNCD.chGLSID = this.cellID;

                DataTable dtSrc = this.DataSetPGPatternList.Tables["Gamma"];
                Func<int, DataRow[]> getRows = (int NO) =>
                {
                    string filter = string.Format("[No.]={0}", NO);
                    return dtSrc.Select(filter);
                };
                // The slot order is fixed here; a row number with no Gamma row leaves its slot
                // unfilled.
                int[] dataMap = { 2, 3, 4, 1 };
                for (int i = 0; i < 4; i++)
                {
                    var rows = getRows(dataMap[i]);
                    {
                        if (rows.Count() > 0)
                        {
                            var pgName = rows[0]["Name"].ToString();
                            var LV = rows[0]["Flex L"].ToString();
                            var LX = rows[0]["Flex LX"].ToString();
                            var LY = rows[0]["Flex LY"].ToString();
                            packJNCD.patterns[i].chPatternName = pgName;
                            packJNCD.patterns[i].chLIGHT = LV;
                            packJNCD.patterns[i].chCIEX = LX;
                            packJNCD.patterns[i].chCIEY = LY;
                            var jnfilter = string.Format("[{0}]='", N_GAMMA_IMAGE_Name) + pgName + "'";
                            var rowsJND = dtDFS.Select(jnfilter);
                            if (rowsJND.Count() > 0)
                            {
                                switch (DataSetPGPatternList.FlexInstAngel)
                                {
                                    case DataSetRecipe.InstAngel.Angel30:
                                        packJNCD.patterns[i].chJUDGE30 = rowsJND[0][N_AFT_SIDE_JNCD].ToString();
                                        break;
                                    case DataSetRecipe.InstAngel.Angel45:
                                        packJNCD.patterns[i].chJUDGE45 = rowsJND[0][N_AFT_SIDE_JNCD].ToString();
                                        break;
                                    case DataSetRecipe.InstAngel.Angel60:
                                        packJNCD.patterns[i].chJUDGE60 = rowsJND[0][N_AFT_SIDE_JNCD].ToString();
                                        break;
                                    default:
                                        break;
                                }

                            }
                        }
                    }
                }
                int cbSize2 = Marshal.SizeOf(packJNCD);
                bokJNCD = true;
            }
            catch (Exception exp)
            {
                LOG.LogStorage.Logs.Add(LOG.LogLevel.ERROR, exp.Message + exp.StackTrace);
            }
            // Returns false when an exception was logged above.
            return bokJNCD;

        }




        /// <summary>
        /// Reads the customer from the configuration and checks it against the configured list,
        /// throwing for an unknown one. The three shared maps and KValue are built only while
        /// dicDFSResult is empty, so they stay those of the customer active on the first call,
        /// while the customer field follows the configuration on each call. Duplicate keys in a
        /// pair array keep the first value and log a warning.
        /// </summary>
        private void InitDic()
        {
            var func = new Func<string[][], Dictionary<string, string>>((string[][] strPairArray) =>
            {
                int counter = 0;
                Dictionary<string, string> dicTable = new Dictionary<string, string>(20);
                foreach (var Pair in strPairArray)
                {
                    counter++;
                    string key = Pair[0];
                    string valu = Pair[1];
                    if (!dicTable.ContainsKey(key)) dicTable.Add(key, valu);
                    else
                    {
                        LOG.LogStorage.Logs.Add(LOG.LogLevel.WARN, key + " 已经在 Dictionary 存在,排查是否重复,序列在strPairArray第" + (counter + 1) + ".");
                    }
                }
                return dicTable;
            });

            ConfigValue config = FormMain.configvalue;
            string[] customers = config.Customers;
            customer = config.Customer;
            if (!customers.Contains(customer))
            {
                throw new Exception(string.Format("客户类型 {0} 尚未定义,请在Config.XML中定义", customer));
            }
            // Locking the shared DicNamePair keeps two instances from building the maps at the
            // same time.
            lock (DicNamePair)
            {
                if (dicDFSResult.Count() == 0)
                {
                    string[][] strNamePairArray = DicNamePair[customer][0];
                    dicDFSMustFill = func(strNamePairArray);
                    strNamePairArray = DicNamePair[customer][1];
                    dicDFSResult = func(strNamePairArray);
                    strNamePairArray = DicNamePair[customer][2];
                    dicDFSCalcResult = func(strNamePairArray);
                    KValue = base.LoadKValue();
                }
            }
        }

        /// <summary>
        /// SaveJNCDCode copies this into the packet; nothing in this class assigns it.
        /// </summary>
        public string cellID;

    }

    public enum AppState
    {
        Starting,
        Started,
        Stoping,
        Stoped,
        Error
    }
    /// <summary>
    /// enumChkNone is 2, a state separate from pass and fail.
    /// Each AddValue call raises the total, then exactly one of the success, fail or not-adjusted
    /// counters.
    /// </summary>
    public enum enumCHKType
    {
        enumChkOK,
        enumChkFail,
        enumChkNone
    }
}
