/*
 * Drives a serial colour analyser, and turns gamma test results into a DV ini file plus a flat
 * name/value list. CA410 opens the port in InitConnect and replays a fixed command script, with a
 * blocking read after each command. Only after that script does it hook DataReceived, so later
 * reads in ReadLxy can wait on EventReceive. ReadLxy sends one measurement command and parses
 * three numbers from the reply line, while Stop closes the port and clears Connected, so
 * InitConnect must run again before ReadLxy reads anything. CDVData.MakeDV looks up a result row
 * for each DVList entry, copies its values into a GammaIniFile by reflection, saves the file, and
 * then flattens it with GetRecipeDatas into RecipeDataOne pairs kept in DVData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

using CommonLib;
using System.Diagnostics;
using CDCdriver;
using PG_SERVER2.EDITOR;
using System.Data;
using CommonLib.Gamma;
using System.Reflection;
using CommonLib.LOG;
using CommonLib.ServerStateFile;
using PG_SERVER2.PGHOST;

namespace PG_SERVER2
{
    /// <summary>
    /// Keeps one SerialPort and one ManualResetEvent that are shared by InitConnect, the
    /// DataReceived handler, ReadAll and ReadLxy; the port exists only after InitConnect has run.
    /// </summary>
    public class CA410 : PG_SERVER2.INST.CAnalyseDevice
    {
        /// <summary>
        /// Set from IsOpen right after Open in InitConnect, and cleared by a failed InitConnect or
        /// by Stop; ReadLxy does nothing while it is false.
        /// </summary>
        public override bool Connected
        {
            get;
            set;
        }
        /// <summary>
        /// Manual-reset, so once set it stays signalled until ReadAll or ReadLxy resets it; only
        /// the DataReceived handler sets it, and that handler is hooked at the end of InitConnect.
        /// </summary>
        ManualResetEvent EventReceive = new ManualResetEvent(false);
        /// <summary>
        /// Built anew by each InitConnect call that finds Connected false; it is null before the
        /// first call, which Stop checks for.
        /// </summary>
        System.IO.Ports.SerialPort serPort = null;
        /// <summary>
        /// 分析仪
        /// </summary>
        /// <param name="comPort"></param>
        public CA410(int comPort)
        {
            // The inherited port field becomes the port name, so 3 gives "Com3"; nothing is opened
            // here.
            port = "Com" + comPort;
        }

        public override bool InitConnect()
        {
            // Blocking reader used only by the setup script, before DataReceived is hooked. It
            // reads up to 20 bytes at a time into a 200-byte buffer and stops once the decoded
            // text holds "\r", once more than 180 bytes are in, or after 1000 polls of 5 ms.
            // Callers ignore its result, so a missing reply does not stop the script.
            Func<bool> ReadAll = () =>
            {
                bool ret = true;
                byte[] buf = new byte[200];
                string strRec = "";
                int p = 0;
                int dh = 0;
                int timeOut = 0;
                while (true)
                {
                    try
                    {
                        // Read waits until at least one byte arrives. If ReadTimeout (2 s) passes
                        // first, it throws TimeoutException, which ends this read quietly with
                        // false; other exceptions are logged and also return false.
                        dh = serPort.Read(buf, p, 20);
                    }
                    catch (Exception ex)
                    {
                        if (!(ex is TimeoutException))
                            LogStorage.Logs.Add(LogLevel.DEBUG, Tag + "色度分析仪读出错误:" + ex.ToString());
                        return false;
                    }
                    p += dh;
                    // Past 180 bytes fewer than 20 free bytes remain, so stopping here keeps the
                    // next 20-byte Read at offset p inside the buffer.
                    if (p > (buf.Count() - 20))
                        break;
                    // The whole 200-byte buffer is decoded, so bytes not yet filled appear as NUL
                    // characters after the reply text.
                    strRec = System.Text.Encoding.Default.GetString(buf);
                    if (strRec.Contains("\r"))
                        break;
                    // Counts 5 per round to match the 5 ms sleep, so the cap of 5000 is about 1000
                    // rounds, plus any time spent waiting inside Read.
                    timeOut += 5;
                    if (timeOut >= 5000)
                        break;
                    Thread.Sleep(5);
                }
                return ret;

            };

            try
            {
                // A second call while connected returns true at once, without reopening the port
                // or replaying the script.
                if (Connected)
                    return Connected;

                serPort = new System.IO.Ports.SerialPort();
                serPort.PortName = port;

                // The line settings (38400 baud, 7 data bits, even parity, two stop bits,
                // XOn/XOff) have to match the instrument; a mismatch shows up as garbled or
                // missing replies, not as an exception from Open.
                serPort.Parity = System.IO.Ports.Parity.Even;
                serPort.StopBits = System.IO.Ports.StopBits.Two;
                serPort.Handshake = System.IO.Ports.Handshake.XOnXOff;

                serPort.BaudRate = 38400;
                serPort.DataBits = 7;
                serPort.ReadTimeout = 2 * 1000;
                // NewLine only affects ReadLine and WriteLine, which this class never calls;
                // commands carry their own "\r", and replies are scanned for it by hand.
                serPort.NewLine = "\r";

                serPort.Open();

                Connected = serPort.IsOpen;

                if (!Connected)
                    return Connected;
                // Started is reported before any command is sent; if the script later throws, the
                // catch switches the state to Error.
                SetAppState(INST.CAnalyseDevice.AppState.Started);

                // Each command is written and its reply read and discarded before the next one is
                // sent, so replies do not pile up in the input buffer. The script is sent strictly
                // in this order, with each string sent exactly as written.
                serPort.Write("COM,1\r");
                ReadAll();
                serPort.Write("IDP\r");
                ReadAll();
                serPort.Write("IDO,1\r");
                ReadAll();

                serPort.Write("COM,0\r");
                ReadAll();

                serPort.Write("COM,1\r");
                ReadAll();
                serPort.Write("IDP\r");
                ReadAll();
                serPort.Write("IDO,1\r");
                ReadAll();

                serPort.Write("COM,2\r");
                ReadAll();
                serPort.Write("IDP\r");
                ReadAll();
                serPort.Write("RPR\r");
                ReadAll();
                serPort.Write("STR,18\r");
                ReadAll();
                serPort.Write("CAL,0\r");
                ReadAll();
                serPort.Write("UCS,0\r");
                ReadAll();
                serPort.Write("IDO,1\r");
                ReadAll();
                serPort.Write("FCR\r");
                ReadAll();
                serPort.Write("STR,0\r");
                ReadAll();
                serPort.Write("STR,1\r");
                ReadAll();

                serPort.Write("STR,28\r");
                ReadAll();

                serPort.Write("STR,10\r");
                ReadAll();
                serPort.Write("STR,11\r");
                ReadAll();
                serPort.Write("STR,3\r");
                ReadAll();
                serPort.Write("STR,4\r");
                ReadAll();
                serPort.Write("STR,5\r");
                ReadAll();
                serPort.Write("STR,6\r");
                ReadAll();
                serPort.Write("STR,7\r");
                ReadAll();
                serPort.Write("STR,8\r");
                ReadAll();
                serPort.Write("MCH,00\r");
                ReadAll();
                serPort.Write("STR,9\r");
                ReadAll();
                serPort.Write("MCH, 0\r");
                ReadAll();
                serPort.Write("STR,12\r");
                ReadAll();
                serPort.Write("STR,17\r");
                ReadAll();
                serPort.Write("STR,19\r");
                ReadAll();
                serPort.Write("STR,21\r");
                ReadAll();
                serPort.Write("STR,22\r");
                ReadAll();
                serPort.Write("STR,29\r");
                ReadAll();
                serPort.Write("STR,30\r");
                ReadAll();
                serPort.Write("STR,24\r");
                ReadAll();
                serPort.Write("STR,25\r");
                ReadAll();
                serPort.Write("STR,26\r");
                ReadAll();
                serPort.Write("STR,27\r");
                ReadAll();
                serPort.Write("DPR,1\r");
                ReadAll();
                serPort.Write("STR,1,3\r");
                ReadAll();

                serPort.Write("STR,1,4\r");
                ReadAll();
                serPort.Write("STR,1,24\r");
                ReadAll();
                serPort.Write("STR,1,25\r");
                ReadAll();
                serPort.Write("ACS,1,1.0,10\r");
                ReadAll();
                serPort.Write("JCS,1,1.0,10\r");
                ReadAll();
                serPort.Write("OPR,1\r");
                ReadAll();
                serPort.Write("AID,1\r");
                ReadAll();
                serPort.Write("IDO,1\r");
                ReadAll();
                serPort.Write("CDS,2020,3,6\r");
                ReadAll();
                serPort.Write("STR,1,23\r");
                ReadAll();
                serPort.Write("DPR,1\r");
                ReadAll();
                serPort.Write("MDS,0\r");
                ReadAll();
                serPort.Write("FCS,0,1\r");
                ReadAll();
                serPort.Write("RPR\r");
                ReadAll();
                serPort.Write("SNF,0\r");
                ReadAll();
                serPort.Write("IDO,1\r");
                ReadAll();
                serPort.Write("IDP,1\r");
                ReadAll();
                serPort.Write("STR,0\r");
                ReadAll();
                serPort.Write("STR,20\r");
                ReadAll();
                serPort.Write("FCR\r");
                ReadAll();

                //**************校准
                serPort.Write("MDS,6\r");
                ReadAll();
                serPort.Write("FCS,2,0\r");
                ReadAll();
                serPort.Write("MMS,2\r");
                ReadAll();

                serPort.Write("MDS,6\r");
                ReadAll();
                serPort.Write("FCS,1,0\r");
                ReadAll();
                serPort.Write("MMS,2\r");
                ReadAll();

                serPort.Write("MDS,6\r");
                ReadAll();
                serPort.Write("FCS,0,0\r");
                ReadAll();
                serPort.Write("MMS,2\r");
                ReadAll();


                serPort.Write("MDS,0\r");
                ReadAll();
                serPort.Write("FCS,0,1\r");
                ReadAll();
                serPort.Write("MMS,1\r");
                ReadAll();

                serPort.Write("IDO,1\r");
                ReadAll();
                serPort.Write("RPR,1\r");
                ReadAll();

                serPort.Write("MDS,0\r");
                ReadAll();
                serPort.Write("FCS,0,1\r");
                ReadAll();
                serPort.Write("MMS,1\r");
                ReadAll();
                serPort.Write("ACS,1.0,10\r");
                ReadAll();

                serPort.Write("STR,1,23\r");
                ReadAll();
                serPort.Write("STR,1,23\r");
                ReadAll();
                // The current local time goes out as ZRC,1 followed by year, month, day, hour,
                // minute and second, each without zero padding, so a time of 9:05:07 ends in
                // ",9,5,7".
                DateTime dtDateTime = DateTime.Now;
                int nYear = dtDateTime.Year;
                int nMonth = dtDateTime.Month;
                int nDay = dtDateTime.Day;

                int nHour = dtDateTime.Hour;
                int nMinute = dtDateTime.Minute;
                int nSecond = dtDateTime.Second;

                string strDateTime = string.Format("ZRC,1,{0},{1},{2},{3},{4},{5}\r", nYear, nMonth, nDay, nHour, nMinute, nSecond);

                serPort.Write(strDateTime);
                ReadAll();
                serPort.Write("STR,1,23\r");
                ReadAll();
                // Ca410ReadMode picks one of two FSC/SCS pairs; the rest of the script is the same
                // either way.
                if (FormMain.configvalue.Ca410ReadMode)
                {
                    serPort.Write("FSC,1\r");
                    ReadAll();
                    serPort.Write("SCS,0\r");
                    ReadAll();
                }
                else
                {
                    serPort.Write("FSC,3\r");
                    ReadAll();
                    serPort.Write("SCS,3\r");
                    ReadAll();
                }
                // The configured channel is inserted as is, so a setting of 5 sends "MCH,5\r".
                serPort.Write(string.Format("MCH,{0}\r", FormMain.configvalue.Ca410CalibrationChannel));
                ReadAll();
                // The pause lets late replies arrive. DataReceived is hooked only now, so setup
                // traffic never signals EventReceive. DiscardInBuffer then drops leftover bytes,
                // so the first ReadAll sees only the reply to its own command.
                Thread.Sleep(100);
                serPort.DataReceived += SerPort_DataReceived;

                serPort.DiscardInBuffer();
                LogStorage.Logs.Add(LogLevel.INFORMATION, Tag + "色度分析仪初始化完成");
            }
            catch (Exception ex)
            {
                // On any exception the port is closed again, so a failed setup reads as not
                // connected and the next InitConnect starts over.
                serPort?.Close();
                Connected = false;
                SetAppState(INST.CAnalyseDevice.AppState.Error);
                LogStorage.Logs.Add(LogLevel.DEBUG, ex.Message + ex.StackTrace);
                var msg = "CA410 " + Tag + "\n" + ex.Message + "\n" + ex.StackTrace;
                AddMsg(msg, BaseForm.MsgInfoType.ERR);
            }
            return Connected;
        }
        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SerPort_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // Runs on a SerialPort worker thread; it only signals that bytes have arrived and
            // leaves the reading to ReadAll.
            EventReceive.Set();
        }
        /// <summary>
        /// 分析仪关闭
        /// </summary>
        public override void Stop()
        {
            // With no port yet, only Connected and the state change; after the port is closed, the
            // next InitConnect builds a new port because Connected is false.
            if (serPort != null)
            {
                serPort.Close();
                serPort.DataReceived -= SerPort_DataReceived;
            }
            Connected = false;
            SetAppState(INST.CAnalyseDevice.AppState.Stoped);
        }

        /// <summary>
        /// Lxy needs at least three slots: reply fields 3, 4 and 5 go to Lxy[0], Lxy[1] and Lxy[2],
        /// and the log message labels Lxy[2] as L and the first two as x and y. When not connected,
        /// the method returns false and leaves Lxy untouched.
        /// </summary>
        public override bool ReadLxy(ref double[] Lxy)
        {
            string msg = string.Empty;
            bool ret = false;
            try
            {
                if (Connected)
                {
                    // Clears any earlier signal before writing, so the event does not end
                    // ReadAll's wait before this command's reply; bytes already waiting in the
                    // port can still do so through BytesToRead.
                    EventReceive.Reset();

                    serPort.Write("MES,1\r");
                    string strRec = ReadAll();
                    string[] arrRetStr = strRec.Split(',');
                    // Success needs "OK0" anywhere in the reply and at least six comma-separated
                    // fields; for a reply split into a,b,c,x,y,L, the values at indexes 3 to 5 are
                    // x, y and L.
                    if (strRec.Contains("OK0") && arrRetStr.Count() > 5)
                    {
                        // double.Parse uses the current culture and throws on text it cannot read.
                        // The catch below then leaves ret false, but any slots already assigned
                        // keep their new values.
                        Lxy[0] = double.Parse(arrRetStr[3]);
                        Lxy[1] = double.Parse(arrRetStr[4]);
                        Lxy[2] = double.Parse(arrRetStr[5]);
                        ret = true;
                        msg = string.Format("CA410 " + Tag + "读取色度坐标 L:{0} Lx:{1} Ly:{2}", Lxy[2], Lxy[0], Lxy[1]);
                        AddMsg(msg, BaseForm.MsgInfoType.SUCCESS);
                    }
                    else
                    {
                        msg = string.Format("CA410 " + Tag + " 读取错误信息{0}", strRec);
                        // Only Lxy[0] is zeroed; Lxy[1] and Lxy[2] keep whatever they held before.
                        Lxy[0] = 0;
                        AddMsg(msg, BaseForm.MsgInfoType.ERR);
                    }
                }
            }
            catch (Exception ex)
            {
                LogStorage.Logs.Add(LogLevel.DEBUG, ex.Message + ex.StackTrace);
                msg = "CA410 " + Tag + "\n" + ex.Message + "\n" + ex.StackTrace;
                AddMsg(msg, BaseForm.MsgInfoType.ERR);
            }
            return ret;
        }

        /// <summary>
        /// Waits for the reply to the last command sent and returns the decoded buffer, which can
        /// be empty or partial. Before its first Read it waits for EventReceive or for BytesToRead
        /// to become nonzero.
        /// </summary>
        public string ReadAll()
        {
            byte[] buf = new byte[200];
            string strRec = "";
            int p = 0;
            int dh = 0;
            bool over = true;
            try
            {
                // If no data arrives within 5 s, nothing is read, over stays true, and the timeout
                // is logged with an empty string. Mono never raises DataReceived, so the port is
                // polled as well.
                if (SpinWait.SpinUntil(() => EventReceive.WaitOne(0) || serPort.BytesToRead > 0, 5 * 1000))
                {
                    while (over)
                    {
                        // Each Read still obeys the 2 s ReadTimeout. A timeout goes to the catch
                        // with over still true, so the partial text is logged as a timeout and
                        // returned.
                        dh = serPort.Read(buf, p, 20);
                        p += dh;
                        // More than 180 bytes without "\r" also ends the loop with over still
                        // true, which is then reported as a timeout.
                        if (p > (buf.Count() - 20))
                            break;
                        strRec = System.Text.Encoding.Default.GetString(buf);
                        if (strRec.Contains("\r"))
                        {
                            over = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!(ex is TimeoutException))
                    LogStorage.Logs.Add(LogLevel.DEBUG, Tag + "色度分析仪读出错误:" + ex.ToString());
            }
            finally
            {
                // Resetting in finally leaves the event clear for the next command on every exit,
                // including after exceptions.
                EventReceive.Reset();
            }
            if (over)
            {
                LogStorage.Logs.Add(LogLevel.DEBUG, string.Format("色度分析仪读出超时：{0}", strRec));
            }
            return strRec;
        }
    }
    /// <summary>
    /// Holds a panel id and the flattened DV name/value pairs set by the last MakeDV call that
    /// reached its end.
    /// </summary>
    public class CDVData
    {
        /// <summary>
        /// Sequential with Pack 1, so the two strings sit back to back. Each occupies a fixed
        /// 21-character slot when marshalled, terminator included.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RecipeDataOne
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string DVName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string DVValue;
            /// <summary>
            /// The argument is not used; the constructor only starts both strings as empty instead
            /// of null.
            /// </summary>
            public RecipeDataOne(int x)
            {
                this.DVName = string.Empty;
                this.DVValue = string.Empty;
            }
        }
        public string PanelID { get; set; }
        public RecipeDataOne[] DVData { get; set; }
        /// <summary>
        /// The dataset must contain a "Gamma" table of results keyed by [Name] and a "DVList"
        /// table. In DVList, column 0 is the DV name prefix and column 1 is the pattern name. The
        /// method returns false if the dataset or either table is missing.
        /// </summary>
        public bool MakeDV(DataSetRecipe DataSetPGPatternList, string strTestResult, DateTime datetime, string strPanelID)
        {
            // Every value is written onto this object's DVData before SaveIniFile writes it out,
            // and the same object is flattened by GetRecipeDatas afterwards.
            GammaIniFile StageIDIni = new GammaIniFile();
            System.Data.DataTable dtResult = null;
            System.Data.DataTable dtDVList = null;
            if (DataSetPGPatternList != null)
            {
                if (DataSetPGPatternList.Tables.Contains("Gamma"))
                    dtResult = DataSetPGPatternList.Tables["Gamma"];
                else
                {
                    LogStorage.Logs.Add(LogLevel.DEBUG, ("没有Gamma表,SaveIni  保存失败"));
                    return false;
                }

                if (DataSetPGPatternList.Tables.Contains("DVList"))
                    dtDVList = DataSetPGPatternList.Tables["DVList"];
                else
                {
                    LogStorage.Logs.Add(LogLevel.DEBUG, ("没有DVList表,SaveIni  保存失败"));
                    return false;
                }
            }
            else
                return false;
            // Quotes in the pattern name are doubled for the filter syntax, so W'1 becomes
            // [Name]='W''1'; callers use only the first matching row.
            Func<string, DataRow[]> selectDataRow = (string PatternName) =>
            {
                string filterExpression = string.Format("[Name]='{0}'", PatternName.Replace("'", "''"));
                return dtResult.Select(filterExpression);

            };
            // Builds each property name as prefix, underscore and suffix, so prefix R with X1
            // targets R_X1. The name must match a property on DVData exactly, and that property
            // must accept a string; names with no matching property are skipped without a message.
            Action<string, string[], string[]> setFields = (string DVPrefix, string[] strPropertiesNames, string[] FieldValues) =>
              {
                  for (int j = 0; j < strPropertiesNames.Count(); j++)
                  {
                      string PropertiesName = DVPrefix + "_" + strPropertiesNames[j];
                      {
                          PropertyInfo[] infos = StageIDIni.DVData.GetType().GetProperties();
                          for (int i = 0; i < infos.Count(); i++)
                          {
                              if (infos[i].Name == PropertiesName)
                              {
                                  infos[i].SetValue(StageIDIni.DVData, FieldValues[j]);
                                  break;
                              }
                          }
                      }
                  }
              };
            ConfigValue cv = FormMain.configvalue;
            string ScpPath = cv.IniLocalPath;

            // The same test result string is stored in all three judge and grade properties.
            StageIDIni.DVData.CELL_JUDGE = strTestResult;
            StageIDIni.DVData.GAMMA_JUDGE = strTestResult;
            StageIDIni.DVData.GAMMA_GRADE = strTestResult;

            // DVList is copied into a two-column array; ToString turns DBNull cells into empty
            // strings.
            string[,] arrDVList = new string[dtDVList.Rows.Count, 2];
            for (int i = 0; i < dtDVList.Rows.Count; i++)
            {
                arrDVList[i, 0] = dtDVList.Rows[i][0].ToString();
                arrDVList[i, 1] = dtDVList.Rows[i][1].ToString();
            }
            // The default "0" gives the key a value even when DVList has no W entry. Each W entry
            // that finds a row overwrites it, so the last such entry wins.
            StageIDIni.DVData.AFT_SIDE_JNCD = "0";
            for (int j = 0; j < arrDVList.GetLength(0); j++)
            {
                string dvPrefix = arrDVList[j, 0];
                string patternName = arrDVList[j, 1];
                DataRow[] drs = selectDataRow(patternName);
                // Only the first matching row is used. A missing pattern is logged, and its
                // properties keep their earlier values.
                if (drs.Count() > 0)
                {
                    // These column names must exist in the Gamma table, otherwise the DataRow
                    // indexer throws, and nothing here catches it.
                    string v1 = drs[0]["Result LX"].ToString();
                    string v2 = drs[0]["Result LY"].ToString();
                    string v3 = drs[0]["Result L"].ToString();
                    string v4 = drs[0]["Flex LX"].ToString();
                    string v5 = drs[0]["Flex LY"].ToString();
                    string v6 = drs[0]["Flex L"].ToString();
                    string v7 = drs[0]["Voltage R"].ToString();
                    string v8 = drs[0]["Voltage G"].ToString();
                    string v9 = drs[0]["Voltage B"].ToString();
                    string v10 = drs[0]["EndCurrent"].ToString();

                    string[] values = new string[] { v1, v2, v3, v4, v5, v6, v7, v8, v9, v10 };
                    // Values and suffixes pair by position: Result LX goes to X1, Flex L to L2,
                    // Voltage B to VB and EndCurrent to I.
                    string[] PropertiesNames = new string[] { "X1", "Y1", "L1", "X2", "Y2", "L2", "VR", "VG", "VB", "I" };
                    setFields(dvPrefix, PropertiesNames, values);
                }
                else
                {
                    LogStorage.Logs.Add(LogLevel.DEBUG, string.Format("DView Pattern 列表中未找到 {0}!!! ", patternName));
                }
                // The W check runs whether or not the row was found above, and it repeats the same
                // lookup on its own.
                if (dvPrefix == "W")
                {
                    DataRow[] drs1 = selectDataRow(patternName);
                    double[] doXYb = new double[2];
                    double[] doXYf = new double[2];

                    if (drs1.Count() > 0)
                    {
                        // A cell that fails TryParse leaves its coordinate at 0, which then goes
                        // into the JNCD call.
                        double.TryParse(drs1[0]["Result LX"].ToString(), out doXYb[0]);
                        double.TryParse(drs1[0]["Result LY"].ToString(), out doXYb[1]);
                        double.TryParse(drs1[0]["Flex LX"].ToString(), out doXYf[0]);
                        double.TryParse(drs1[0]["Flex LY"].ToString(), out doXYf[1]);

                        double dJNCD = CommonLib.Gamma.OLED.GetJNCDInXY(doXYb, doXYf);
                        StageIDIni.DVData.AFT_SIDE_JNCD = dJNCD.ToString();
                    }
                    else
                    {
                        LogStorage.Logs.Add(LogLevel.DEBUG, ("DView Pattern 列表中未找到W!!!"));
                    }
                }

            }

            // The configured local path is expanded with the configuration, the given time and the
            // panel id, and the ini file is saved there.
            ScpPath = PGHost.EncodeFilePath(ScpPath, cv, datetime, strPanelID);
            StageIDIni.SaveIniFile(ScpPath);
            LogStorage.Logs.Add(LogLevel.INFORMATION, ScpPath + "保存完毕");
            // DVData is replaced only here, after the save, so an early false return keeps the
            // previous list.
            DVData = GetRecipeDatas(StageIDIni);
            return true;
        }
        /// <summary>
        /// Walks only the public fields of innerObj, one level deep: every public property of each
        /// field's value becomes a pair of property name and value text, with null stored as empty.
        /// A field holding null makes GetType throw. Field names are not kept, so equal property
        /// names in two fields give duplicate DVName entries.
        /// </summary>
        public RecipeDataOne[] GetRecipeDatas(object innerObj)
        {
            List<CDVData.RecipeDataOne> list = new List<CDVData.RecipeDataOne>();

            Type typeA = innerObj.GetType();
            FieldInfo[] infoA = typeA.GetFields();
            foreach (FieldInfo info in infoA)
            {
                object innerObj1 = info.GetValue(innerObj);
                PropertyInfo[] infoInner1 = innerObj1.GetType().GetProperties();
                foreach (PropertyInfo infoProp in infoInner1)
                {
                    string fullName = infoProp.Name;
                    object value1 = infoProp.GetValue(innerObj1);
                    string value1Str = value1 == null ? string.Empty : value1.ToString();
                    CDVData.RecipeDataOne item = new CDVData.RecipeDataOne(0);
                    item.DVName = fullName;
                    item.DVValue = value1Str;
                    list.Add(item);
                }
            }

            // Order follows reflection, which .NET does not guarantee to match declaration order.
            return list.ToArray();
        }
    }
}
