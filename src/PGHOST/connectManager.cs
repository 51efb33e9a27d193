/*
 * Connects inspection stations to PGHost objects keyed by Stage_ID over two channels: RabbitMQ
 * request handlers, and a framed TCP server on port 7000 that this class runs by extending
 * HP-Socket's TcpServer. Both channels look up the target host in DicPGHost, run the requested
 * power, pattern or recipe action, and answer with JSON. Outbound reports (alarms, inspection,
 * JNCD, recipe-parameter and DV data) go only through RabbitMQ, with UserId "Gamma" and Tag
 * "CIMPC". The host table comes from dtPG, loaded from XML, and BindStageAndIP rebuilds DicPGHost
 * from it. A background scan thread keeps dicIPMAC current, and OpenPG initialises a host only
 * once that thread has recorded a non-zero MAC for its IP; TCP frames are handled only after
 * ServerConnectEvent has attached the socket handlers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using NgiDrivers;
using NgiInterface;
using HPSocketCS;
using static EQHost.EQ_Conn;
using static PG_SERVER2.RMSData;
using System.Runtime.InteropServices;
using System.Diagnostics;
using CommonLib.LOG;
using CommonLib.Crypt;
using LOG = CommonLib.LOG;
using System.IO;
using NetPackage;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;
using PG_SERVER2.RabbitMQ;
using PACKET_JNCD = PG_SERVER2.MES.DFS.PACKET_JNCD;
using System.Text;
using PG_SERVER2.EQHost;
using WINAPI;

namespace PG_SERVER2.PGHOST
{
    public class ConnectManager : TcpServer, IDisposable
    {
        /// <summary>
        /// Names in the same order as eStationType, so the integer GetStationID returns indexes
        /// this array: 2 gives "Gamma", 4 gives "Mura".
        /// </summary>
        public static string[] stationType = { "EQ", "Align", "Gamma", "AOI", "Mura", "MANUAL", "TP" };

        #region Event Handler

        /// <summary>
        /// Set by InitRabbitMQ. Every outgoing report checks it for null, so a report built before
        /// the broker client exists is only logged, not sent.
        /// </summary>
        public RabbitMQ.AVIProtocolMQ rabbitMQ = null;

        /// <summary>
        /// Keyed by Stage_ID from dtPG and rebuilt by BindStageAndIP. The RabbitMQ stage handlers
        /// use the indexer, so an unknown StageID throws KeyNotFoundException out of the handler
        /// before any reply is written.
        /// </summary>
        public IDictionary<string, PGHost> DicPGHost = new Dictionary<string, PGHost>(12);

        /// <summary>
        /// Reads broker settings from FormMain.configvalue and decrypts the stored password with
        /// DES, using the user name as the key. It then creates the AVIProtocolMQ client and wires
        /// one handler per message type. The returned flag is the client's IsConnected value right
        /// after the subscriptions, which ConnRabbitMQ only logs.
        /// </summary>
        public bool InitRabbitMQ()
        {
            string strRabbitMQServerIP = FormMain.configvalue.strRabbitMQServerIP;
            string strRabbitMQServerName = FormMain.configvalue.strRabbitMQServerName;
            string strRabbitMQUserName = FormMain.configvalue.strRabbitMQUserName;

            Assembly asm = Assembly.GetExecutingAssembly();
            string path = Path.GetDirectoryName(asm.CodeBase);

            string strRabbitMQEnCyptPassword = FormMain.configvalue.strRabbitMQEnCyptPassword;
            string strRabbitMQPassword = Crypt.DESCrypt.DecryptDES(strRabbitMQEnCyptPassword, strRabbitMQUserName);
            rabbitMQ = new AVIProtocolMQ(strRabbitMQServerIP, strRabbitMQServerName, strRabbitMQUserName, strRabbitMQPassword);
            // The request handlers below get the parsed request and must write the serialized
            // reply into returnData; the log and error events take plain text only.
            rabbitMQ.AllPatternInquireEvent += new AVIProtocolMQ.AllPatternInquireDlegate(RabbitMQ_AllPatternInquireEvent);
            rabbitMQ.CellLoadingEvent += new AVIProtocolMQ.CellLoadingDlegate(RabbitMQ_CellLoadingEvent);
            rabbitMQ.CurrentPowerEvent += new AVIProtocolMQ.CurrentPowerDlegate(RabbitMQ_CurrentPowerEvent);
            rabbitMQ.DateTimeSetEvent += new AVIProtocolMQ.DateTimeSetDlegate(RabbitMQ_DateTimeSetEvent);
            rabbitMQ.ErrorEvent += new AVIProtocolMQ.ErrorDlegate(RabbitMQ_ErrorEvent);
            rabbitMQ.InitialEvent += new AVIProtocolMQ.InitialDlegate(RabbitMQ_InitialEvent);
            rabbitMQ.PatternBackEvent += new AVIProtocolMQ.PatternBackDlegate(RabbitMQ_PatternBackEvent);
            rabbitMQ.MsgEvent += new AVIProtocolMQ.ShowMsg(RabbitMQ_MsgEvent);
            rabbitMQ.RecipeInquireEvent += new AVIProtocolMQ.RecipeInquireDlegate(RabbitMQ_RecipeInquireEvent);
            rabbitMQ.PatternInquireEvent += new AVIProtocolMQ.PatternInquireDlegate(RabbitMQ_PatternInquireEvent);
            rabbitMQ.SignalEvent += new AVIProtocolMQ.SignalDlegate(RabbitMQ_SignalEvent);
            rabbitMQ.PatternForwardEvent += new AVIProtocolMQ.PatternForwardDlegate(RabbitMQ_PatternForwardEvent);
            rabbitMQ.PatternNameEvent += new AVIProtocolMQ.PatternNameDlegate(RabbitMQ_PatternNameEvent);
            rabbitMQ.PatternNoEvent += new AVIProtocolMQ.PatternNoDlegate(RabbitMQ_PatternNoEvent);
            rabbitMQ.RecipeChangeEvent += new AVIProtocolMQ.RecipeChangeDlegate(RabbitMQ_RecipeChangeEvent);
            rabbitMQ.ReceiveDataEvent += new AVIProtocolMQ.ReceiveDataDlegate(RabbitMQ_ReceiveDataEvent);

            return rabbitMQ.IsConnected;
        }

        public void CloseMQ()
        {
            if (rabbitMQ != null)
                rabbitMQ.Close();
        }
        /// <summary>
        /// Maps a message's UserId to an eStationType number. A UserId containing MANUAL in any
        /// case becomes "MANUAL"; then one containing MURA becomes "Mura", so a name holding both
        /// ends as Mura. Other names must match an enum name exactly, because this TryParse
        /// overload is case-sensitive; a numeric string such as "3" also parses, giving AOI.
        /// Anything else logs an error and returns 0, the value of EQ. Example: "mura_01" gives
        /// "Mura" and so 4, while "gamma" gives 0.
        /// </summary>
        private int GetStationID(string UserId)
        {
            if (UserId.ToUpper().Contains("MANUAL"))
                UserId = "MANUAL";

            if (UserId.ToUpper().Contains("MURA"))
                UserId = "Mura";

            int iStationType = 0;
            eStationType stationType = eStationType.Gamma;
            if (Enum.TryParse<eStationType>(UserId, out stationType))
            {
                iStationType = Convert.ToInt32(stationType);
            }
            else
            {
                LOG.LogStorage.Logs.Add(LogLevel.Error, "GetStationID 转换不正确 UserId:" + UserId);
            }

            return iStationType;
        }

        /// <summary>
        /// Answers with the host's pattern names for the caller's station, put into Data as a JSON
        /// array string. A disconnected host gives empty Data and a Result.Message. A body without
        /// StageID gets an empty object back. Like the other stage handlers, it rewrites
        /// Header.UserId, replaces Body with the new result and serializes the same message object,
        /// so the reply keeps the request's TransactionId and other header fields.
        /// </summary>
        private void RabbitMQ_AllPatternInquireEvent(JsonMessage info, ref string returnData)
        {
            JObject result = new JObject(); //用以存储各项返回数据
            
            if (info.Body.ContainsKey("StageID"))
            {
                string stageId = info.Body["StageID"].ToString();  //消息里具体位置的StageID
                PGHost TPG = DicPGHost[stageId];  //检测速度明显快于HashTable
                result.Add("StageID", stageId);

                int stationID = GetStationID(info.Header.UserId);

                string[] PatternNames = null;
                if(!TPG.bConnect){
					info.Result.Message = "Pg Not Connect";
					result.Add("Data", "");
				}else{
                PatternNames = TPG.GetPatternNamesByClientID(stationID);
					result.Add("Data", JsonConvert.SerializeObject(PatternNames));
				}
             }
			info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            info.Body = result;
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Only traces the raw incoming text; no reply is produced.
        /// </summary>
        private void RabbitMQ_ReceiveDataEvent(string data)
        {
            LOG.LogStorage.Logs.Add(LogLevel.Trace, "[rabbitMQ] 收到信息" + data);
        }

        /// <summary>
        /// Passes the RecipeID to the static RecipeChangeInfo delegate with buffer type 0x5300 when
        /// a subscriber exists, and ignores the delegate's bool result. Unlike the stage handlers,
        /// it echoes the request body back unchanged instead of replacing it.
        /// </summary>
        private void RabbitMQ_RecipeChangeEvent(JsonMessage info, ref string returnData)
        {
            if (info.Body.ContainsKey("RecipeID"))
            {
                string strRecipeID = info.Body["RecipeID"].ToString();

                ushort eType = 0x5300;
                if (RecipeChangeInfo != null)
                {
                    RecipeChangeInfo(this, eType, strRecipeID);
                }
            }
            info.Header.UserId = "Gamma";
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Selects a pattern by its 1-based position in the station's pattern list. A Data value
        /// that does not convert to int leaves index at -1, which falls into the out-of-range
        /// branch; that branch answers with the current pattern and a message. Example with five
        /// names: Data 5 selects index 4, while Data 0 or 6 is out of range.
        /// </summary>
        private void RabbitMQ_PatternNoEvent(JsonMessage info, ref string returnData)
        {
            JObject result = new JObject(); //用以存储各项返回数据
            
            if (info.Body.ContainsKey("StageID"))
            {
                string stageId = info.Body["StageID"].ToString();  //消息里具体位置的StageID
                PGHost TPG = DicPGHost[stageId];  //检测速度明显快于HashTable
                result.Add("StageID", stageId);
                int stationID = GetStationID(info.Header.UserId);

                int index = -1;
                try
                {
                    index = Convert.ToInt32(info.Body["Data"]);
                }
                catch
                { }
                // GetPatternNamesByClientID is called here only for its length, which limits
                // accepted numbers to 1..Count.
                if (index > TPG.GetPatternNamesByClientID(stationID).Count() || index < 1)
                {
                    result.Add("Data", TPG.CurrentPattern);
                    info.Result.Message = "Pattern NO Out of Range";
                }
                else
                {
                    if (TPG.Pattern_select(stationID, index - 1))
                    {
                        result.Add("Data", TPG.CurrentPattern);
                    }
                    else
                    {
                        info.Result.Message = "Pattern_select Fail";
                        result.Add("Data", "");
                    }
                }
            }
            info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            info.Body = result;
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Selects a pattern by name. The Data text is trimmed but keeps its case, whereas the TCP
        /// PatternName command upper-cases it first. On success Data carries the host's
        /// CurrentPattern after the switch.
        /// </summary>
        private void RabbitMQ_PatternNameEvent(JsonMessage info, ref string returnData)
        {
            JObject result = new JObject(); //用以存储各项返回数据
            
            if (info.Body.ContainsKey("StageID"))
            {
                string stageId = info.Body["StageID"].ToString();  //消息里具体位置的StageID
                PGHost TPG = DicPGHost[stageId];  //检测速度明显快于HashTable
                result.Add("StageID", stageId);

                // Requires a Data field next to StageID: the JObject indexer yields null for a
                // missing key, so the ToString call would throw.
                string pgPattern = info.Body["Data"].ToString().Trim();
                if(TPG.Pattern_select(pgPattern, true)){
					result.Add("Data", TPG.CurrentPattern);
				}else{
					result.Add("Data", "");
					info.Result.Message = "Pattern_select Fail";
                }
            }
            info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            info.Body = result;
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Steps to the next pattern for the caller's station. The station number comes from
        /// GetStationID, so an unrecognised UserId steps through station 0's list.
        /// </summary>
        private void RabbitMQ_PatternForwardEvent(JsonMessage info, ref string returnData)
        {
            JObject result = new JObject(); //用以存储各项返回数据
            
            if (info.Body.ContainsKey("StageID"))
            {
                string stageId = info.Body["StageID"].ToString();  //消息里具体位置的StageID
                PGHost TPG = DicPGHost[stageId];  //检测速度明显快于HashTable
                result.Add("StageID", stageId);

                int clientID = GetStationID(info.Header.UserId);
                
                if (TPG.Pattern_next(clientID)){
					result.Add("Data", TPG.CurrentPattern);
				}else{
					result.Add("Data", "");
					info.Result.Message = "Pg Not Connect  or Not download Patterns";
                }
            }
            info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            info.Body = result;
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Turns power on when Signal equals ON in any case. Any other value, including OFF or an
        /// empty string, turns it off. AddInfo first registers the caller against this stage so
        /// clientInfoChange listeners see it. The reply carries only StageID, and a failed power
        /// call sets Result.Message.
        /// </summary>
        private void RabbitMQ_SignalEvent(JsonMessage info, ref string returnData)
        {
            JObject result = new JObject(); //用以存储各项返回数据
            
            if (info.Body.ContainsKey("StageID"))
            {
                string stageId = info.Body["StageID"].ToString();  //消息里具体位置的StageID
                PGHost TPG = DicPGHost[stageId];  //检测速度明显快于HashTable
                result.Add("StageID", stageId);

                string clientId = info.Header.UserId;
                int stationId = GetStationID(info.Header.UserId);
                AddInfo(stationId, stageId, clientId);

                if (info.Body["Signal"].ToString().ToUpper() == "ON")
                {
                    if (!TPG.Power_on())
                    {
                        info.Result.Message = "Pg Not Connect";
                    }
                }
                else
                {
                    if (!TPG.Power_off())
                    {
                        info.Result.Message = "Pg Not Connect";
                    }
                }
            }
            info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            info.Body = result;
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Reports the host's CurrentPattern under the key PatternName rather than Data.
        /// OnEventStateUpdate keeps that value in step with the host's pattern index.
        /// </summary>
        private void RabbitMQ_PatternInquireEvent(JsonMessage info, ref string returnData)
        {
            JObject result = new JObject(); //用以存储各项返回数据
            
            if (info.Body.ContainsKey("StageID"))
            {
                string stageId = info.Body["StageID"].ToString();  //消息里具体位置的StageID
                PGHost TPG = DicPGHost[stageId];  //检测速度明显快于HashTable
                string clientId = info.Header.UserId;
                int stationId = GetStationID(info.Header.UserId);
                AddInfo(stationId, stageId, clientId);

                result.Add("StageID", stageId);
                result.Add("PatternName", TPG.CurrentPattern);
            }
            info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            info.Body = result;
            returnData = JsonConvert.SerializeObject(info);
        }


        /// <summary>
        /// Reports the host's RecipeName under RecipeName without checking the connection, so a
        /// disconnected host still answers with whatever name it holds.
        /// </summary>
        private void RabbitMQ_RecipeInquireEvent(JsonMessage info, ref string returnData)
        {
            JObject result = new JObject(); //用以存储各项返回数据
            if (info.Body.ContainsKey("StageID"))
            {
                string stageId = info.Body["StageID"].ToString();  //消息里具体位置的StageID
                PGHost TPG = DicPGHost[stageId];  //检测速度明显快于HashTable
                string clientId = info.Header.UserId;
                int stationId = GetStationID(info.Header.UserId);
                AddInfo(stationId, stageId, clientId);

                result.Add("StageID", stageId);

                result.Add("RecipeName", TPG.RecipeName);
            }
            info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            info.Body = result;
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Casts the integer level straight to LogLevel, so the default 1 is whichever LogLevel
        /// member has that number.
        /// </summary>
        private void RabbitMQ_MsgEvent(string msg, int msgLevel = 1)
        {
            LOG.LogStorage.Logs.Add((LogLevel)msgLevel, msg);
        }

        /// <summary>
        /// Steps back one pattern for the caller's station. A false result from Pattern_pre leaves
        /// Data empty and sets the message.
        /// </summary>
        private void RabbitMQ_PatternBackEvent(JsonMessage info, ref string returnData)
        {
            JObject result = new JObject(); //用以存储各项返回数据
            
            if (info.Body.ContainsKey("StageID"))
            {
                string stageId = info.Body["StageID"].ToString();  //消息里具体位置的StageID
                PGHost TPG = DicPGHost[stageId];  //检测速度明显快于HashTable
                result.Add("StageID", stageId);
                string clientId = info.Header.UserId;
                int stationId = GetStationID(info.Header.UserId);
                AddInfo(stationId, stageId, clientId);
                if (TPG.Pattern_pre(stationId)){
					result.Add("Data", TPG.CurrentPattern);
				}else{
					result.Add("Data", "");
                    info.Result.Message = "Pg Not Connect  or Not download Patterns";
                }
         
            }
            info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            info.Body = result;
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Re-opens this stage's host through OpenPG(string). That call closes any open port first
        /// and succeeds only when the scan thread has seen a non-zero MAC for the host's IP.
        /// </summary>
        private void RabbitMQ_InitialEvent(JsonMessage info, ref string returnData)
        {
            JObject result = new JObject(); //用以存储各项返回数据
            if (info.Body.ContainsKey("StageID"))
            {
                string stageId = info.Body["StageID"].ToString();  //消息里具体位置的StageID
                PGHost TPG = DicPGHost[stageId];  //检测速度明显快于HashTable
                result.Add("StageID", stageId);
                string clientId = info.Header.UserId;
                int stationId = GetStationID(info.Header.UserId);
                AddInfo(stationId, stageId, clientId);

                if (!OpenPG(stageId))
                {
                    info.Result.Message = "Pg Not Connect";
                }
            }
            info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            info.Body = result;
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Builds a ClientInfo for a RabbitMQ caller, stores the UserId in IpAddress and raises
        /// clientInfoChange with bAdd true. The key is the character code of the third Stage_ID
        /// character, so Stage_ID needs at least three characters. Example: "1-3" gives '3', code
        /// 51, so the key is 51. Stages sharing a third character share a key.
        /// </summary>
        private void AddInfo(int StationID, string Stage_ID, string clientID)
        {
            IntPtr key = new IntPtr();
            ClientInfo cli = new ClientInfo();
            cli.IpAddress = clientID;
            cli.StationID = StationID;
            cli.Stage_ID = Stage_ID;
            key = (IntPtr)(int)Stage_ID[2]; //腔室号作为key
            bool bAdd = true;
            EventInfoChange(key, cli, bAdd);
        }

        /// <summary>
        /// Logs broker errors at Error level; no reply or state change follows.
        /// </summary>
        private void RabbitMQ_ErrorEvent(string msg)
        {
            LOG.LogStorage.Logs.Add(LogLevel.Error, msg);
        }

        /// <summary>
        /// Sets the machine clock from a DateTime field of exactly 14 digits in year, month, day,
        /// hour, minute, second order. A malformed value makes ParseExact throw FormatException
        /// before any reply is written. The body is echoed back unchanged.
        /// </summary>
        private void RabbitMQ_DateTimeSetEvent(JsonMessage info, ref string returnData)
        {
            if (info.Body.ContainsKey("DateTime"))
            {
                DateTime dt = DateTime.ParseExact(info.Body["DateTime"].ToString(), "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
                WinAPI.SetSysTime(dt);
            }
            info.Header.UserId = "Gamma";
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Builds a four-element Data array: the voltage of vol_cur[3], the voltage of vol_cur[4],
        /// the current of vol_cur[3], and the first minus the second, times the current. Each value
        /// is formatted to three decimals before the product is computed, so the product uses the
        /// rounded values. Example: 4.600, -2.400 and 0.125 give 7.000 × 0.125 = 0.875.
        /// </summary>
        private void RabbitMQ_CurrentPowerEvent(JsonMessage info, ref string returnData)
        {
            JObject result = new JObject(); //用以存储各项返回数据
            
            if (info.Body.ContainsKey("StageID"))
            {
                string stageId = info.Body["StageID"].ToString();  //消息里具体位置的StageID
                PGHost TPG = DicPGHost[stageId];  //检测速度明显快于HashTable
                result.Add("StageID", stageId);

                string clientId = info.Header.UserId;
                int stationId = GetStationID(info.Header.UserId);
                AddInfo(stationId, stageId, clientId);

                if (!TPG.bConnect)
                {
					result.Add("Data", "");
                    info.Result.Message = "Pg Not Connect";
				}else{
					string[] powerList = new string[4];
	                powerList[0] = TPG.powerInfo.vol_cur[3].Voltage.ToString("F3");
	                powerList[1] = TPG.powerInfo.vol_cur[4].Voltage.ToString("F3");
	                powerList[2] = TPG.powerInfo.vol_cur[3].Current.ToString("F3");
	                // Convert.ToSingle parses with the current culture, the same culture
	                // ToString("F3") wrote with, so the round trip holds even where the decimal
	                // separator is a comma.
	                float fVDD = Convert.ToSingle(powerList[0]);
	                float fVSS = Convert.ToSingle(powerList[1]);
	                float fcurrent = Convert.ToSingle(powerList[2]);
	                powerList[3] = ((fVDD-fVSS)*fcurrent).ToString("F3");
					result.Add("Data", JsonConvert.SerializeObject(powerList));
				}
            }
            info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            info.Body = result;
            returnData = JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// Fills a CELLLOADING_RPT from the body's work stage, cell, inspection mode, recipe and
        /// product fields. It hands the report to the "Gamma" WorkStage whatever StageID or UserId
        /// the request had. Any failure is caught, logged and reported as "CellLoading Fail": for
        /// example a missing field, a non-numeric mode, or text longer than its target array.
        /// </summary>
        private void RabbitMQ_CellLoadingEvent(JsonMessage info, ref string returnData)
        {
            try
            {
                CELLLOADING_RPT cellLoadingReport = new CELLLOADING_RPT(0);

                IDictionary<string, WorkStage> TWorkStage = FormMain.DicWorkStage;

                // The copy length is the string's character count; Array.Copy throws
                // ArgumentException when that is more than the destination array holds.
                Array.Copy(Encoding.Default.GetBytes(info.Body["WorkStageID_A"].ToString()), cellLoadingReport.workStageIDA, info.Body["WorkStageID_A"].ToString().Length);
                Array.Copy(Encoding.Default.GetBytes(info.Body["WorkStageID_B"].ToString()), cellLoadingReport.workStageIDB, info.Body["WorkStageID_B"].ToString().Length);

                // Empty cell IDs are skipped, leaving that array as CELLLOADING_RPT(0) set it up.
                if (info.Body["CellID_A"].ToString() != "")
                {
                    Array.Copy(Encoding.Default.GetBytes(info.Body["CellID_A"].ToString()), cellLoadingReport.cellIDA, info.Body["CellID_A"].ToString().Length);
                }
                if (info.Body["CellID_B"].ToString() != "")
                {
                    Array.Copy(Encoding.Default.GetBytes(info.Body["CellID_B"].ToString()), cellLoadingReport.cellIDB, info.Body["CellID_B"].ToString().Length);
                }

                // int.Parse followed by an unchecked byte cast, so a mode above 255 keeps only its
                // low byte: 257 becomes 1.
                cellLoadingReport.inspModA = (byte)int.Parse(info.Body["InspectionMode_A"].ToString());
                cellLoadingReport.inspModB = (byte)int.Parse(info.Body["InspectionMode_B"].ToString());

                Array.Copy(Encoding.Default.GetBytes(info.Body["RecipeID"].ToString()), cellLoadingReport.recipeID, info.Body["RecipeID"].ToString().Length);
                Array.Copy(Encoding.Default.GetBytes(info.Body["ProductID"].ToString()), cellLoadingReport.prodID, info.Body["ProductID"].ToString().Length);

                string stationName = "Gamma";

                // The stage name is fixed, so FormMain.DicWorkStage must contain "Gamma";
                // otherwise the lookup throws and the reply reports CellLoading Fail.
                TWorkStage[stationName].OnActionStartMeasure(this, cellLoadingReport);
            }
            catch (Exception ex)
            {
                info.Result.Message = "CellLoading Fail";
                LOG.LogStorage.Logs.Add(LogLevel.Error, ex.ToString());
            }
            
            info.Header.UserId = "Gamma"; //把requestHeader的Userid改为对应的Pg.ini的Tag的值
            // The body is emptied, so the caller gets back only the header and Result.
            info.Body.RemoveAll();  //用以存储各项返回数据
            returnData = JsonConvert.SerializeObject(info);
        }

        #endregion

        #region Report To Vision MES
        /// <summary>
        /// 回传Report Defect To Vision MES
        /// </summary>
        /// <param name="AlarmCode"></param>
        /// <param name="AlarmMessage"></param>
        public void SendAlarm(byte AlarmCode, string AlarmMessage)
        {
            // Alarm codes are offset by 13000, so AlarmCode 5 is reported as 13005; a byte input
            // keeps the code within 13000..13255.
            var alarmReport = new CAlarmRPT();
            alarmReport.AlarmCode = (uint)AlarmCode + 13000;
            alarmReport.AlarmValue = AlarmMessage;

            JsonMessage jMessage = new JsonMessage();
            // TransactionId is local time to the millisecond, so two reports built in the same
            // millisecond share an id.
            jMessage.Header.TransactionId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            jMessage.Header.MessageName = "AlarmReport";
            jMessage.Header.UserId = "Gamma";
            jMessage.Header.Tag = "CIMPC";

            // Serializing the report and parsing it back as a JObject turns its public properties
            // into Body fields of the same names.
            string jstr = JsonConvert.SerializeObject(alarmReport);
            jMessage.Body = JsonConvert.DeserializeObject<JObject>(jstr);
            jMessage.Result.Message = "";
            jMessage.Result.Code = "1";
            string jstr_msg = JsonConvert.SerializeObject(jMessage);
            // The message is logged before the null check, so it appears in the log even when no
            // broker client exists.
            LOG.LogStorage.Logs.Add((LogLevel)LogType.NORMAL, "Send Rabbit Message :" + jstr_msg);
            if (rabbitMQ != null)
                rabbitMQ.SendData(jMessage);

        }
        /// <summary>
		/// 回传Report ReciperParameter To Vision MES
		/// </summary>
        public void SendRecipeParameterReport(RecipeParameterReport recipeParameterReport)
        {
            // Same envelope as SendAlarm, with the RecipeParameterReport's properties as the body
            // and message name RecipeParameterReport.
            JsonMessage jMessage = new JsonMessage();
            jMessage.Header.TransactionId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            jMessage.Header.MessageName = "RecipeParameterReport";
            jMessage.Header.UserId = "Gamma";
            jMessage.Header.Tag = "CIMPC";

            string jstr = JsonConvert.SerializeObject(recipeParameterReport);

            jMessage.Body = JsonConvert.DeserializeObject< JObject>(jstr);
            jMessage.Result.Message = "";
            jMessage.Result.Code = "1";

            string jstr_msg = JsonConvert.SerializeObject(jMessage);
            LOG.LogStorage.Logs.Add((LogLevel)LogType.NORMAL, "Send Rabbit Message :" + jstr_msg);
            if (rabbitMQ != null)
                rabbitMQ.SendData(jMessage);
        }
		
		/// <summary>
        /// 回传JNCD 结果
        /// </summary>
        public void SendJNCDResult(PACKET_JNCD Pack_JNCD)
        {
            // Copies the packet's patterns into Result_CIM_JNCD.Data by position. Data has four
            // entries made up front, so the packet may carry at most four patterns; a fifth would
            // throw IndexOutOfRangeException. Entries beyond the packet's pattern count keep null
            // fields.
            JsonMessage jMessage = new JsonMessage();
            Result_CIM_JNCD CIM_Report = new Result_CIM_JNCD();
            CIM_Report.GLSID = Pack_JNCD.chGLSID;
            for (int i=0;i<Pack_JNCD.patterns.Count();i++)
            {
                CIM_Report.Data[i].RGBW = Pack_JNCD.patterns[i].chPatternName;
                CIM_Report.Data[i].JUDGE30 = Pack_JNCD.patterns[i].chJUDGE30;
                CIM_Report.Data[i].JUDGE45 = Pack_JNCD.patterns[i].chJUDGE45;
                CIM_Report.Data[i].JUDGE60 = Pack_JNCD.patterns[i].chJUDGE60;
                CIM_Report.Data[i].CIEX = Pack_JNCD.patterns[i].chCIEX;
                CIM_Report.Data[i].CIEY = Pack_JNCD.patterns[i].chCIEY;
                CIM_Report.Data[i].LIGHT = Pack_JNCD.patterns[i].chLIGHT;
            }

            jMessage.Header.TransactionId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            jMessage.Header.MessageName = "AVIJNCDJudgeReport";
            jMessage.Header.UserId = "Gamma";
            jMessage.Header.Tag = "CIMPC";

            string jstr = JsonConvert.SerializeObject(CIM_Report);
            jMessage.Body = JsonConvert.DeserializeObject<JObject>(jstr);
            jMessage.Result.Message = "";
            jMessage.Result.Code = "1";

            string jstr_msg = JsonConvert.SerializeObject(jMessage);
            LOG.LogStorage.Logs.Add((LogLevel)LogType.NORMAL, "Send Rabbit Message :" + jstr_msg);
            if (rabbitMQ != null)
                rabbitMQ.SendData(jMessage);
        }
        /// <summary>
        /// 回传Report InspectionResult To Vision MES
        /// </summary>
        /// <param name="struct2CimResult"></param>
        public void Insp_Result(HostResult struct2CimResult)
        {
            // Maps result[0] to the _A fields and result[1] to the _B fields, so HostResult.result
            // needs at least two entries. Defect codes are copied into arrays, and times are
            // formatted to the millisecond.
            JsonMessage jMessage  = new JsonMessage();
            Result_CIM_Rabbit CIM_Report = new Result_CIM_Rabbit();
            CIM_Report.CellID_A = struct2CimResult.result[0].m_StrCellID;
            CIM_Report.DefectCodeCount_A = struct2CimResult.result[0].m_defCodeNum.ToString();
            CIM_Report.DefectCode_A = struct2CimResult.result[0].ListmDefCode.ToArray();
            CIM_Report.InspectionMode_A = struct2CimResult.result[0].m_iInspectMode.ToString();
            CIM_Report.InspectionResult_A = struct2CimResult.result[0].m_StrInspectResult;
            CIM_Report.InspectionTime_A = struct2CimResult.result[0].dtEnd.ToString("yyyyMMddHHmmssfff");
            CIM_Report.WorkStageID_A = struct2CimResult.result[0].m_StrStageID;
            CIM_Report.CellID_B = struct2CimResult.result[1].m_StrCellID;
            CIM_Report.DefectCodeCount_B = struct2CimResult.result[1].m_defCodeNum.ToString();
            CIM_Report.DefectCode_B = struct2CimResult.result[1].ListmDefCode.ToArray();
            CIM_Report.InspectionMode_B = struct2CimResult.result[1].m_iInspectMode.ToString();
            CIM_Report.InspectionResult_B = struct2CimResult.result[1].m_StrInspectResult;
            CIM_Report.InspectionTime_B = struct2CimResult.result[1].dtEnd.ToString("yyyyMMddHHmmssfff");
            CIM_Report.WorkStageID_B = struct2CimResult.result[1].m_StrStageID;

            jMessage.Header.TransactionId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            jMessage.Header.MessageName = "InspectionResult";
            jMessage.Header.UserId = "Gamma";
            jMessage.Header.Tag = "CIMPC";

            string jstr = JsonConvert.SerializeObject(CIM_Report);
            jMessage.Body = JsonConvert.DeserializeObject<JObject>(jstr);
            jMessage.Result.Message = "";
            jMessage.Result.Code = "1";

            string jstr_msg = JsonConvert.SerializeObject(jMessage);
            LOG.LogStorage.Logs.Add((LogLevel)LogType.NORMAL, "Send Rabbit Message :" + jstr_msg);
            if (rabbitMQ != null)
                rabbitMQ.SendData(jMessage);

        }

        /// <summary>
        /// Returns a new empty dictionary for null or empty input instead of calling the
        /// deserializer.
        /// </summary>
        public static Dictionary<TKey, TValue> DeserializeStringToDictionary<TKey, TValue>(string jsonStr)
        {
            if (string.IsNullOrEmpty(jsonStr))
                return new Dictionary<TKey, TValue>();
            else
            {
                return JsonConvert.DeserializeObject<Dictionary<TKey, TValue>>(jsonStr);
            }
        }

        /// <summary>
        /// Public property names become the InspectionResult body keys through the
        /// serialize-then-parse step, so renaming a property changes the message.
        /// </summary>
        public class Result_CIM_Rabbit
        {
            public string WorkStageID_A { get; set; }
            public string CellID_A { get; set; }            //InspectionResultCell
            public string InspectionTime_A { get; set; }    //InspStartTime …
            public string InspectionMode_A { get; set; }    //InspectionMode
            public string DefectCodeCount_A { get; set; }   //DefectCodeCount
            public string[] DefectCode_A { get; set; }      //DefectCode list … ,no defect, DefectCode[ 0 ] = ”0”
            public string InspectionResult_A { get; set; } //InspectionResult 外観検査 （0 : NG, 1 : PASS)
            public string WorkStageID_B { get; set; }
            public string CellID_B { get; set; }            //InspectionResultCell
            public string InspectionTime_B { get; set; }    //InspStartTime …
            public string InspectionMode_B { get; set; }    //InspectionMode
            public string DefectCodeCount_B { get; set; }   //DefectCodeCount
            public string[] DefectCode_B { get; set; }      //DefectCode list … ,no defect, DefectCode[ 0 ] = ”0”
            public string InspectionResult_B { get; set; } //InspectionResult 外観検査 （0 : NG, 1 : PASS)
        }

        public class Result_CIM_JNCD
        {
            public string GLSID { get; set; }
            /// <summary>
            /// Starts with four entries so SendJNCDResult can write Data[i] without creating them.
            /// </summary>
            public JNCDData[] Data { get; set; } = { new JNCDData(), new JNCDData(), new JNCDData(), new JNCDData() };
            public class JNCDData
            {
                public string RGBW { get; set; }
                public string JUDGE30 { get; set; }
                public string JUDGE45 { get; set; }
                public string JUDGE60 { get; set; }
                public string CIEX { get; set; }
                public string CIEY { get; set; }
                public string LIGHT { get; set; }
            }
        }

        #endregion

        /// <summary>
        /// Raised by SetAppState with each new AppState.
        /// </summary>
        public event EventHandler<StateEventArgs> EventServerStageChange;//Server First Page
        /// <summary>
        /// Raised for host connection changes and, after OnEventStateUpdate refreshes
        /// CurrentPattern, for every host state update.
        /// </summary>
        public event EventHandler<EventArgs> EventPGStageChange;//Server Second Page

        /// <summary>
        /// Forwarded from each PGHost's EventDoAction, with the host as sender.
        /// </summary>
        public event EventHandler EventDoAction;

        /// <summary>
        /// Receives every AddMsg text and every host log message, together with its level.
        /// </summary>
        public event ShowMsg AddMsgEvent;

        /// <summary>
        /// Raised through EventInfoChange, both by PGServerExtra and by AddInfo for RabbitMQ
        /// callers.
        /// </summary>
        public event ClientInfoChange clientInfoChange;

        public delegate void ClientInfoChange(IntPtr key, ClientInfo Value, bool bAdd);

        /// <summary>
        /// Static, so one subscriber list is shared by every ConnectManager;
        /// RabbitMQ_RecipeChangeEvent invokes it.
        /// </summary>
        public static eventInfo RecipeChangeInfo;

        public delegate bool eventInfo(object Sender, ushort nBufType, string info);

        public delegate void ShowMsg(string msg, int msgLevel = 1);

        #region 公共变量
        private Form owner = null;
        /// <summary>
        /// Per-connection ClientInfo store. Only the Form constructor creates it; the parameterless
        /// constructor leaves it null.
        /// </summary>
        public PGServerExtra extra { get; private set; }
        /// <summary>
        /// Filled by ScanPG and kept sorted.
        /// </summary>
        public string[] PGIPS { get; private set; }
        /// <summary>
        /// Changed only through SetAppState, so every change raises EventServerStageChange; Listen
        /// reads it to decide its return value.
        /// </summary>
        private AppState appState = AppState.Stoped;
        /// <summary>
        /// One row per host, with Stage_ID and IP_Address plus display columns. ReadXML loads it
        /// from dtXMLFile, a path relative to the working directory.
        /// </summary>
        public DataTableConfig dtPG = new DataTableConfig();
        public string dtXMLFile = "dtPGIP.xml";
        /// <summary>
        /// IP to MAC text as last seen by the scan thread; "00-00-00-00-00-00" marks an IP that did
        /// not answer.
        /// </summary>
        public ConcurrentDictionary<string, string> dicIPMAC { get; private set; } = new ConcurrentDictionary<string, string>();
        const int TRACE = 2;
        const int ERROR = 0;
        const int WARNING = 1;

        /// <summary>
        /// Bytes received on each connection that do not yet make a whole frame; On_Receive puts
        /// them in front of the next chunk.
        /// </summary>
        ConcurrentDictionary<IntPtr, Byte[]> dic = new ConcurrentDictionary<IntPtr, Byte[]>();

        /// <summary>
        /// Frame layout, matching what ProcessRx writes: a 7-byte header whose bytes 5 and 6 hold
        /// the payload length, then the payload, then one end byte. A 20-byte payload makes a
        /// 28-byte frame.
        /// </summary>
        int headSize = 7;
        const int EndSize = 1;
        const int lenpos = 5;
        #endregion

        #region 公共属性

        /// <summary>
        /// Reads AllPatternListName only for its side effects, the config read and the Debug line.
        /// No handlers can be attached yet, so RecipeChange and AddMsgEvent do not fire. This
        /// overload leaves dtPG without columns and extra null.
        /// </summary>
        public ConnectManager()
        {
            string strXMLRecipeFileName = AllPatternListName;
        }

        /// <summary>
        /// Raised with the file name without extension whenever AllPatternListName is read or
        /// written.
        /// </summary>
        public event EventHandler<string> RecipeChange;

        /// <summary>
        /// Backed by the config entry AllPatternListName, not by a field. Each read re-reads the
        /// config, logs and raises RecipeChange. Each write stores the value, logs, raises
        /// RecipeChange and reloads every host's pattern list, and it rethrows if any host fails to
        /// load.
        /// </summary>
        public string AllPatternListName
        {
            get
            {
                string strXMLRecipeFileName = string.Empty;

                strXMLRecipeFileName = CommonLib.Crypt.Config.ReadConfig("AllPatternListName");
                AddMsg("载入配置,上次的Recipe文件名为" + strXMLRecipeFileName,TRACE);
                RecipeChange?.Invoke(this, Path.GetFileNameWithoutExtension(strXMLRecipeFileName));
                return strXMLRecipeFileName;
            }
            set
            {
                CommonLib.Crypt.Config.WriteConfig("AllPatternListName", value);
                AddMsg("写入新配置,本次的Recipe文件名为" + value, TRACE);
                RecipeChange?.Invoke(this, Path.GetFileNameWithoutExtension(value));
                PGHostLoadPGPatternList(value);
            }
        }

        #endregion

        #region 公共方法


        /// <summary>
        /// Runs Download on a thread-pool thread through the delegate's BeginInvoke, and pumps the
        /// UI message loop with DoEvents until that finishes. The form stays responsive while the
        /// caller is blocked. The work goes to FormMain.ConnManager, not necessarily this instance,
        /// and delegate BeginInvoke is supported only on .NET Framework.
        /// </summary>
        public void SilentDownload(string strXMLRecipeFileName)
        {
            Action<string> action = (obj) =>FormMain.ConnManager.Download(obj);
            IAsyncResult result = action.BeginInvoke(strXMLRecipeFileName,
                                        ar =>
                                         action.EndInvoke(ar),
                                         null);
            // Busy loop: IsCompleted is polled with no wait between DoEvents calls.
            while (!result.IsCompleted)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Stores the recipe name, which reloads every host's pattern list, imports default
        /// voltages from it, starts each host's download and blocks until every host's
        /// m_EventEndFlag is set. Errors are logged rather than thrown, and the closing log line is
        /// written in every case.
        /// </summary>
        public void Download(string strXMLRecipeFileName)
        {
            try
            {
                AllPatternListName = strXMLRecipeFileName;
                PG_SERVER2.Gamma.WhiteBalance.dtVoltageXML.ImportDefaultVoltageFromRecipe(strXMLRecipeFileName);

                // The flags are collected before any download starts, so a host that finishes at
                // once still has its flag in the wait list.
                List<ManualResetEvent> list = new List<ManualResetEvent>(12);
                foreach(var val in DicPGHost.Values)
                {
                    list.Add(val.m_EventEndFlag);
                }
                LOG.LogStorage.Logs.Add(LogLevel.Trace, strXMLRecipeFileName + "开始下载");
                foreach (PGHost pgHost in DicPGHost.Values)
                {
                    pgHost.Download(strXMLRecipeFileName);
                }
                Thread.Sleep(100);
                // WaitAll blocks with no timeout, so a host that never sets its flag keeps this
                // thread waiting. Waiting on several handles is not supported on an STA thread and
                // is limited to 64 handles; SilentDownload runs this on a pool thread.
                WaitHandle.WaitAll(list.ToArray());
            }
            catch (Exception ex)
            {
                LOG.LogStorage.Logs.Add(LogLevel.Error, ex.Message + ex.StackTrace);
                LOG.LogStorage.Logs.Add(LogLevel.Error, strXMLRecipeFileName + "下载异常结束");
            }
            finally
            {
                LOG.LogStorage.Logs.Add(LogLevel.Trace, strXMLRecipeFileName + "下载结束");
            }
        }



        #endregion

        /// <summary>
        /// 关闭所有的PG
        /// </summary>
        public void ClosePG()
        {
            // Entries stay in DicPGHost after Dispose; BindStageAndIP, which OpenPG() calls
            // straight after, replaces them.
            foreach (KeyValuePair<string, PGHost> p in DicPGHost)
            {
                if (p.Value.bConnect)
                {
                    p.Value.PGPortClose();
                }
                p.Value.Dispose();
            }
            // Forces a collection and waits for finalizers once the hosts are disposed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        /// <summary>
        /// 关闭指定编号的PG
        /// </summary>
        /// <param name="Stage_ID">PG的编号</param>
        public void ClosePG(string Stage_ID)
        {
            // Closes the port only: unlike ClosePG(), the host is neither disposed nor removed, so
            // OpenPG(string) can initialise it again. An unknown Stage_ID is ignored.
            if (DicPGHost.ContainsKey(Stage_ID))
            {
                if (DicPGHost[Stage_ID].bConnect)
                    DicPGHost[Stage_ID].PGPortClose();
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// 将PGHost类中的加载的图形名称赋值到公共变量上
        /// </summary>
        public void PGHostLoadPGPatternList(string XMLRecipeFileName)
        {
            // Loads the recipe's pattern list into every host after clearing PGHost's static Gamma
            // default voltages. The first host that fails stops the loop with an exception,
            // leaving later hosts on their old lists; the error is logged and rethrown. An empty
            // name only logs.
            try
            {
                if (XMLRecipeFileName != string.Empty)
                {
                    PGHost.ClearGammaDefaultVoltage();
                    foreach (PGHost pgHost in DicPGHost.Values)
                    {
                        if (!pgHost.LoadPGPatternList(XMLRecipeFileName))
                            throw new Exception(XMLRecipeFileName + " 载入失败");
                    }
                }
                else
                {
                    AddMsg("加载 " + XMLRecipeFileName + "为空", ERROR);
                }

            }
            catch (Exception e)
            {
                AddMsg(e.ToString(), ERROR);
                throw;
            }
        }
        /// <summary>
        /// 绑定StageID和IP地址
        /// </summary>
        public static bool BindStageAndIP(DataTable dt, string Stage_ID, string StrIP)
        {
            try
            {
                // Locks the Rows collection's SyncRoot, so callers of this method change the same
                // table one at a time.
                lock (dt.Rows.SyncRoot)
                {
                    // Single quotes are doubled for the Select filter, so "A'B" becomes
                    // [Stage_ID]='A''B'. A null Stage_ID searches for the empty string.
                    string dr = string.Format("[Stage_ID]='{0}'", (Stage_ID ?? string.Empty).Replace("'", "''"));
                    DataRow[] dataRow = dt.Select(dr);
                    // One matching row gets its IP updated, none adds a new row, and two or more
                    // throw. The catch rethrows unchanged, so the method either returns true or
                    // throws.
                    if (dataRow.Count() > 0)
                    {
                        if (dataRow.Count() == 1)
                        {
                            if (dataRow[0]["IP_Address"].ToString() != StrIP)
                            {
                                dataRow[0]["IP_Address"] = StrIP;
                            }
                        }
                        else
                        {
                            throw new Exception("Stage ID  " + Stage_ID + "重复，请修改Stage_ID列表");
                        }

                    }
                    else
                    {
                        DataRow dataRow2 = dt.NewRow(); //产生行
                        dataRow2["Stage_ID"] = Stage_ID;
                        dataRow2["IP_Address"] = StrIP;
                        dt.Rows.Add(dataRow2); //将行加入dt
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// 绑定IP地址
        /// </summary>
        public void BindStageAndIP()
        {
            // Rebuilds DicPGHost from dtPG: one new PGHost per row with its IP and event handlers,
            // then the current pattern list is loaded into all of them. A repeated Stage_ID
            // throws, and the exception is logged. Hosts added before it stay in the dictionary,
            // and the pattern list is not loaded. Hosts from the previous build are not disposed
            // here.
            try
            {
                DicPGHost.Clear();
                // Commits pending row edits, so the loop reads the table's current rows.
                dtPG.AcceptChanges();
                for (int i = 0; i < dtPG.Rows.Count; i++)
                {
                    string strStage_ID = dtPG.Rows[i]["Stage_ID"].ToString();

                    PGHost p1 = PGHost.NewPGHost(strStage_ID);
                    KeyValuePair<string, PGHost> kv = new KeyValuePair<string, PGHost>(strStage_ID, p1);
                    p1.FLanIP = dtPG.Rows[i]["IP_Address"].ToString();
                    // Subscribed before the duplicate check, so a host rejected below still
                    // carries this handler.
                    p1.m_EventStateUpdate += OnEventStateUpdate;


                    if (!DicPGHost.ContainsKey(strStage_ID))
                    {
                        DicPGHost.Add(kv);
                        p1.EventConnectStageChange += Host_EventConnectStageChange;//PG界面状态
                        p1.EventLogMsg += OnEventLogMsg;
                        p1.EventDoAction += OnEventDoAction;
                    }
                    else
                    {
                        throw new Exception("Stage_ID " + strStage_ID + " 重复");
                    }
                }
                PGHostLoadPGPatternList(AllPatternListName);
            }
            catch (Exception e1)
            {
                AddMsg(e1.Message + "\n" + e1.StackTrace, ERROR);
            }
        }

        /// <summary>
        /// 处理一个Host发来的状态改变
        /// </summary>
        /// <param name="sender">发送的对象</param>
        /// <param name="e">PGStage对象</param>
        private void Host_EventConnectStageChange(object sender, EventArgs e)
        {
            // Relays host connection changes to whatever listens on EventPGStageChange.
            EventPGStageChange?.Invoke(sender, e);
        }

        private void OnEventLogMsg(object sender,LogEventArgs e)
        {
            // Passes a host's log text and level on to the same AddMsgEvent that AddMsg uses.
            AddMsgEvent?.Invoke(e.Msg, e.ErrorLevel);

        }
        private void OnEventDoAction(object sender,EventArgs e)
        {
            EventDoAction?.Invoke(sender,e);
        }
        /// <summary>
        /// 打开一个指定的PG
        /// </summary>
        /// <returns>返回操作成功标志</returns>
        public bool OpenPG(string StageID)
        {
            // Opens one host. It closes the host's port first and resubscribes the state handler;
            // doing -= before += leaves exactly one subscription. It then calls Initial only when
            // dicIPMAC holds a non-zero MAC for the host's IP. An IP the scan thread has not
            // reached yet counts as offline. Returns true only when Initial returned without
            // throwing.
            bool bFlagConnect = false;
            try
            {
                ClosePG(StageID);//一个PG只能由一个连接
                if (DicPGHost.ContainsKey(StageID))
                {
                    DicPGHost[StageID].m_EventStateUpdate -= OnEventStateUpdate;
                    DicPGHost[StageID].m_EventStateUpdate += OnEventStateUpdate;
                    string strMACOffline = "00-00-00-00-00-00";
                    string strMac = "00-00-00-00-00-00";

                    string strIP = DicPGHost[StageID].FLanIP;

                    // TryGetValue overwrites strMac, so its starting value never reaches the
                    // comparison.
                    if (dicIPMAC.TryGetValue(strIP, out strMac) && strMac != strMACOffline)
                    {
                        DicPGHost[StageID].Initial();
                        AddMsg("PG " + StageID + " 连接成功", TRACE);
                        bFlagConnect = true;
                    }
                    else
                    {
                        AddMsg("PG " + StageID + " 离线,请检查网线或者PG", ERROR);
                    }
                }
                else
                {
                    AddMsg("PG " + StageID + " 不存在", ERROR);
                }
            }
            catch (Exception e1)
            {
                AddMsg(e1.Message + "\n" + e1.StackTrace, ERROR);
            }
            return bFlagConnect;
        }

        /// <summary>
        /// 打开所有的PG
        /// </summary>
        public void OpenPG()
        {
            // Opens every host: closes and disposes the current ones, rebuilds DicPGHost from
            // dtPG, waits briefly for the scan, then initialises each online host. Offline hosts
            // are logged as warnings but still get the state handler.
            try
            {
                ClosePG();//一个PG只能由一个连接
                BindStageAndIP();

                string strMACOffline = "00-00-00-00-00-00";
                string strMac = "00-00-00-00-00-00";

                // Sleeps 50 ms for each offline entry before the first online one. Three offline
                // entries followed by an online one wait 150 ms; an empty dicIPMAC waits not at
                // all.
                foreach (var tmp in dicIPMAC)
                {
                    if (tmp.Value != strMACOffline)
                    {
                        break;
                    }
                    else
                    {
                        Thread.Sleep(50);
                    }
                }
                foreach (KeyValuePair<string, PGHost> p1 in DicPGHost)//BY STAGE ID
                {
                    string strIP = p1.Value.FLanIP;
                    if (dicIPMAC.TryGetValue(strIP, out strMac) && strMac != strMACOffline)
                    {
                        p1.Value.Initial();
                        AddMsg("PG " + p1.Key + " 连接成功", TRACE);
                    }
                    else
                    {
                        AddMsg("PG " + p1.Key + " 离线,请检查网线或者PG", WARNING);
                    }
                    // Detaching before attaching keeps a single subscription even though
                    // BindStageAndIP already attached one.
                    p1.Value.m_EventStateUpdate -= OnEventStateUpdate;
                    p1.Value.m_EventStateUpdate += OnEventStateUpdate;
                }
            }
            catch (Exception e1)
            {
                AddMsg(e1.Message + "\n" + e1.StackTrace, ERROR);
            }
        }
        /// <summary>
        /// Runs on each host state update. It copies the name at index Pattern into CurrentPattern
        /// when that index is inside PatternNames; otherwise CurrentPattern keeps its old value. It
        /// then forwards the event. Example with five names: Pattern 2 gives PatternNames[2], while
        /// Pattern 7 keeps the old name.
        /// </summary>
        private void OnEventStateUpdate(object sender, EventArgs e)//signal+property changed
        {

            PGHost p1 = sender as PGHost;
            uint index = p1.Pattern;
            if (p1.PatternNames.Count() > index)
            {
                p1.CurrentPattern = p1.PatternNames[index];
            }
            EventPGStageChange?.Invoke(sender, e);
        }

        /// <summary>
        /// Writes dtPG back through DataTableConfig.SaveXML.
        /// </summary>
        public void dtSaveXML()
        {
            dtPG.SaveXML();
        }

        /// <summary>
        /// 飞快地获取指定网段内的MAC值
        /// </summary>
        /// <param name="obj"></param>
        private void ThreadScanMac(object obj)
        {
     
            // Logs one line per IP whose MAC changed: as dropped for the zero MAC, or as online
            // with the new MAC.
            Action<string, string> action= ( ip, mac) =>
            {
                if (mac == "00-00-00-00-00-00")
                {
                    AddMsg("PG IP :" + ip + " 掉线", WARNING);
                }
                else
                {
                    AddMsg("PG  IP地址:" + ip + "上线    MAC地址:" + mac, TRACE);
                }
            };
            // Runs for the life of the process. Each pass resolves the local address and remote
            // MAC for every given IP and updates dicIPMAC. It then sleeps one second and rewrites
            // IPMACLIST.TXT in the working directory, one line per IP.
            while (true)
            {
                // The IP list comes from the thread argument on every pass, so it stays whatever
                // ScanMACOnline was given.
                string[] AvailableIP = obj as string[];
                #region ---

                string localIp = "0.0.0.0";
                List<string> IPMAC = new List<string>(12);

   
                foreach (string ip in AvailableIP)
                {
                    //依次读取所有PG对象中的IP地址
                    localIp = GetIPMAC.getLocalIP(ip);
                    string mac = GetIPMAC.getRemoteMac(localIp, ip);
                    IPMAC.Add(ip + "    " + mac);
                    string tmp = string.Empty;
                    if (dicIPMAC.TryGetValue(ip, out tmp))  
                    {
                        // TryUpdate succeeds only while the stored value still equals tmp. The
                        // extra mac != tmp test limits logging to real changes, so an unchanged
                        // MAC is stored again silently.
                        if (dicIPMAC.TryUpdate(ip, mac, tmp) && mac != tmp)
                        {
                            action(ip, mac);
                        }
                    }
                    else
                    {
                        // A first sighting always logs, even when it is the zero MAC.
                        dicIPMAC.TryAdd(ip, mac);
                        action(ip, mac);
                    }
                }
                Thread.Sleep(1000);
                // Deleted and rewritten on every pass, so the file lists only the latest scan.
                File.Delete("IPMACLIST.TXT");
                File.WriteAllLines("IPMACLIST.TXT", IPMAC.ToArray());
                #endregion  
            }
        }

        /// <summary>
        /// 扫码指定的IP地址组是否上线
        /// </summary>
        /// <param name="AllIPS"></param>
        public void ScanMACOnline(string[] AllIPS)
        {
            // Starts the scan loop on a background thread, which ends with the process; each call
            // starts one more loop.
            Thread th = new Thread(ThreadScanMac);
            th.Name = "ScanMac";
            th.IsBackground = true;
            th.Start(AllIPS);
        }

        /// <summary>
        /// dataTable的装载和IP地址的绑定和检测ping
        /// </summary>
        public void dtPGLoadXML()
        {
            // Loads dtPG from dtXMLFile, sorts it by IP_Address, rebuilds DicPGHost and starts the
            // MAC scan over the listed IPs. Any failure is logged and the remaining steps are
            // skipped.
            try
            {
                dtPG.ReadXML(dtXMLFile);
                dtPG.SortDB("IP_Address",false);
                List<string> IPs = new List<string>();
                foreach (DataRow dr in dtPG.Rows) {
                    IPs.Add(dr["IP_Address"].ToString());
                }
                BindStageAndIP();
                ScanMACOnline(IPs.ToArray());
            }
            catch (Exception e1) {
                AddMsg(e1.Message + "\n" + e1.StackTrace, ERROR);
            }
        }

        //DataTable IP地址调整
        public void dtAddIPs(string[] strIPS)
        {
            // Grows or shrinks dtPG to one row per IP, writes the IPs in order and rebuilds
            // DicPGHost. Example: five IPs with three rows adds two rows with no Stage_ID, while
            // two IPs with three rows removes the last row.
            int lens = strIPS.Count();
            DataTable dt1 = dtPG;
            if (lens > dt1.Rows.Count)
            {
                while (lens > dt1.Rows.Count)
                {
                    DataRow dr1 = dt1.NewRow();
                    dt1.Rows.Add(dr1);
                }
            }
            else
            {
                while (lens < dt1.Rows.Count)
                {
                    dt1.Rows.RemoveAt(dt1.Rows.Count-1);
                }
            }
            for (int i = 0; i < lens; i++)
            {
                dt1.Rows[i]["IP_Address"] = strIPS[i];
            }
            BindStageAndIP();
        }

        /// <summary>
        /// Defines dtPG's columns; only Select is typed as bool. Every Stage_ID and IP_Address
        /// lookup in this class uses these column names.
        /// </summary>
        private void dtPGAddColumn()
        {
            DataTable dt1 = dtPG;

            dt1.Columns.Add(new DataColumn("IP_Address"));
            dt1.Columns.Add(new DataColumn("Stage_ID"));
            dt1.Columns.Add(new DataColumn("OutState"));
            dt1.Columns.Add(new DataColumn("VDD"));
            dt1.Columns.Add(new DataColumn("VSS"));
            dt1.Columns.Add(new DataColumn("Current"));
            dt1.Columns.Add(new DataColumn("Select", typeof(bool)));
            dt1.Columns.Add(new DataColumn("PGConnect"));
            dt1.Columns.Add(new DataColumn("CurrentPattern"));
        }

        /// <summary>
        /// Sets up dtPG's columns and the per-connection store. It routes the store's client
        /// changes to clientInfoChange through EventInfoChange.
        /// </summary>
        public ConnectManager(Form Parent)
        {
            dtPGAddColumn();
            extra = new PGServerExtra(this);
            extra.EventInfoChange += EventInfoChange;

            owner = Parent;
        }

        /// <summary>
        /// Connects to the broker and logs the result; a failed connection is only a warning, and
        /// rabbitMQ stays assigned either way.
        /// </summary>
        public void ConnRabbitMQ()
        {
            if (InitRabbitMQ())
            {
                LOG.LogStorage.Logs.Add(LogLevel.Trace, "RabbitMQ 连接成功");
            }
            else
            {
                LOG.LogStorage.Logs.Add(LogLevel.Warning, "RabbitMQ 连接失败");
            }
        }


        /// <summary>
        /// 启动Server端的侦听,等待连接
        /// </summary>
        /// <returns>返回操作成功标志</returns>
        public bool ServerStart()
        {
            return Listen();
        }
        /// <summary>
        /// 停止Sever端侦听
        /// </summary>
        public void ServerStop()
        {
            // State becomes Stoped before HP-Socket's Stop runs, so listeners see the change
            // first.
            SetAppState(AppState.Stoped);
            Stop();
        }

        /// <summary>
        /// Has the ClientInfoChange signature so it can subscribe to PGServerExtra.EventInfoChange;
        /// with no listener nothing is raised.
        /// </summary>
        public void EventInfoChange(IntPtr key, ClientInfo Value, bool bAdd)
        {
            if (clientInfoChange != null)
                clientInfoChange?.Invoke(key, Value, bAdd);
        }

        /// <summary>
        /// Fills the ConnId, IP and port of the given ClientInfo from HP-Socket and returns whether
        /// the address lookup succeeded. The fields are written even when it fails.
        /// </summary>
        public bool GetRemoteAddress(IntPtr connId, ref ClientInfo clientInfo)
        {
            clientInfo.ConnId = connId;
            string strIpAddress = string.Empty;
            ushort port = 0;
            bool bFlag = GetRemoteAddress(connId, ref strIpAddress, ref port);
            clientInfo.IpAddress = strIpAddress;
            clientInfo.Port = port;
            return bFlag;
        }


        #region PG 加锁Server

        /// <summary>
        /// 扫描当前所有可以使用的IP的PG对象
        /// </summary>
        public string[] ScanPG()
        {
            // A temporary host with Stage_ID "1-1" shows the device configuration dialog and reads
            // the IP list. The list is sorted and kept in PGIPS, and the using block disposes the
            // host.
            using (PGHost devHost = PGHost.NewPGHost("1-1"))
            {
                ((NgiInterfacesClass)devHost).DeviceShowDlgConfig();
                PGIPS = devHost.LoadIPInfo();
                Array.Sort(PGIPS);
                return PGIPS;
            }
        }

        #endregion

        #region Server端操作

        /// <summary>
        /// 侦听连接
        /// </summary>
        public bool Listen()
        {
            // Restarts the server if it is running, then binds all local addresses on port 7000,
            // with keep-alive probes every 30 s after 100 s idle. A failed Start sets Stoped and
            // throws into the catch, which logs the error. The return value is whether the state
            // ended as Started.
            try
            {
                if (AppState.Started == appState)
                {
                    Stop();

                }
                SetAppState(AppState.Starting);

                IpAddress = "0.0.0.0";
                Port = 7000;

                uint beforeKeepAliveTime = KeepAliveTime;
                uint beforeKeepAliveInterval = KeepAliveInterval;
                KeepAliveInterval = 30 * 1000;
                KeepAliveTime = 100 * 1000;

                if (Start())
                {
                    SetAppState(AppState.Started);

                    AddMsg(string.Format("$Server Start OK -> ({0}:{1})", IpAddress, Port), TRACE);
                }
                else
                {
                    SetAppState(AppState.Stoped);
                    throw new Exception(string.Format("$Server Start Error -> {0}({1}) 可能端口被占用", ErrorMessage, ErrorCode));
                }
            }
            catch (Exception e)
            {
                AddMsg(e.Message, ERROR);
            }
            return AppState.Started == appState;
        }
        /// <summary>
        /// Detaches every handler that ServerConnectEvent attached; Dispose also calls this.
        /// </summary>
        public void ServerDisconnectEvent()
        {
            OnPrepareListen -= On_PrepareListen;
            OnAccept -= On_Accept;
            OnSend -= On_Send;
            OnReceive -= On_Receive;
            OnClose -= On_Close;
            OnShutdown -= On_Shutdown;
        }
        /// <summary>
        /// Attaches the HP-Socket handlers, which must happen before Listen for frames to be
        /// answered. Calling it twice attaches each handler twice.
        /// </summary>
        public void ServerConnectEvent()
        {
            try
            {
                OnPrepareListen += new TcpServerEvent.OnPrepareListenEventHandler(On_PrepareListen);
                OnAccept += new TcpServerEvent.OnAcceptEventHandler(On_Accept);
                OnSend += new TcpServerEvent.OnSendEventHandler(On_Send);
                OnReceive += new TcpServerEvent.OnReceiveEventHandler(On_Receive);
                OnClose += new TcpServerEvent.OnCloseEventHandler(On_Close);
                OnShutdown += new TcpServerEvent.OnShutdownEventHandler(On_Shutdown);
                SetAppState(AppState.Stoped);
                AddMsg(string.Format(@"HP-Socket Version: {0}", Version), TRACE);
            }
            catch (Exception e)
            {
                SetAppState(AppState.Error);
                AddMsg(e.Message, TRACE);
            }
        }

        /// <summary>
        /// Same envelope as the other reports, with message name DVDataReport.
        /// </summary>
        public void SendDVDataReport(CDVData dVDataReport)
        {
            JsonMessage jMessage = new JsonMessage();
            jMessage.Header.TransactionId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            jMessage.Header.MessageName = "DVDataReport";
            jMessage.Header.UserId = "Gamma";
            jMessage.Header.Tag = "CIMPC";

            string jstr = JsonConvert.SerializeObject(dVDataReport);
            jMessage.Body = JsonConvert.DeserializeObject<JObject>(jstr);
            jMessage.Result.Message = "";
            jMessage.Result.Code = "1";

            string jstr_msg = JsonConvert.SerializeObject(jMessage);
            LOG.LogStorage.Logs.Add((LogLevel)LogType.NORMAL, "Send Rabbit Message :" + jstr_msg);
            if (rabbitMQ != null)
                rabbitMQ.SendData(jMessage);

        }

        #region TCP Server
        /// <summary>
        /// Reassembles frames from the TCP stream for each connection. New bytes are appended to
        /// the connection's leftover buffer, and whole frames are cut off in order and answered
        /// through ProcessReceive. A trailing partial frame stays in dic for the next call. Only
        /// when the buffer ends exactly on a frame boundary is the entry removed and the last
        /// reply's result returned; otherwise Ok is returned. Example: 30 bytes holding one 28-byte
        /// frame leave 2 bytes buffered.
        /// </summary>
        private HandleResult On_Receive(IntPtr connId, byte[] bytes)
        {
            int iLen = bytes.Length;
            if (iLen > 0)
            {
                Byte[] bb_tmp = null;
                if (dic.TryGetValue(connId, out bb_tmp))
                {
                    // Concat builds a new array, so the stored entry is replaced rather than
                    // extended in place.
                    Byte[] all = bb_tmp.Concat(bytes).ToArray();
                    dic.TryUpdate(connId, all, bb_tmp);
                    bb_tmp = all;
                }
                else
                {
                    dic.TryAdd(connId, bytes);
                    bb_tmp = bytes;
                }
                int pointindex = 0;
                int totalLen = bb_tmp.Length;
                while (pointindex <= totalLen)
                {
                    // Fewer than 7 bytes cannot hold a length, so the tail is kept; with nothing
                    // left this stores an empty array.
                    if (totalLen - pointindex < headSize)
                    {
                        Byte[] Rest = new Byte[totalLen - pointindex];
                        Buffer.BlockCopy(bb_tmp, pointindex, Rest, 0, totalLen - pointindex);
                        dic.TryUpdate(connId, Rest, bb_tmp);
                        bb_tmp = Rest;
                        totalLen = 0;
                        break;
                    }
                    Byte[] head = new byte[headSize];
                    Buffer.BlockCopy(bb_tmp, pointindex, head, 0, headSize);
                    // BitConverter uses the machine's byte order. ProcessRx writes the low byte
                    // first, which matches on little-endian hardware.
                    int len = BitConverter.ToUInt16(head, lenpos);
                    // A frame needs header, payload and end byte. If any part is still missing,
                    // the unread bytes from the frame's start are kept.
                    if (pointindex + headSize + len + EndSize > totalLen)
                    {
                        Byte[] Rest = new Byte[totalLen - pointindex];
                        Buffer.BlockCopy(bb_tmp, pointindex, Rest, 0, totalLen - pointindex);
                        dic.TryUpdate(connId, Rest, bb_tmp);
                        bb_tmp = Rest;
                        break;
                    }
                    else
                    {
                        // The payload is decoded to text and encoded again with the same Default
                        // encoding before processing. iLen is this chunk's size, not the frame's.
                        string strBytes = Encoding.Default.GetString(bb_tmp, pointindex + headSize, len);
                        ClientInfo clientInfo = extra.Get(connId);
                        HandleResult result = ProcessReceive(connId, Encoding.Default.GetBytes(strBytes), iLen, clientInfo);
                        // Moves past the end byte, which is skipped by position without being
                        // checked.
                        pointindex = pointindex + headSize + len + EndSize;
                        if (pointindex == totalLen)
                        {
                            Byte[] bb = null;
                            dic.TryRemove(connId, out bb);
                            bb_tmp = null;
                            totalLen = 0;
                            return result;
                        }
                    }

                }
            }
            return HandleResult.Ok;
        }

        /// <summary>
        /// Marks the server Stoped when HP-Socket shuts down.
        /// </summary>
        private HandleResult On_Shutdown()
        {
            AddMsg(" > [OnShutdown]", TRACE);
            SetAppState(AppState.Stoped);
            return HandleResult.Ok;
        }

        /// <summary>
        /// An errorCode of 0 marks a normal close. In both cases the connection's ClientInfo is
        /// removed from extra.
        /// </summary>
        private HandleResult On_Close(IntPtr connId, SocketOperation enOperation, int errorCode)
        {
            if (errorCode == 0)
                AddMsg(string.Format(" > [{0},OnClose]", connId), TRACE);
            else
                AddMsg(string.Format(" > [{0},OnError] -> OP:{1},CODE:{2}", connId, enOperation, errorCode), TRACE);

            if (!extra.Remove(connId))
            {
                AddMsg(string.Format(" > [{0},OnClose] -> SetConnectionExtra({0}, null) fail", connId), TRACE);
            }
            return HandleResult.Ok;
        }

        /// <summary>
        /// 处理Server端
        /// </summary>
        /// <param name="connId">连接ID</param>
        /// <param name="pData">数据Ptr</param>
        /// <param name="length">数据长度</param>
        /// <returns></returns>
        private HandleResult ProcessReceive(IntPtr connId, byte[] pData, Int32 length, ClientInfo clientInfo)
        {
            // Builds the framed reply and sends it on the same connection, returning Error when
            // Send fails.
            Byte[] SendBytes = ProcessRx(pData, length, clientInfo);
            if (Send(connId, SendBytes, SendBytes.Length))
            {
                return HandleResult.Ok;
            }
            else
            {
                return HandleResult.Error;
            }

        }
        private HandleResult On_PointerDataReceive(IntPtr connId, IntPtr pData, int length)
        {
            return HandleResult.Ok;
        }

        /// <summary>
        /// Nothing to do after a send completes.
        /// </summary>
        private HandleResult On_Send(IntPtr connId, byte[] bytes)
        {
            return HandleResult.Ok;
        }

        /// <summary>
        /// Records the connection's IP and port in extra as soon as it is accepted. Stage_ID and
        /// StationID stay empty until ProcessRx reads the first command. A failed address lookup
        /// still stores an entry with an empty IP and port 0.
        /// </summary>
        private HandleResult On_Accept(IntPtr connId, IntPtr pClient)
        {

            string strIpAddress = string.Empty;
            ushort port = 0;
            if (GetRemoteAddress(connId, ref strIpAddress, ref port))
            {
                AddMsg(string.Format(" > [{0},OnAccept] -> PASS({1}:{2})", connId, strIpAddress.ToString(), port), TRACE);
            }
            else
            {
                AddMsg(string.Format(" > [{0},OnAccept] -> Server_GetClientAddress() Error", connId), TRACE);
            }


            ClientInfo clientInfo = new ClientInfo();
            clientInfo.ConnId = connId;
            clientInfo.IpAddress = strIpAddress;
            clientInfo.Port = port;
            if (!extra.Set(connId, clientInfo))
            {
                AddMsg(string.Format(" > [{0},OnAccept] -> SetConnectionExtra fail", connId), TRACE);
            }
            return HandleResult.Ok;
        }

        /// <summary>
        /// Writes to debugger output and raises AddMsgEvent with the level; with no subscriber only
        /// the debug line remains.
        /// </summary>
        private void AddMsg(string msg, int MsgLevel = TRACE)
        {
            Debug.WriteLine(msg);
            AddMsgEvent?.Invoke(msg, MsgLevel);
        }

        /// <summary>
        /// Values 0..6, in this order, are the station numbers GetStationID returns and the indexes
        /// into stationType.
        /// </summary>
        public enum eStationType
        {
            EQ,
            Align,
            Gamma,
            AOI,
            Mura,
            MANUAL,
            TP
        }

        /// <summary>
        /// The only place appState changes. Each call raises EventServerStageChange with the new
        /// state, even when it is unchanged.
        /// </summary>
        private void SetAppState(AppState state)
        {
            appState = state;
            StateEventArgs e = new StateEventArgs(appState);
            EventServerStageChange?.Invoke(this, e);
        }

        public class StateEventArgs : EventArgs
        {
            public StateEventArgs(AppState stage)
            {
                this.connectState = stage;
            }
            public AppState connectState = AppState.Stoped;
        }

        #endregion

        #region 通讯事件作用
        /// <summary>
        /// Runs before listening starts and uses HP-Socket's SDK helper to turn on the no-delay
        /// option for the listening socket, so small replies are not held back to be combined.
        /// </summary>
        private HandleResult On_PrepareListen(IntPtr soListen)
        {
            Sdk.SYS_SSO_NoDelay(soListen, true);
            return HandleResult.Ok;
        }

        /// <summary>
        /// Returns the text from the first '{' to the first '}' inclusive, decoded with the Default
        /// encoding; if no '}' comes after the '{' it returns "{}". Example: the bytes of
        /// xx{"CMD":"Signal"}yy give {"CMD":"Signal"}. Only flat objects come through whole,
        /// because a nested object ends the cut at its inner '}'.
        /// </summary>
        private string GetJsonString(Byte[] Bytes, int Length)
        {

            string tmp = "{}";
            byte[] headByte = new byte[Length];

            int headLen = headByte.Length;

            string strAllString = Encoding.Default.GetString(Bytes);
            int start = strAllString.IndexOf("{");
            int end = strAllString.IndexOf("}");
            if (end > start)
                tmp = strAllString.Substring(start, end - start + 1);
            return tmp;

        }
        /// <summary>
        /// Answers AllPatternInquire with the host's pattern names for the client's station as a
        /// string array. A disconnected host still has its names read, so the reply can carry names
        /// alongside ErrorCode "Pg Not Connect". An unknown Stage_ID is caught and its message
        /// becomes ErrorCode. Any reply whose ErrorCode is not NONE is also logged as an error.
        /// </summary>
        public Byte[] ProcessAllPattern(RxCMD rxCmd, ClientInfo clientInfo)
        {
            Byte[] Result = new byte[100];

            TxACKPatterns txAck = new TxACKPatterns();//返回包复制Tag信息不变
            txAck.CMD = rxCmd.CMD;
            txAck.STATION_ID = rxCmd.STATION_ID;
            txAck.ID = rxCmd.ID;
            txAck.ErrorCode = "NONE";

            string[] PatternNames = new string[3];
            PGHost PG = null;
            try
            {
                PG = DicPGHost[clientInfo.Stage_ID];
                if (!PG.bConnect)
                {
                    txAck.ErrorCode = "Pg Not Connect";
                }
                PatternNames = PG.GetPatternNamesByClientID(clientInfo.StationID);
                txAck.Data = PatternNames;
            }
            catch (Exception e1)
            {
                txAck.ErrorCode = e1.Message;
                Debug.WriteLine(e1.Message);
                AddMsg(e1.Message + "\n" + e1.StackTrace, ERROR);
            }

            string Rx = JsonConvert.SerializeObject(txAck);//返回反馈信息

            if (txAck.ErrorCode != "NONE")
                AddMsg(Rx, ERROR);//输出到错误信息+PG_State中
            Result = Encoding.Default.GetBytes(Rx);

            return Result;
        }
        /// <summary>
        /// Runs the single-value commands against the client's host, echoing CMD, STATION_ID and ID
        /// and putting the outcome in Data and ErrorCode. An unknown command falls through the
        /// switch and is answered with ErrorCode NONE and empty Data. If anything throws outside
        /// the inner catches, the result is an empty array, which ProcessRx frames as a zero-length
        /// payload.
        /// </summary>
        public Byte[] ProcessCMD(RxCMD rxCmd, ClientInfo clientInfo)
        {
            Byte[] Result = new byte[0];

            TxACK txAck = new TxACK();//返回包复制Tag信息不变
            txAck.CMD = rxCmd.CMD;
            txAck.STATION_ID = rxCmd.STATION_ID;
            txAck.ID = rxCmd.ID;
            txAck.ErrorCode = "NONE";
            txAck.Data = "";
            PGHost PG = null;
            try
            {
                if (clientInfo.Stage_ID != null && DicPGHost.ContainsKey(clientInfo.Stage_ID))
                {
                    PG = DicPGHost[clientInfo.Stage_ID];
                    switch (rxCmd.CMD)
                    {
                        case "Initial":
                            if (!OpenPG(clientInfo.Stage_ID))
                            {
                                txAck.ErrorCode = "Pg Not Connect";
                            }
                            break;
                        case "RecipeInquire":
                            txAck.Data = PG.RecipeName;
                            break;
                        case "PatternInquire":
                            txAck.Data = PG.CurrentPattern;
                            break;
                        case "Signal":
                            // Any Data other than ON, in any case, powers off; a null Data throws
                            // into the outer catch.
                            if (rxCmd.Data.ToUpper() == "ON")
                            {
                                if (PG.Power_on())
                                    txAck.Data = "ON";
                                else
                                {
                                    txAck.ErrorCode = "Pg Not Connect";
                                }
                            }
                            else
                            {
                                if (PG.Power_off())
                                    txAck.Data = "OFF";
                                else
                                {
                                    txAck.ErrorCode = "Pg Not Connect";
                                }
                            }
                            break;
                        case "PatternForward":
                            if (PG.Pattern_next(clientInfo.StationID))
                                txAck.Data = PG.CurrentPattern;
                            else
                            {
                                txAck.ErrorCode = "Pg Not Connect or Not download Patterns";
                            }
                            break;
                        case "PatternBack":
                            if (PG.Pattern_pre(clientInfo.StationID))
                                txAck.Data = PG.CurrentPattern;
                            else
                            {
                                txAck.ErrorCode = "Pg Not Connect  or Not download Patterns";
                            }
                            break;
                        case "PatternName":
                            try
                            {
                                // Upper-cased and trimmed before lookup, unlike the RabbitMQ
                                // PatternName handler. An exception here is logged but leaves
                                // ErrorCode as NONE.
                                string sourcePattern = rxCmd.Data.ToUpper().Trim();
                                if (PG.Pattern_select(sourcePattern, true))
                                {
                                    txAck.Data = PG.CurrentPattern;
                                }
                                else
                                {
                                    txAck.ErrorCode = PG.TagName + " Pattern_select Fail";
                                }
                            }
                            catch (Exception e1)
                            {
                                AddMsg(e1.Message + e1.StackTrace, ERROR);
                            }
                            break;
                        case "PatternNo":
                            try
                            {
                                // Same 1-based rule as the RabbitMQ PatternNo handler: with five
                                // names, 1..5 select indexes 0..4, and any other number answers
                                // with the current pattern. Unlike that handler, a non-numeric
                                // Data throws here, and its message becomes ErrorCode.
                                int index = Convert.ToInt32(rxCmd.Data);
                                if (index > PG.GetPatternNamesByClientID(clientInfo.StationID).Count()||index <1)
                                {
                                    txAck.ErrorCode = "Pattern NO Out of Range";
                                    txAck.Data = PG.CurrentPattern;
                                }
                                else
                                {
                                    if (PG.Pattern_select(clientInfo.StationID, index-1))
                                    {
                                        txAck.Data = PG.CurrentPattern;
                                    }
                                    else
                                    {
                                        txAck.ErrorCode = "Pg Not Connect";
                                    }
                                }
                            }
                            catch (Exception e1)
                            {
                                txAck.ErrorCode = e1.Message;
                                AddMsg(e1.Message + e1.StackTrace, ERROR);
                            }
                            break;
                    }
                }
                else
                {
                    txAck.ErrorCode = " > ClientInfo.Stage_ID not found!,Please check PG List";
                }


                string Rx = JsonConvert.SerializeObject(txAck);//返回反馈信息

                if (txAck.ErrorCode != "NONE")
                {
                    AddMsg(Rx, ERROR);//输出到错误信息+PG_State中
                }
                Result = Encoding.Default.GetBytes(Rx);
            }
            catch (Exception e1)
            {
                Debug.WriteLine(e1.Message);
                AddMsg(e1.Message + "\n" + e1.StackTrace, ERROR);
            }
            return Result;
        }

        /// <summary>
        /// Parses one frame's JSON into RxCMD and records the sender's station and stage in its
        /// ClientInfo. That ClientInfo is stored back into extra, so later frames on the connection
        /// keep them. The command is then dispatched, and the answer is wrapped in a frame. If
        /// parsing throws, the unframed text "JSON Package Error!" is returned instead.
        /// </summary>
        public byte[] ProcessRx(Byte[] bytes, int Length, ClientInfo clientInfo)
        {
            string errMsg = "JSON Package Error!";
            byte[] Result = Encoding.Default.GetBytes(errMsg);

            string strJSON_String = string.Empty;

            ConnectManager.RxCMD rxCmd = null;
            try
            {
                strJSON_String = GetJsonString(bytes, Length);
                AddMsg("PGSERVER recived JSON " + strJSON_String + "From " + clientInfo.IpAddress + ":" + clientInfo.Port, TRACE);
                rxCmd = JsonConvert.DeserializeObject<ConnectManager.RxCMD>(strJSON_String);

                clientInfo.StationID = rxCmd.STATION_ID;
                clientInfo.Stage_ID = rxCmd.ID;

                extra.Set(clientInfo.ConnId, clientInfo);

                switch (rxCmd.CMD)
                {
                    case "AllPatternInquire":
                        Result = ProcessAllPattern(rxCmd, clientInfo);
                        break;
                    case "CurrentPower":
                        Result = ProcessCurrentPower(rxCmd, clientInfo);
                        break;
                    default:
                        Result = ProcessCMD(rxCmd, clientInfo);
                        break;
                }
                // Header bytes are STX, 1, 0, the two ASCII bytes of "PG" and a two-byte length
                // written low byte first. That makes seven bytes, matching headSize, and ETX
                // closes the frame. Example: a 300-byte payload gets length bytes 0x2C, 0x01 and a
                // 308-byte frame.
                byte[] pack = new byte[] { Convert.ToByte(Comm_Pack.COMM_FLAG.STX), 1, 0 };
                byte[] packnumber = Encoding.Default.GetBytes("PG");
                int num = Result.Length;
                // A payload longer than 65535 bytes keeps only the low 16 bits of its length.
                byte[] len = new byte[] { (byte)(num & 0xFF), (byte)((num >> 8) & 0xFF) };
                List<byte> list = new List<byte>();
                list.AddRange(pack);
                list.AddRange(packnumber);
                list.AddRange(len);
                list.AddRange(Result);
                list.Add(Convert.ToByte(Comm_Pack.COMM_FLAG.ETX));
                Result = list.ToArray();
            }
            catch (Exception e1)
            {
                Debug.WriteLine(e1.Message + "\n" + e1.StackTrace);
                AddMsg(e1.Message + "\n" + e1.StackTrace, ERROR);
            }
            return Result;
        }

        /// <summary>
        /// Request shape: ID carries the Stage_ID and STATION_ID the eStationType number; the
        /// property names are the JSON keys.
        /// </summary>
        public class RxCMD
        {
            public string ID { get; set; }
            public int STATION_ID { get; set; }
            public string CMD { get; set; }
            public string Data { get; set; }
        }

        /// <summary>
        /// Reply for single-value commands; ID and STATION_ID are echoed from the request.
        /// </summary>
        public class TxACK
        {
            public int STATION_ID { get; set; }
            public string ID { get; set; }
            public string CMD { get; set; }
            public string Data { get; set; }
            public string ErrorCode { get; set; }
        }

        /// <summary>
        /// Reply with an array in Data, used both for the pattern list and for the power values.
        /// </summary>
        public class TxACKPatterns
        {
            public int STATION_ID { get; set; }
            public string ID { get; set; }
            public string CMD { get; set; }
            public string[] Data { get; set; }
            public string ErrorCode { get; set; }
        }

        /// <summary>
        /// TCP counterpart of RabbitMQ_CurrentPowerEvent, with the same four values and rounding. A
        /// disconnected host still has its power values read and returned alongside ErrorCode "Pg
        /// Not Connect". An unknown Stage_ID is caught and reported through ErrorCode.
        /// </summary>
        private Byte[] ProcessCurrentPower(RxCMD rxCmd, ClientInfo clientInfo)
        {
            Byte[] Result = new byte[100];

            TxACKPatterns txAck = new TxACKPatterns();//返回包复制Tag信息不变
            txAck.CMD = rxCmd.CMD;
            txAck.STATION_ID = rxCmd.STATION_ID;
            txAck.ID = rxCmd.ID;
            txAck.ErrorCode = "NONE";

            PGHost PG = null;
            try
            {
                PG = DicPGHost[clientInfo.Stage_ID];
                if (!PG.bConnect)
                {
                    txAck.ErrorCode = "Pg Not Connect";
                }
                string[] powerList = new string[4];
                powerList[0] = PG.powerInfo.vol_cur[3].Voltage.ToString("F3");
                powerList[1] = PG.powerInfo.vol_cur[4].Voltage.ToString("F3");
                powerList[2] = PG.powerInfo.vol_cur[3].Current.ToString("F3");
                float fVDD = Convert.ToSingle(powerList[0]);
                float fVSS = Convert.ToSingle(powerList[1]);
                float fcurrent = Convert.ToSingle(powerList[2]);
                powerList[3] = ((fVDD - fVSS) * fcurrent).ToString("F3");
                txAck.Data = powerList;
            }
            catch (Exception e1)
            {
                txAck.ErrorCode = e1.Message;
                Debug.WriteLine(e1.Message);
                AddMsg(e1.Message + "\n" + e1.StackTrace, ERROR);
            }

            string Rx = JsonConvert.SerializeObject(txAck);//返回反馈信息

            if (txAck.ErrorCode != "NONE")
                AddMsg(Rx, ERROR);//输出到错误信息+PG_State中
            Result = Encoding.Default.GetBytes(Rx);

            return Result;
        }

        class Comm_Pack
        {
            public Comm_Pack()
            { }
            /// <summary>
            /// Marker bytes that ProcessRx writes at the start and end of each frame; On_Receive
            /// skips the end byte by position.
            /// </summary>
            public enum COMM_FLAG : byte
            {
                STX = 0x01,
                ETX = 0x02
            }
            private ushort ClientID = 0x0100;
            private ushort Len = 0;
            private string CMDTYPE = "PG";
            private string JSON_String = "";

        }

        #endregion
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// Explicit interface implementation, reached through IDisposable. It only detaches the
        /// socket handlers; it neither stops the server nor closes any host.
        /// </summary>
        void IDisposable.Dispose()
        {
            ServerDisconnectEvent();
        }
        #endregion

    }
}
