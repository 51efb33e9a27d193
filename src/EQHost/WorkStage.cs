/*
 * Runs one measurement cycle for each cell loading report from the equipment link and reports the
 * outcome. A start or retry event converts the report into the shared HostResult and EQResult
 * records. A background thread then runs either the Gamma white-balance test or the align current
 * test on up to two stations. Each station is mapped to a PG through DicConnect2PGLink by its work
 * stage ID. The Gamma path saves and sends the PG data and folds the PG results into the records,
 * while the align path writes its judgement straight into them; the host result is then sent
 * unless a manual test is active. Index i in EQResult.result, PG_HOST and ListWhiteBalance always
 * refers to the same station.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using EQHost;
using static EQHost.EQ_Conn;
using System.Windows.Forms;
using System.Threading;
using PG_SERVER2.Gamma;
using static EQHost.Host;
using PG_SERVER2.PGHOST;
using PACKET_JNCD = PG_SERVER2.MES.DFS.PACKET_JNCD;

namespace PG_SERVER2.EQHost
{
    public class WorkStage
    {
        /// <summary>
        /// Maps a work stage ID, as given in the results, to its PG link. It must be set before a
        /// test thread starts, because both tests read it without a null check.
        /// </summary>
        public IDictionary<string, PGHOST.PGHost> DicConnect2PGLink { get; set; }


        /// <summary>
        /// The getter reads EQ's client ID, and the setter writes the same value to both EQ and
        /// HOST. ThreadTestAndSend uses it to choose between the Gamma test and the align test.
        /// </summary>
        public eClientID m_eClientID
        {
            get
            {
                return EQ.m_eClientID;
            }
            set
            {
                this.EQ.m_eClientID = this.HOST.m_eClientID = value;
            }
        }

        /// <summary>
        /// Two white-balance workers, one per station index. The constructor gives worker 0
        /// instruments 0 and 1 and worker 1 instruments 2 and 3 from FormMain.ListInst.
        /// </summary>
        public List<Gamma.WhiteBalance> ListWhiteBalance = new List<WhiteBalance>(2);

        /// <summary>
        /// Latest converted cell loading report. The test thread reads this field rather than a
        /// copy, so it holds the data of the most recent start event.
        /// </summary>
        public CellLoadRPT cellLoadRPT = new CellLoadRPT();
        public HostResult HostResult = new HostResult();
        public EQResult EQResult = new EQResult();
        public EQ_Conn EQ = new EQ_Conn();
        public EQ_Conn HOST = new EQ_Conn();
        /// <summary>
        /// PG assigned to each station index in the current cycle. A slot stays null until a test
        /// assigns it, and the save methods skip null slots.
        /// </summary>
        public PGHOST.PGHost[] PG_HOST = new PGHOST.PGHost[2];

        /// <summary>
        /// Local part of the manual-test flag behind the bManualTest property.
        /// </summary>
        bool m_bManualTest = false;

        /// <summary>
        /// Set to true for a fresh measurement and to false for a retry.
        /// </summary>
        bool bNewRecorder = true;

        /// <summary>
        /// Any exception here, such as FormMain.ListInst holding fewer than four instruments, is
        /// shown and logged and leaves the object only partly set up.
        /// </summary>
        public WorkStage(eClientID clientID)
        {
            try
            {
                this.m_eClientID = clientID;
                this.EQ.m_eServerType = eServerType.eEQ;
                this.EQ.EventStartMeasure += OnActionStartMeasure;
                this.EQ.EventStartRetryMeasure += OnActionStartRetryMeasure;
                this.HOST.m_eServerType = eServerType.eHost;

                this.ListWhiteBalance.Add(new WhiteBalance());
                this.ListWhiteBalance.Add(new WhiteBalance());

                this.ListWhiteBalance[0].SetMainInst(FormMain.ListInst[0]);
                this.ListWhiteBalance[0].SetFlexInst(FormMain.ListInst[1]);

                this.ListWhiteBalance[1].SetMainInst(FormMain.ListInst[2]);
                this.ListWhiteBalance[1].SetFlexInst(FormMain.ListInst[3]);

            }
            catch (Exception err)
            {
                MessageBox.Show(err.ToString());
                CommonLib.LOG.LogStorage.Logs.Add(CommonLib.LOG.LogLevel.Error, err.ToString());
            }
        }


        public void SendAlarm(byte AlarmCode, string AlarmMessage)
        {

            // With EnWarning2EQ off, the alarm is dropped without being logged.
            if (FormMain.configvalue.EnWarning2EQ)
            {
                FormMain.ConnManager.SendAlarm(AlarmCode, AlarmMessage);
            }
        }


        /// <summary>
        /// Handles the equipment's start event by converting the report, copying it into both
        /// result records and running the test on a background thread, so the event returns at
        /// once. Being a background thread, it does not keep the process alive at exit.
        /// </summary>
        public void OnActionStartMeasure(object sender, CELLLOADING_RPT e)
        {
            bNewRecorder = true;
            this.cellLoadRPT = structCellLoadRPT2CellLoadRPT(e);

            HostResultGetInformationFromCellLoad(ref this.HostResult, this.cellLoadRPT);
            EQResultGetInformationFromCellLoad(ref this.EQResult, this.cellLoadRPT);

            Thread td = new Thread(() => ThreadTestAndSend(this));
            td.Name = "测试线程";
            td.IsBackground = true;
            td.Start();
        }

        /// <summary>
        /// Reading or writing this reads or writes each assigned PG_HOST entry. The getter is true if
        /// the flag was set here or on either PG.
        /// </summary>
        public bool bManualTest
        {
            get
            {
                bool bFlag1 = PG_HOST[0] != null && PG_HOST[0].bManualTest;
                bool bFlag2 = PG_HOST[1] != null && PG_HOST[1].bManualTest;

                return m_bManualTest || bFlag2 || bFlag1;
            }
            set
            {
                this.m_bManualTest = value;
                if (PG_HOST[0] != null) PG_HOST[0].bManualTest = value;
                if (PG_HOST[1] != null) PG_HOST[1].bManualTest = value;
            }
        }

        /// <summary>
        /// Works like the start handler, but for a retry, whose report is wrapped in cellLoad_rpt.
        /// </summary>
        void OnActionStartRetryMeasure(object sender, CELLLOADING_RPT_RETRY e)
        {
            bNewRecorder = false;
            this.cellLoadRPT = structCellLoadRPT2CellLoadRPT(e.cellLoad_rpt);

            HostResultGetInformationFromCellLoad(ref this.HostResult, this.cellLoadRPT);
            EQResultGetInformationFromCellLoad(ref this.EQResult, this.cellLoadRPT);

            Thread td = new Thread(() => ThreadTestAndSend(this));
            td.Name = "测试线程";
            td.IsBackground = true;
            td.Start();
        }
        /// <summary>
        /// Raised for each assigned station with the PG's tag name and its Gamma table. It fires on
        /// the test thread, so handlers that touch controls have to marshal to the UI thread.
        /// </summary>
        public event EventHandler<DataTable> BindDataGridView;
        /// <summary>
        /// Walks the stations from last to first, starting a white-balance test for each station
        /// with inspMod above zero. It then blocks until both workers' end flags are set before
        /// saving and building results. There can be at most two stations, since ListWhiteBalance
        /// and PG_HOST each hold two entries.
        /// </summary>
        private void WhiteBalanceTest()
        {
            List<ManualResetEvent> lstEvt = new List<ManualResetEvent>(2);
            lstEvt.Add(ListWhiteBalance[0].m_EventEndFlag);
            lstEvt.Add(ListWhiteBalance[1].m_EventEndFlag);
            for (int i = this.EQResult.result.Count() - 1; i >= 0; i--)
            {
                ListWhiteBalance[i].Tag = this.EQResult.result[i].workStageID;

                ListWhiteBalance[i].workStage = this;
                string StageID = this.EQResult.result[i].workStageID;
                if (!DicConnect2PGLink.ContainsKey(StageID))
                {
                    CommonLib.LOG.LogStorage.Logs.Add(CommonLib.LOG.LogLevel.Error, StageID + "PG不存在,请确认PG");
                    // A station with no linked PG is only logged. Its PG_HOST slot is emptied so that
                    // nothing of the last cycle's PG is reported for it.
                    PG_HOST[i] = null;
                    continue;
                }

                PG_HOST[i] = DicConnect2PGLink[StageID];
                DataTable dtTmp = PG_HOST[i].DataSetPGPatternList.Tables["Gamma"];
                if (BindDataGridView != null)
                    BindDataGridView(PG_HOST[i].TagName, dtTmp);
                PG_HOST[i].cellID = this.EQResult.result[i].cellID;
                PG_HOST[i].strPanelID = this.cellLoadRPT.result[i].strcellID;
                // Zero or below means the cell is not tested: its result is R, and its statistics,
                // DFS and CSV are saved right away.
                if (this.EQResult.result[i].inspMod > 0)
                {
                    PG_HOST[i].strProductID = this.cellLoadRPT.strProductID;
                    ListWhiteBalance[i].StartTest();
                }
                else
                {
                    PGHost.ClearGammaPreResult(dtTmp);
                    PG_HOST[i].strTestResult = "R";
                    PG_HOST[i].SaveStatisticsInfo(enumCHKType.enumChkNone);
                    PG_HOST[i].SaveDFS();
                    PG_HOST[i].SaveResultCSV();
                }
                
                // Short gap between starting one station and the next.
                Thread.Sleep(100);
            }
            Thread.Sleep(2000);

            // Waits with no timeout until the end flags of ListWhiteBalance[0] and [1] are both
            // set.
            WaitHandle.WaitAll(lstEvt.ToArray());

            // DV reports and JNCD codes are sent from the PG data first, and then MakeEQResult
            // copies the results into the records that SendResult later sends.
            SaveIni(PG_HOST);
            SaveJNCDCode(PG_HOST);
            MakeEQResult();
            CommonLib.LOG.LogStorage.Logs.Add(CommonLib.LOG.LogLevel.Trace, "两个Gamma工位测试线程结束");

        }

        /// <summary>
        /// Turns each linked PG's result string into a customer-specific code. The string is
        /// strTestResult, or DefectCodes[0] from the pattern list when strTestResult is empty.
        /// </summary>
        void MakeEQResult()
        {
            ConfigValue cfg = FormMain.configvalue;
            switch (cfg.Customer)
            {
                case "V2":
                    for (int i = this.EQResult.result.Count() - 1; i >= 0; i--)
                    {
                        string[] lstDefect = new string[] { };
                        string StageID = this.EQResult.result[i].workStageID;
                        // A station with no linked PG was not tested and keeps its empty result.
                        if (!DicConnect2PGLink.TryGetValue(StageID, out PGHOST.PGHost pgHost)) continue;
                        string sResultTmp = pgHost.DataSetPGPatternList.DefectCodes[0];
                        lstDefect = pgHost.GetDefCode();
                        if (pgHost.strTestResult != "") sResultTmp = pgHost.strTestResult;
                        // V2 keeps only the first character, written as a two-digit hex byte, so
                        // "A" (0x41) becomes "41-00-00". The byte cast truncates any character
                        // above 0xFF.
                        Byte FrontByte = (byte)sResultTmp[0];
                        string sResult = FrontByte.ToString("x2") + "-00-00";
                        this.EQResult.result[i].result = sResult;
                        this.HostResult.result[i].m_StrInspectResult = sResult;
                        this.HostResult.result[i].dtEnd = pgHost.dtPowerOFF;
                        this.HostResult.result[i].m_defCodeNum = lstDefect.Count();
                        // AddRange appends to the list that the cell loading cleared.
                        this.HostResult.result[i].ListmDefCode.AddRange(lstDefect);
                    }
                    break;
                case "t4":
                    for (int i = this.EQResult.result.Count() - 1; i >= 0; i--)
                    {
                        string[] lstDefect = new string[] { };
                        string StageID = this.EQResult.result[i].workStageID;
                        if (!DicConnect2PGLink.TryGetValue(StageID, out PGHOST.PGHost pgHost)) continue;
                        string sResultTmp = pgHost.DataSetPGPatternList.DefectCodes[0];
                        lstDefect = pgHost.GetDefCode();
                        if (pgHost.strTestResult != "") sResultTmp = pgHost.strTestResult;
                        // t4 encodes the whole string with the system default encoding and joins
                        // the hex bytes with dashes, so "OK" becomes "4F-4B".
                        string sResult = BitConverter.ToString(Encoding.Default.GetBytes(sResultTmp));
                        this.EQResult.result[i].result = sResult;
                        this.HostResult.result[i].m_StrInspectResult = sResult;
                        this.HostResult.result[i].dtEnd = pgHost.dtPowerOFF;
                        this.HostResult.result[i].m_defCodeNum = lstDefect.Count();
                        this.HostResult.result[i].ListmDefCode.AddRange(lstDefect);
                    }
                    break;
                // Any other customer leaves the result records as the cell loading filled them.
                default:
                    break;
            }

        }

        /// <summary>
        /// Saves the JNCD code of each assigned PG and sends its packet to the equipment only when
        /// the save succeeds. A failed save makes the result false, but the remaining PGs are still
        /// processed.
        /// </summary>
        bool SaveJNCDCode(PGHOST.PGHost[] pgHost)
        {

            bool bResult = true;
            int i = 0, cnt = pgHost.Count();


            //save jncd;
            for (i = 0; i < cnt; i++)
            {
                if (pgHost[i] != null)
                {
                    if (!pgHost[i].SaveJNCDCode())
                    {
                        bResult = false;
                    }
                    else
                    {
                        SendCJND2EQ(pgHost[i].packJNCD);
                    }
                }
            }


            return bResult;
        }
        void SendCJND2EQ(PACKET_JNCD packJNCD)
        {
            FormMain.ConnManager.SendJNCDResult(packJNCD);
        }

        /// <summary>
        /// Sends the DV data report for each assigned PG; making the report also saves its ini
        /// file. It always returns true.
        /// </summary>
        public bool SaveIni(PGHOST.PGHost[] pgHost)
        {

            bool bResult = true;
            int i = 0;
            for (i = 0; i < pgHost.Count(); i++)
            {
                if (pgHost[i] != null)
                {
                    pgHost[i].SendDVDataReport();
                }
            }
           
            return bResult;
        }

        /// <summary>
        /// Saves DFS data for every assigned PG and returns false if any save fails, without
        /// stopping at the first failure.
        /// </summary>
        public bool SaveDFS(PGHOST.PGHost[] pgHost)
        {

            bool bResult = true;
            int i = 0;
            for (i = 0; i < pgHost.Count(); i++)
            {
                if (pgHost[i] != null)
                {
                    if (!pgHost[i].SaveDFS())
                    {
                        bResult = false;
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Resets the SUCCESSED column to false on every row. A null table or a missing column ends
        /// in the catch and is only logged.
        /// </summary>
        void ClearBalancedFlag(DataTable dtGamma)
        {

            try
            {
                foreach (DataRow dr in dtGamma.Rows)
                {
                    dr["SUCCESSED"] = false;
                }
            }
            catch (Exception ex)
            {
                CommonLib.LOG.LogStorage.Logs.Add(CommonLib.LOG.LogLevel.Error, ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs in two passes. The first powers each tested station's PG and shows the Align
        /// pattern, and one shared wait lets the panels light. The second reads each station's
        /// current and judges it. Any exception stops both passes for the remaining stations and is
        /// only logged.
        /// </summary>
        void AlignTest()
        {
            try
            {
                string[] lstDefect = new string[] { };
                float nDelayTime = 2000;
                float Max_I = 1000;
                float Min_I = 100;

                for (int i = 0; i < this.EQResult.result.Count(); i++)
                {
                    if (this.EQResult.result[i].inspMod > 0)
                    {
                        if (DicConnect2PGLink.ContainsKey(this.EQResult.result[i].workStageID))
                        {
                            this.PG_HOST[i] = DicConnect2PGLink[this.EQResult.result[i].workStageID];
                            this.PG_HOST[i].strPanelID = cellLoadRPT.result[i].strcellID;
                            this.PG_HOST[i].strProductID = cellLoadRPT.strProductID;
                            DataTable dtTag = this.PG_HOST[i].DataSetPGPatternList.Tables["Align"];

                            if (dtTag == null)
                            {
                                throw new Exception("Recipe中Align设置不存在，请检查Recipe文件 ");
                            }

                            string szTag = dtTag.Rows[0]["Name"].ToString();
                            // An empty LightTime falls back to 1000 ms. The variable is shared, so
                            // the wait after the loop uses the value of the last station
                            // processed, or 2000 if no station was.
                            if (dtTag.Rows[0]["LightTime"].ToString() != "")
                                nDelayTime = Convert.ToSingle(dtTag.Rows[0]["LightTime"].ToString());
                            else
                                nDelayTime = 1000;
                           
                            if (this.PG_HOST[i].Power_on())
                            {
                                this.PG_HOST[i].Pattern_select(szTag, false);
                            }
                            else
                            {
                                string strError = "PG 下载Pattern不正确,请重新下载";
                                // A failed power-on raises an alarm, but the loop goes on and the
                                // second pass still judges this station.
                                SendAlarm(Convert.ToByte(EQErrorCode.ErrorRecipeNotFound), strError);
                            }
                            DataTable dtTmp = this.PG_HOST[i].DataSetPGPatternList.Tables["Gamma"];
                            ClearBalancedFlag(dtTmp);
                        }
                    }
                }

                Thread.Sleep((int)nDelayTime);

                for (int i = 0; i < this.EQResult.result.Count(); i++)
                {
                    if (DicConnect2PGLink.ContainsKey(this.EQResult.result[i].workStageID))
                    {
                        this.PG_HOST[i] = DicConnect2PGLink[this.EQResult.result[i].workStageID];
                        if (this.EQResult.result[i].inspMod > 0)
                        {
                            string sJudge="A";
                            DataTable dtTmp = this.PG_HOST[i].DataSetPGPatternList.Tables["Align"];
                            // Judges by the absolute value of channel 3's current, with exclusive
                            // bounds. With Min_I 100 and Max_I 1000, a current of 500 gives A,
                            // while 100 or 1000 gives S.
                            float Current = Math.Abs(this.PG_HOST[i].powerInfo.vol_cur[3].Current);
                            dtTmp.Rows[0]["Current"] = Current;
                            Max_I = Convert.ToSingle(dtTmp.Rows[0]["Max_I"]);
                            Min_I = Convert.ToSingle(dtTmp.Rows[0]["Min_I"]);
                            if (Current<Max_I&& Current>Min_I)
                            {
                                sJudge = "A";
                            }
                            else
                            {
                                sJudge = "S";
                            }
                            this.PG_HOST[i].strTestResult = sJudge;
                            // Powers off only when configured, but dtPowerOFF is stamped either
                            // way.
                            if (FormMain.configvalue.bPowerOffLight > 0)
                                this.PG_HOST[i].Power_off();
                            this.PG_HOST[i].dtPowerOFF = DateTime.Now;
                            this.EQResult.result[i].result = sJudge;
                            this.HostResult.result[i].m_StrInspectResult = sJudge;
                            this.HostResult.result[i].m_defCodeNum = 0;
                            this.HostResult.result[i].ListmDefCode.AddRange(lstDefect);
                            this.HostResult.result[i].dtEnd = DateTime.Now;
                        }
                        else
                        {
                            // Stations that are not tested are only marked R on the PG, and their
                            // result records stay as loaded.
                            this.PG_HOST[i].strTestResult = "R";
                        }
                    }
                    
                }
            }
            catch (Exception Ex)
            {
                CommonLib.LOG.LogStorage.Logs.Add(CommonLib.LOG.LogLevel.Error, Ex.Message + Ex.StackTrace);
            }
        }
        public delegate void EventStageInfoChangeHandler(object sender);
        public event EventStageInfoChangeHandler EventStageInfoChange;
        /// <summary>
        /// Runs on the test thread: it notifies listeners, picks the test by client ID, then sends
        /// the host result unless a manual test is active. Resetting bManualTest afterwards also
        /// clears the flag on both assigned PGs.
        /// </summary>
        void ThreadTestAndSend(WorkStage workStage)
        {
            if (EventStageInfoChange != null)
                EventStageInfoChange(workStage);
            if (m_eClientID == eClientID.eClient_Gamma)
            {
                WhiteBalanceTest();
            }
            else
            {
                AlignTest();
            }

            if (!bManualTest)
            {
                SendResult();
            }
            bManualTest = false;
        }

        /// <summary>
        /// Sends HostResult through the connection manager.
        /// </summary>
        public void SendResult()
        {
            INSPECTRESULT_IPC2EQ_RPT eqResult = ClassHostRPT2EQRPT(this.EQResult);
            FormMain.ConnManager.Insp_Result(this.HostResult);
        }

        /// <summary>
        /// Only records the address and port on the connection and returns true. No connection is
        /// opened here.
        /// </summary>
        public bool Connect(EQ_Conn Server, string IP, ushort Port)
        {
            Server.strIP = IP;
            Server.iPort = Port;
            return true;
        }

        /// <summary>
        /// Tears the connection down through SysIPCUnInit.
        /// </summary>
        public void Disconnect(EQ_Conn Server)
        {
            Server.SysIPCUnInit();
        }

        /// <summary>
        /// Alarm codes that callers convert to a byte for SendAlarm.
        /// </summary>
        public enum EQErrorCode
        {
            ErrorCommon = 2,
            ErrorRecipeNotFound = 3,
            /// <summary>
            /// Shares value 3 with ErrorRecipeNotFound, so the two cannot be told apart once
            /// converted to a byte.
            /// </summary>
            ErrorRecipeNotMatch = 3,
            ErrorPGInstError = 5,
            ErrorHostConnectError = 6,
            ErrorSameStage = 7,
            ErrorSameInst = 8,
            ErrorRandomNG = 9,
            ErrorOCP = 10
        }
    }
}
