/*
 * Frames, sends and dispatches the binary messages exchanged between the host and one equipment
 * connection, building on the Host base class for sending, logging and the client identity.
 * Outgoing data goes through SysIPCPostAVIMsg, which wraps a two-byte command code and a body into
 * a frame of STX, header, length, body and ETX; the public send methods and the replies in the
 * receive path all use it. Incoming frames arrive in SysIPCMsgProc, which logs them, parses the
 * body after the 8-byte header into one of the Pack=1 structs, and raises events so subscribers
 * can act or supply a reply body. Most branches then answer with the same command code. Received
 * alarms are kept in Alarm_RPTs until a matching clear arrives, and angle feedback passes from the
 * receive thread to a waiting sender through one ManualResetEvent per position.
 */
using pgdriver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using PACKET_JNCD = PG_SERVER2.MES.DFS.PACKET_JNCD;

namespace EQHost
{
    #region 指定通信设备所需要的数据格式
    /// <summary>
    /// BEOL后侧检
    /// </summary>
    public class EQ_Conn : Host
    {
        #region 标志位的标志数据
        /// <summary>
        /// Command codes travel as a ushort in header bytes 1 and 2, low byte first; the send and
        /// receive logs turn the same two bytes back into text with Encoding.Default, so each code
        /// shows as two characters in the log.
        /// </summary>
        public const ushort AVI_PACKET_CMD_DA = 0x4144;
        public const ushort AVI_PACKET_CMD_CA = 0x4143;
        public const ushort AVI_PACKET_CMD_UR = 0x5255;
        public const ushort AVI_PACKET_CMD_CJND = 0x4E4A;
        public const ushort AVI_PACKET_CMD_RECIPE_CHANGE = 0x4352;
        public const ushort AVI_PACKET_CMD_CELL_LOADING = 0x4c43;
        public const ushort AVI_PACKET_CMD_CELL_LOADING_RETRY = 0x4C53;
        public const ushort AVI_PACKET_CMD_HEART_BEAT = 0x4248;
        public const ushort AVI_PACKET_CMD_INSP_RESULT = 0x5249;
        public const ushort AVI_PACKET_CMD_ALARM = 0x5253;
        public const ushort AVI_PACKET_CMD_ALARM_CLEAR = 0x4353;
        public const ushort AVI_PACKET_TURNTABLE_ROTATOR = 0x5254;
        public const ushort AVI_PACKET_CMD_CELL_GRADE_REQ = 0x5247;
        public const ushort AVI_PACKET_CMD_CELL_GRADE_RESULT = 0x5249;
        public const ushort AVI_PACKET_CMD_INSP_2HOST_RESULT = 0x5248;
        public const ushort AVI_PACKET_COMM_MSG_EVENT = 0x4543;
        public const ushort AVI_PACKET_LOT_END = 0x454C;
        #endregion

        #region DA搅拌机运行命令 DataAction
        /// <summary>
        /// DataAction 结构体
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct INSPECTRESULT_IPC2EQ_RPT
        {
            /// <summary>
            /// 数据是否有效
            /// </summary>
            public byte DataOK;
            /// <summary>
            /// With Pack=1 the struct marshals to 59 bytes: DataOK 1, then 4 + 21 + 1 + 3 bytes for
            /// each station in field order, so the field order here is the wire order.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] workStageIDA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] cellIDA;
            /// <summary>
            /// 0:正常执行Inspect;
            /// 1:跳过Inspect； 
            /// 2 code1 ng 推动芯片后出料
            /// </summary>
            public byte inspModA;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string resultA; //OK/NG/CI...
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] workStageIDB;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] cellIDB;
            /// <summary>
            /// 0:正常执行Inspect;
            /// 1:跳过Inspect； 
            /// 2 code1 ng 推动芯片后出料
            /// </summary>
            public byte inspModB;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string resultB;
            /// <summary>
            /// The int argument is not read; calling this constructor sizes the byte arrays to
            /// their SizeConst lengths, whereas default(INSPECTRESULT_IPC2EQ_RPT) leaves the arrays
            /// and strings null.
            /// </summary>
            public INSPECTRESULT_IPC2EQ_RPT(int x)
            {
                DataOK = 0x00;
                inspModA = 0x00;
                inspModB = 0x00;
                resultA = string.Empty;
                resultB = string.Empty;
                workStageIDA = new byte[4];
                cellIDA = new byte[21];
                workStageIDB = new byte[4];
                cellIDB = new byte[21];
            }
        }
        #endregion

        #region CA 外检检查完成  
        /// <summary>
        /// 外检检查完成
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct INSPECTRESULT_JUDGE_HOST2EQ_RPT
        {
            /// <summary>
            /// 数据大小42Byte
            /// </summary>
            public int dataSize;
            /// <summary>
            /// 工作站1的CellID
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] cellIDA;//20Byte
            /// <summary>
            /// 工作站1的Cell等级
            /// </summary>
            public char cellGradeA;//1Byte
            /// <summary>
            /// 工作站2的CellID
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] cellIDB;// 20Byte
            /// <summary>
            /// 工作站2的Cell等级
            /// </summary>
            public char cellGradeB;//1Byte
            /// <summary>
            /// dataSize 42 counts only the fields after it, 20 + 1 + 20 + 1; with the int the
            /// marshaled struct is 46 bytes, because a char without a CharSet is marshaled as one
            /// ANSI byte.
            /// </summary>
            public INSPECTRESULT_JUDGE_HOST2EQ_RPT(int x)
            {
                dataSize = 42;
                cellGradeA = '0';
                cellGradeB = '0';
                cellIDA = new char[20];
                cellIDB = new char[20];
            }
        }
        #endregion

        #region AL 设备发生异常
        /// <summary>
        /// Marshals to 104 bytes: a 4-byte code followed by 100 bytes of text. Received alarm
        /// frames are parsed with this layout, and SendAlarmInfo2EQ builds it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ALARM_RPT //报警结构体
        {
            public uint AlarmCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public byte[] alarmVal;
            public ALARM_RPT(int x)//构造函数
            {
                AlarmCode = 0; //报警代码
                // SendAlarmInfo2EQ copies at most 99 text bytes into this buffer, so its last byte
                // stays zero.
                alarmVal = new byte[100]; //报警内容 -- 未定，待协商
            }
        }


        /// <summary>
        /// 报警类
        /// </summary>
        public class CAlarmRPT
        {
            /// <summary>
            /// Text form of an alarm used by SendAlarmInfo2EQ; only AlarmCode and AlarmValue reach
            /// the wire, and AlarmLevel and AlarmType are not sent.
            /// </summary>
            public uint AlarmCode = 0;
            public string AlarmLevel = string.Empty;
            public string AlarmType = string.Empty;
            public string AlarmValue = string.Empty;
        }
        #endregion

        #region AR 报警恢复消息
        /// <summary>
        /// A single byte on the wire. When a clear arrives it is widened to the uint key of
        /// Alarm_RPTs, so this path can only remove stored alarms with codes 0 to 255.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ALARMCLEAR_RPT
        {
            public byte AlarmCode;
        }
        #endregion
        #region AP 报警恢复Ack

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ALARMCLEARACK_RPT
        {
            public int dataSize;

            public ALARMCLEARACK_RPT(int x)//构造函数
            {
                dataSize = 0;//消息体的大小 -- 未定，待协商
            }
        }
        #endregion

        #region LA Cell Loaded
        /// <summary>
        /// With Pack=1 this marshals to 114 bytes (21 + 41 + 4 + 21 + 1 + 4 + 21 + 1); received
        /// cell-loading frames are parsed with that size, starting right after the 8-byte header.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CELLLOADING_RPT
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] prodID;//20字符
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 41)]
            public byte[] recipeID;//40字符
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] workStageIDA;//3字符
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] cellIDA;//20字符
            public byte inspModA;//0：Normal, 1:Skip, 2:Disable
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] workStageIDB;//3字符
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] cellIDB;//20字符
            public byte inspModB;//0：Normal, 1:Skip, 2:Disable
            public CELLLOADING_RPT(int x)//构造函数
            {
                prodID = new byte[20];
                recipeID = new byte[40];
                workStageIDA = new byte[3];
                cellIDA = new byte[20];
                workStageIDB = new byte[3];
                cellIDB = new byte[20];
                this.inspModA = this.inspModB = 0;//0：Normal, 1:Skip, 2:Disable
            }
        }

        /// <summary>
        /// Not marshaled. It only carries a parsed cell-loading report plus a retry flag to
        /// EventStartRetryMeasure subscribers, and the receive path sets retry to 1.
        /// </summary>
        public struct CELLLOADING_RPT_RETRY
        {
            public CELLLOADING_RPT cellLoad_rpt;
            public byte retry;
            /// <summary>
            /// The constructor also builds an empty report, so cellLoad_rpt has arrays before the
            /// parsed report replaces it.
            /// </summary>
            public CELLLOADING_RPT_RETRY(byte retry)
            {
                this.retry = retry;
                this.cellLoad_rpt = new CELLLOADING_RPT(0);
            }
        }
        #endregion

        #region LU Cell Loaded Ack
        /// <summary>
        /// Reply body for cell loading, 22 bytes: a response code and 21 bytes of text. When no
        /// OnCELLLoadChange subscriber returns a body, a zeroed buffer of this size is sent.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CELLLOADINGACK_RPT
        {
            public byte respCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] respInfo;
            public CELLLOADINGACK_RPT(int x)//构造函数
            {
                respCode = 0;
                respInfo = new byte[21];
            }
        }
        #endregion

        #region CR 通知Recipe开始切换
        /// <summary>
        /// 41 bytes holding the recipe name; the receive path decodes it with Encoding.Default and
        /// trims trailing zeros before passing it on.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RECIPECHANGE_RPT
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 41)]
            public byte[] datVal;
            public RECIPECHANGE_RPT(int x)//构造函数
            {
                datVal = new byte[41];
            }
        }
        #endregion
        #region CP 通知Recipe切换响应
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RECIPECHANGEACK_RPT
        {
            public int dataSize;

            public RECIPECHANGEACK_RPT(int x)//构造函数
            {
                dataSize = 0;//消息体的大小 -- 未定，待协商
            }
        }
        #endregion

        #region ER 外检发送请求 External Inspection Request
        /// <summary>
        /// Marshals to 187 bytes with single-byte chars: 1 + 20 + 40 + 20 + 20 + 3 + 20 + 20 + 3 +
        /// 20 + 20.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CELLGRADEREQ_RPT
        {
            public byte processMode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] prodID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] recipeID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] eqID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] operatorID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] workStageIDA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] cellIDA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] lotIDA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] workStageIDB;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] cellIDB;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] lotIDB;
            private CELLGRADEREQ_RPT(int x)//构造函数
            {
                processMode = 0;
                prodID = new char[20];
                recipeID = new char[40];
                eqID = new char[20];
                operatorID = new char[20];
                workStageIDA = new char[3];
                cellIDA = new char[20];
                lotIDA = new char[20];
                workStageIDB = new char[3];
                cellIDB = new char[20];
                lotIDB = new char[20];
            }
        }
        #endregion

        #region ER 外检发送结果 External Inspection result
        //外检事件类,通知p外检结果出现
        public class CellLoadRPT
        {
            /// <summary>
            /// Filled by structCellLoadRPT2CellLoadRPT with the zero-trimmed text of a received
            /// CELLLOADING_RPT.
            /// </summary>
            public string strProductID;
            public string strRecipeID;
            /// <summary>
            /// Index 0 is station A and index 1 is station B; both entries are created up front so
            /// callers can write into them directly.
            /// </summary>
            public CellLoadRPTONE[] result = new CellLoadRPTONE[2] { new CellLoadRPTONE(), new CellLoadRPTONE() };
            public class CellLoadRPTONE
            {
                public string strcellID = string.Empty;
                public byte inspMOD = 0; //Skip/Disable/Normal
                public string strWorkStageID = string.Empty;
            }
        }
        #endregion

        #region CM 通讯命令

        /// <summary>
        /// Marshals to 42 bytes: a 2-byte event code followed by 40 bytes of description.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct COMMEVENT_RPT
        {
            public ushort commEvent;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] desc;
            private COMMEVENT_RPT(int x)//构造函数
            {
                desc = new byte[40];
                commEvent = 0;
            }
        }

        public const ushort SC_COMM_EVENT_CONNECTED = 0x10;
        public const ushort SC_COMM_EVENT_DISCONNECTED = 0x11;
        public const ushort SC_COMM_EVENT_CONNECTERR = 0x11;
        public const ushort SC_COMM_EVENT_HB_TIMEOUT = 0x11;
        public const ushort SC_COMM_EVENT_SEND_ERR = 0x11;
        public const ushort SC_COMM_EVENT_RECV_ERR = 0x11;
        #endregion

        #region 评价报告结构体
        #region inspect result
        /// <summary>
        /// 外检结果
        /// </summary>
        public class EQResult
        {
            /// <summary>
            /// Filled from cell-loading data by EQResultGetInformationFromCellLoad and turned into
            /// the wire struct by ClassHostRPT2EQRPT; index 0 maps to the A fields and index 1 to
            /// the B fields.
            /// </summary>
            public byte DataOK = 0;
            public EQResultOne[] result = new EQResultOne[2] { new EQResultOne(), new EQResultOne() };
            public class EQResultOne
            {
                public string workStageID = string.Empty;
                public string cellID = string.Empty;
                public byte inspMod = 0;
                public string result = string.Empty;
            }
        }
        #endregion

        #endregion

        #region 成员变量
        /// <summary>
        /// Set from the static counter cnt in the constructor, so instances are numbered 1, 2, 3
        /// and so on in creation order.
        /// </summary>
        public int index = 0;//EQ号
        private const Int16 AVI_PACKET_MAX_DATA_LEN = 1024;
        /// <summary>
        /// SysIPCPostAVIMsg builds this frame layout: byte 0 STX, bytes 1-2 command, byte 3 client
        /// ID, bytes 4-7 body length, then the body and one ETX byte. That is why the header is 8
        /// bytes and the tail 1.
        /// </summary>
        private const byte AVI_PACKET_STX = 0x2;
        private const byte AVI_PACKET_ETX = 0x3;
        private const byte AVI_PACKET_HEADER_LEN = 8;
        private const byte AVI_PACKET_TAIL_LEN = 1;
        private const byte AVI_PACKET_CLIENT_ID_POS = 3;
        private const byte AVI_PACKET_DATA_LEN_POS = 4;
        /// <summary>
        /// Alarms currently active on the equipment, keyed by code. An alarm frame adds its code if
        /// absent and keeps the first report; an alarm-clear frame removes it.
        /// </summary>
        public Dictionary<uint, ALARM_RPT> Alarm_RPTs = new Dictionary<uint, ALARM_RPT>();
        /// <summary>
        /// Last alarm parsed from a received alarm frame.
        /// </summary>
        ALARM_RPT Alarm_RPT;
        /// <summary>
        /// Command of the last send that was logged. A heartbeat is logged only when this holds
        /// something else, so repeated heartbeats go unlogged.
        /// </summary>
        ushort preCmd = 0;//上一次指令
        #endregion

        #region 构造函数
        /// <summary>
        /// Each new connection takes the next value of the shared static counter; the first
        /// instance gets index 1.
        /// </summary>
        public EQ_Conn()
        {
            cnt++;
            index = cnt;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 配方类
        /// </summary>
        public RECIPECHANGE_RPT Recipe_RPT
        {
            // Last recipe change received; only SysIPCMsgProc sets it.
            get;
            private set;
        }

        /// <summary>
        /// CellLoad类
        /// </summary>
        public CELLLOADING_RPT CellLoad_RPT
        {
            // Last cell-loading report received, from either a normal or a retry frame; each new
            // one overwrites it.
            get;
            private set;
        }
        /// <summary>
        /// 外检信息 
        /// </summary>
        public INSPECTRESULT_IPC2EQ_RPT inspect_RPT
        {
            get;
            private set;
        }
        #endregion

        #region 事件
        /// <summary>
        /// 流程开始事件,工作站重点关注
        /// </summary>
        public event EventHandler<CELLLOADING_RPT> EventStartMeasure;
        /// <summary>
        /// Raised for retry cell-loading frames instead of EventStartMeasure, with the parsed
        /// report and retry set to 1.
        /// </summary>
        public event EventHandler<CELLLOADING_RPT_RETRY> EventStartRetryMeasure;
        /// <summary>
        /// Cell Loading信息收到委托
        /// </summary>
        public event eventComm OnCELLLoadChange;
        /// <summary>
        /// Cell Loading信息收到
        /// </summary>
        public event eventInfo CELLLoadChangeInfo;
        /// <summary>
        /// 报警清除
        /// </summary>
        public event eventComm OnAlarmClearChange;

        /// <summary>
        /// Handlers of eventComm return the body of the reply frame. When several are subscribed,
        /// the invocation yields the last one's value, and null lets the receive path fall back to
        /// its own reply.
        /// </summary>
        public delegate byte[] eventComm(object Sender, ushort nBufType, byte[] msgBuf);
        public delegate byte[] eventCommObject(object Sender, ushort nBufType, object obj);
        /// <summary>
        /// eventInfo returns bool; for recipe changes that value decides whether the change is
        /// accepted.
        /// </summary>
        public delegate bool eventInfo(object Sender, ushort nBufType, string info);
        /// <summary>
        /// 收到色分仪到位信号 机种切换完成 
        /// </summary>
        public event eventComm OnInstAngelOK;
        /// <summary>
        /// 显示通讯的信息
        /// </summary>
        public event eventInfo RecipeChangeInfo;
        #endregion

        #region 调出色彩数据 
        /// <summary>
        /// 发送调出色彩数据的内容
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public void Insp_Result(INSPECTRESULT_IPC2EQ_RPT result)//外检结果
        {
            // ClassHostRPT2EQRPT builds a struct of this type from an EQResult. Here it is
            // serialized and sent as the body under the inspection-result command.
            byte[] msgBody = Converter.StructToBytes(result);
            SysIPCPostAVIMsg(AVI_PACKET_CMD_INSP_RESULT, msgBody);
        }
        #endregion

        #region 发送报警信息到EQ
        /// <summary>
        /// Alarm codes raised by the host are offset by 10000, so byte code 5 goes out as 10005 and
        /// every code from this method lies in 10000-10255. The text is truncated in
        /// SendAlarmInfo2EQ.
        /// </summary>
        public void SendAlarm(byte AlarmCode, string AlarmMessage)
        {
            CAlarmRPT Car = new CAlarmRPT();
            Car.AlarmCode = AlarmCode + 10000u;
            Car.AlarmValue = AlarmMessage;
            SendAlarmInfo2EQ(Car);
        }
        /// <summary>
        /// 发送报警信息到EQ
        /// </summary>
        /// <param name="CAlarmInfo"></param>
        public void SendAlarmInfo2EQ(CAlarmRPT CAlarmInfo)
        {
            ALARM_RPT Alarm = new ALARM_RPT(0);
            Alarm.AlarmCode = CAlarmInfo.AlarmCode;
            // Encoding.Default turns the text into bytes; the limit below counts bytes, not
            // characters, so multi-byte characters use up the space faster.
            byte[] Temp = Encoding.Default.GetBytes(CAlarmInfo.AlarmValue);
            int MaxLength = Temp.Length;
            // If the text fills or exceeds the 100-byte field, only 99 bytes are copied so the
            // last byte stays zero. For example, 150 bytes become 99, while 40 bytes are copied
            // whole.
            if(Temp.Length >= Alarm.alarmVal.Length)
            {
                MaxLength = Alarm.alarmVal.Length - 1;
            }
            Buffer.BlockCopy(Temp, 0, Alarm.alarmVal, 0, MaxLength);
            byte[] msgBody = Converter.StructToBytes(Alarm);
            SysIPCPostAVIMsg(AVI_PACKET_CMD_ALARM, msgBody);
        }
        /// <summary>
        /// 发送报警信息到EQ
        /// </summary>
        /// <param name="alarmInfo"></param>
        public void SendAlarmInfo2EQ(ALARM_RPT alarmInfo)
        {
            // The caller supplies the alarm already in wire form, so the text-length limit of the
            // other overload is not applied here.
            byte[] msgBody = Converter.StructToBytes(alarmInfo);
            SysIPCPostAVIMsg(AVI_PACKET_CMD_ALARM, msgBody);
        }
        #endregion

        #region 发送报警清除信息到EQ
        /// <summary>
        /// 发送报警清除信息到EQ
        /// </summary>
        /// <param name="alarmCode"></param>
        public void SendClearAlarm(ALARMCLEAR_RPT alarmCode)
        {
            // Sends the one-byte clear record under the alarm-clear command; the receive path uses
            // the same layout when the equipment sends a clear.
            byte[] msgBody = Converter.StructToBytes(alarmCode);
            SysIPCPostAVIMsg(AVI_PACKET_CMD_ALARM_CLEAR, msgBody);
        }
        #endregion

        #region 转盘旋转 需要另外确认是否旋转到位操作
        /// <summary>
        /// 发送转盘旋转到EQ
        /// </summary> 
        public void SendCanTurn2EQ()
        {
            // A null body makes SysIPCPostAVIMsg write a zero length, giving a 9-byte frame of
            // header and ETX only.
            SysIPCPostAVIMsg(EQ_Conn.AVI_PACKET_TURNTABLE_ROTATOR, null);
        }

        #endregion

        #region 发送JND到EQ
        /// <summary>
        /// 发送JND花样数据到EQ
        /// </summary>
        /// <param name="struct_JNCD"></param>
        public void SendCJND2EQ(PACKET_JNCD struct_JNCD)
        {
            // PACKET_JNCD comes from another namespace; its marshaled layout alone defines the
            // body sent under the CJND command.
            byte[] msgBody = Converter.StructToBytes(struct_JNCD);
            SysIPCPostAVIMsg(AVI_PACKET_CMD_CJND, msgBody);
        }
        #endregion

        #region 收到EQ发出的消息
        public delegate void eventTrans(object Sender, ushort nBufType, byte[] msgBuf);
        /// <summary>
        /// 收到EQ发出的消息
        /// </summary>
        /// <param name="nBufType"></param>
        /// <param name="buf"></param>
        public override void SysIPCMsgProc(ushort nBufType, byte[] buf)
        {
            // Handles one received frame: buf holds the whole frame with its header, and nBufType
            // holds its command. Each branch parses the body at the 8-byte header offset, raises
            // the matching events and mostly replies with the same command. Any exception, from a
            // short buffer, a failed parse or a subscriber, is logged and swallowed, and the rest
            // of that branch, including its reply, is skipped.
            try
            {
                // Bytes 4-7 of the frame hold the body length written by the sender; the alarm and
                // alarm-clear branches use it to ignore empty bodies.
                int msgBodyLen = BitConverter.ToInt32(buf, AVI_PACKET_DATA_LEN_POS);
                byte[] r = null;
                // The command's two bytes decoded as text, used only in the log line.
                string strType = Encoding.Default.GetString(BitConverter.GetBytes(nBufType));
                // Raised for every frame, heartbeats included, before any parsing, so subscribers
                // see a frame even when a later step throws.
                OnReceiveInfo?.Invoke(this, nBufType, buf);

                // A heartbeat is logged only when the last logged send was not a heartbeat. Trace:
                // the first heartbeat received with preCmd 0 is logged; its reply is also logged
                // and sets preCmd to the heartbeat code; later heartbeats stay silent until some
                // other command is sent.
                if (nBufType != AVI_PACKET_CMD_HEART_BEAT
                    || (nBufType != preCmd && nBufType == AVI_PACKET_CMD_HEART_BEAT))
                {
                    string hexValue = BitConverter.ToString(buf);
                    hexValue = hexValue.Replace('-', ' ');
                    AddMsg(StringClientName[Convert.ToInt32(m_eClientID)] + "接收" + StringServerName[Convert.ToInt32(m_eServerType)] + "  " +
                        strType + " [" + hexValue + " ]", Host.NETWORK);
                }

                // Names the receiving thread once, on its first frame, with the client ID, IP and
                // port, so the debugger shows which connection the thread serves.
                if (Thread.CurrentThread.Name == null)//设定线程名称
                {
                    Thread.CurrentThread.Name = Convert.ToString(m_eClientID) + "号工位通信程序" +
                        " 目标:" + strIP + "端口:" + iPort.ToString();
                }
                switch (nBufType)
                {
                    #region CR
                    case AVI_PACKET_CMD_RECIPE_CHANGE:
                        r = null;
                        // Parses the 41-byte recipe record after the header and stores it in
                        // Recipe_RPT before any subscriber runs.
                        Recipe_RPT = Converter.BytesToStruct<RECIPECHANGE_RPT>(buf, Marshal.SizeOf(typeof(RECIPECHANGE_RPT)), AVI_PACKET_HEADER_LEN);
                        string recipename1 = Encoding.Default.GetString(Recipe_RPT.datVal).TrimEnd('\0');
                        AddMsg(StringClientName[Convert.ToInt32(m_eClientID)] +
                            "接收到" + StringServerName[Convert.ToInt32(m_eServerType)] +
                            " RecipeChanged消息,RecipeName=" + recipename1, Host.NETWORK);

                        // Without a RecipeChangeInfo subscriber, the change is always accepted.
                        bool isChangeAccepted = true;
                        // Reply layout: byte 0 is the result code and bytes 1-20 hold up to 20
                        // bytes of reason text.
                        byte[] ReplyMessage = new byte[21];//Max 20 Char

                        if (RecipeChangeInfo != null)
                        {
                            isChangeAccepted = RecipeChangeInfo(this, nBufType, recipename1);
                            if (!isChangeAccepted)
                            {

                                string Mes = "手动模式运行,禁止切换";
                                // The reason text is copied from index 1 and capped at 20 bytes,
                                // so a longer encoding is cut and byte 0 stays free for the result
                                // code.
                                Array.Copy(Encoding.Default.GetBytes(Mes), 0, ReplyMessage, 1, Math.Min(Encoding.Default.GetByteCount(Mes), ReplyMessage.Length - 1));
                            }
                        }
                        // 0 means accepted and 1 means refused; the 21-byte reply goes back under
                        // the recipe-change command in both cases.
                        ReplyMessage[0] = (byte)(isChangeAccepted ? 0 : 1);
                        SysIPCPostAVIMsg(AVI_PACKET_CMD_RECIPE_CHANGE, ReplyMessage);
                        break;
                    #endregion
                    #region LA
                    case AVI_PACKET_CMD_CELL_LOADING:
                        //工作站收到消息 开始测量--IPC侧都要进行评价要求
                        CellLoad_RPT = Converter.BytesToStruct<CELLLOADING_RPT>(buf, Marshal.SizeOf(typeof(CELLLOADING_RPT)), AVI_PACKET_HEADER_LEN);

                        string strCellLoadInfo =
                                                       "Echo ProdID=" + Encoding.Default.GetString(CellLoad_RPT.prodID).TrimEnd('\0')
                                                       + " RecipeID=" + Encoding.Default.GetString(CellLoad_RPT.recipeID).TrimEnd('\0')
                                                       + "  StageIDA=" + Encoding.Default.GetString(CellLoad_RPT.workStageIDA).TrimEnd('\0')
                                                       + "  StageIDB=" + Encoding.Default.GetString(CellLoad_RPT.workStageIDB).TrimEnd('\0')
                                                       + "  cellIDA=" + Encoding.Default.GetString(CellLoad_RPT.cellIDA).TrimEnd('\0')
                                                       + "  cellIDB=" + Encoding.Default.GetString(CellLoad_RPT.cellIDB).TrimEnd('\0')
                                                       + "  InspModeA=" + Convert.ToString(CellLoad_RPT.inspModA).TrimEnd('\0')
                                                       + "  InspModeB=" + Convert.ToString(CellLoad_RPT.inspModB).TrimEnd('\0');
                        AddMsg(StringClientName[Convert.ToInt32(m_eClientID)] +
                            "  Recive Cellloading Info,RecipeName=" + strCellLoadInfo, Host.NETWORK);

                        // Subscribers run synchronously in this order: text info, object,
                        // EventStartMeasure, then OnCELLLoadChange, whose return value becomes the
                        // reply body. A slow subscriber therefore delays the acknowledgement.
                        CELLLoadChangeInfo?.Invoke(this, nBufType, strCellLoadInfo);
                        OnReceiveObject?.Invoke(this, nBufType, CellLoad_RPT);

                        EventStartMeasure?.Invoke(this, CellLoad_RPT);

                        r = OnCELLLoadChange?.Invoke(this, nBufType, buf);

                        // When no subscriber supplies a body, a zeroed buffer the size of
                        // CELLLOADINGACK_RPT (22 bytes) is sent, which reads as response code 0
                        // with empty text.
                        if (r == null) r = new byte[Marshal.SizeOf(typeof(CELLLOADINGACK_RPT))];
                        SysIPCPostAVIMsg(AVI_PACKET_CMD_CELL_LOADING, r);
                        break;
                    #endregion

                    #region LA retry

                    // Same parsing, logging and reply as the normal cell-loading branch, except
                    // that subscribers get EventStartRetryMeasure instead of EventStartMeasure.
                    case AVI_PACKET_CMD_CELL_LOADING_RETRY:
                        //工作站收到消息 开始测量--当前侧都要进行评价要求
                        CellLoad_RPT = Converter.BytesToStruct<CELLLOADING_RPT>(buf, Marshal.SizeOf(typeof(CELLLOADING_RPT)), AVI_PACKET_HEADER_LEN);
                        // The retry wrapper is built with its own empty report, which the parsed
                        // one then replaces.
                        CELLLOADING_RPT_RETRY cellLoadRetry = new CELLLOADING_RPT_RETRY(1);
                        cellLoadRetry.cellLoad_rpt = CellLoad_RPT;
                        string strCellLoadInfo2 =
                                                       "重新压接 Echo ProdID=" + Encoding.Default.GetString(CellLoad_RPT.prodID).TrimEnd('\0')
                                                       + " RecipeID=" + Encoding.Default.GetString(CellLoad_RPT.recipeID).TrimEnd('\0')
                                                       + "  StageIDA=" + Encoding.Default.GetString(CellLoad_RPT.workStageIDA).TrimEnd('\0')
                                                       + "  StageIDB=" + Encoding.Default.GetString(CellLoad_RPT.workStageIDB).TrimEnd('\0')
                                                       + "  cellIDA=" + Encoding.Default.GetString(CellLoad_RPT.cellIDA).TrimEnd('\0')
                                                       + "  cellIDB=" + Encoding.Default.GetString(CellLoad_RPT.cellIDB).TrimEnd('\0')
                                                       + "  InspModeA=" + Convert.ToString(CellLoad_RPT.inspModA).TrimEnd('\0')
                                                       + "  InspModeB=" + Convert.ToString(CellLoad_RPT.inspModB).TrimEnd('\0');
                        AddMsg(StringClientName[Convert.ToInt32(m_eClientID)] +
                            " workstation Recive Cellloading Info,RecipeName=" + strCellLoadInfo2, Host.NETWORK);

                        CELLLoadChangeInfo?.Invoke(this, nBufType, strCellLoadInfo2);
                        OnReceiveObject?.Invoke(this, nBufType, CellLoad_RPT);

                        EventStartRetryMeasure?.Invoke(this, cellLoadRetry);

                        r = OnCELLLoadChange?.Invoke(this, nBufType, buf);//查询nextCell是否正常
                        if (r == null) r = new byte[Marshal.SizeOf(typeof(CELLLOADINGACK_RPT))];
                        // The acknowledgement for a retry goes out under the normal cell-loading
                        // command, not the retry command.
                        SysIPCPostAVIMsg(EQ_Conn.AVI_PACKET_CMD_CELL_LOADING, r);
                        break;
                    #endregion

                    #region HR
                    case AVI_PACKET_CMD_HEART_BEAT:
                        // Inside this branch nBufType is always the heartbeat, so the test reduces
                        // to whether the last logged send was something other than a heartbeat.
                        if (nBufType != AVI_PACKET_CMD_HEART_BEAT
                            || (nBufType != preCmd && nBufType == AVI_PACKET_CMD_HEART_BEAT))
                        {

                            AddMsg(StringClientName[Convert.ToInt32(m_eClientID)] +
                                " workstation Recive HeartBeat Info"
                                , Host.NETWORK);
                        }
                        // Every heartbeat is answered with an empty heartbeat frame, whether or
                        // not it was logged.
                        SysIPCPostAVIMsg(EQ_Conn.AVI_PACKET_CMD_HEART_BEAT, null);
                        break;
                    #endregion

                    #region CA
                    // Inspection results are only sent from this side, through Insp_Result;
                    // received ones are dropped without a reply.
                    case AVI_PACKET_CMD_INSP_RESULT:
                        //工作站不接收CA都由设备侧管理
                        break;
                    #endregion

                    #region AL
                    case AVI_PACKET_CMD_ALARM:
                        // An empty alarm body is dropped without parsing and without an
                        // acknowledgement.
                        if (msgBodyLen == 0)
                        {
                            break;
                        }
                        Alarm_RPT = Converter.BytesToStruct<ALARM_RPT>(buf, Marshal.SizeOf(typeof(ALARM_RPT)), AVI_PACKET_HEADER_LEN);
                        // A code already present keeps its first report; a repeated alarm is only
                        // logged, reported and acknowledged.
                        if (!Alarm_RPTs.ContainsKey(Alarm_RPT.AlarmCode))
                        {
                            Alarm_RPTs.Add(Alarm_RPT.AlarmCode, Alarm_RPT);
                        }
                        string str1 = "code " + Convert.ToString(Alarm_RPT.AlarmCode) + "   ";
                        // The 100-byte text is decoded without trimming, so the zero padding stays
                        // in the logged and reported string.
                        str1 += Encoding.Default.GetString(Alarm_RPT.alarmVal);
                        AddMsg(StringClientName[Convert.ToInt32(m_eClientID)] +
                            " workstation Recive Alarm  Info " + str1, Host.NETWORK);
                        CELLLoadChangeInfo?.Invoke(this, nBufType, str1);

                        // The acknowledgement has an empty body under the alarm command.
                        SysIPCPostAVIMsg(AVI_PACKET_CMD_ALARM, null);
                        break;
                    #endregion
                    #region AR
                    case AVI_PACKET_CMD_ALARM_CLEAR:
                        if (msgBodyLen == 0)
                        {
                            break;
                        }
                        ALARMCLEAR_RPT Alarmclear_RPT = Converter.BytesToStruct<ALARMCLEAR_RPT>(buf, Marshal.SizeOf(typeof(ALARMCLEAR_RPT)), AVI_PACKET_HEADER_LEN);
                        // Clearing a code that is not stored does nothing here; the clear is still
                        // passed on and answered.
                        if (Alarm_RPTs.ContainsKey(Alarmclear_RPT.AlarmCode))
                        {
                            Alarm_RPTs.Remove(Alarmclear_RPT.AlarmCode);
                        }

                        // The reply body comes from OnAlarmClearChange; with no subscriber or a
                        // null return, an empty-body frame is sent.
                        r = OnAlarmClearChange?.Invoke(this, nBufType, buf);

                        SysIPCPostAVIMsg(EQ_Conn.AVI_PACKET_CMD_ALARM_CLEAR, r);

                        string str2 = "   " + Alarmclear_RPT.AlarmCode.ToString();
                        CELLLoadChangeInfo?.Invoke(this, nBufType, str2);
                        AddMsg(StringClientName[Convert.ToInt32(m_eClientID)] +
                            " workstation Recive Alarm  Clear " + str2, Host.NETWORK);
                        break;
                    #endregion
                    #region TR

                    case AVI_PACKET_TURNTABLE_ROTATOR:
                        //不旋转的工作站不用理会该消息 即非2工位不用理会该消息
                        break;

                    #endregion
                    #region LOT end

                    case AVI_PACKET_LOT_END:
                        byte boxEndBit = buf[AVI_PACKET_HEADER_LEN];
                        // Lot-end frames also reach OnAlarmClearChange, so its handlers must check
                        // nBufType to tell a lot end from an alarm clear. The return value is
                        // ignored here, and an empty acknowledgement follows.
                        OnAlarmClearChange?.Invoke(this, nBufType, buf);
                        SysIPCPostAVIMsg(EQ_Conn.AVI_PACKET_LOT_END, null);
                        break;

                    #endregion
                    #region ER 
                    case AVI_PACKET_CMD_CELL_GRADE_REQ:
                        //工作站不接收ER都由设备侧管理
                        break;
                    #endregion
                    #region RA 
                    case AVI_PACKET_CMD_INSP_2HOST_RESULT:
                        //工作站不接收RA都由设备侧管理
                        break;
                    #endregion
                    #region CM
                    case AVI_PACKET_COMM_MSG_EVENT:
                        //工作站固定不接收AVI_PACKET_COMM_MSG_EVENT 
                        break;
                    #endregion
                    #region DA
                    case AVI_PACKET_CMD_DA:
                        // Angle feedback is a 5-byte record: a 4-byte position and a 1-byte angle.
                        InstAngleOK_RPT AngleRpt = Converter.BytesToStruct<InstAngleOK_RPT>
                          (buf, Marshal.SizeOf(typeof(InstAngleOK_RPT)), AVI_PACKET_HEADER_LEN);
                        OnInstAngelOK?.Invoke(this, nBufType, buf);//角度到位
                        // Stores the angle and releases any thread waiting in GetCurrentAngelOK. A
                        // position other than 1 or 2 throws here, so such a frame gets no
                        // acknowledgement.
                        SetCurrentAngelOK(AngleRpt);
                        // The acknowledgement body echoes the 4-byte position.
                        byte[] InstId = BitConverter.GetBytes(AngleRpt.Pos);
                        string str3 = AngleRpt.Pos.ToString() + "收到角度到位" + AngleRpt.Angel.ToString();
                        CELLLoadChangeInfo?.Invoke(this, nBufType, str3);
                        AddMsg(StringClientName[Convert.ToInt32(m_eClientID)] +
                           " workstation Recive 色度分析仪到位信息 " + str3, Host.NETWORK);
                        SysIPCPostAVIMsg(EQ_Conn.AVI_PACKET_CMD_DA, InstId);
                        break;
                    #endregion
                    #region CA
                    case AVI_PACKET_CMD_CA:
                        //工作站不接收CA都由设备侧管理
                        break;
                    #endregion
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors go both to the debug output and to the connection's error log, and
                // nothing is rethrown to the caller.
                System.Diagnostics.Debug.WriteLine(ex.Message + "\n" + ex.StackTrace, 0);
                AddMsg(StringClientName[Convert.ToInt32(m_eClientID)] + ex.Message + "\n" + ex.StackTrace, Host.ERROR);
            }
        }
        #endregion

        /// <summary>
        /// CELLLOADING_RPT 转 CellLoadRPT 类,工作站需要用到
        /// </summary>
        /// <param name="structRpt"></param>
        /// <returns></returns>
        public static CellLoadRPT structCellLoadRPT2CellLoadRPT(CELLLOADING_RPT structRpt)
        {
            // Unpacks both stations: index 0 from the A fields and index 1 from the B fields. Text
            // is decoded with Encoding.Default and zeros are trimmed from both ends, so a field
            // that holds only zeros becomes an empty string.
            CellLoadRPT result = new CellLoadRPT();
            result.result[0].strcellID = Encoding.Default.GetString(structRpt.cellIDA).Trim('\0');
            result.result[1].strcellID = Encoding.Default.GetString(structRpt.cellIDB).Trim('\0');
            result.result[0].inspMOD = structRpt.inspModA;
            result.result[1].inspMOD = structRpt.inspModB;
            result.result[0].strWorkStageID = Encoding.Default.GetString(structRpt.workStageIDA).Trim('\0');
            result.result[1].strWorkStageID = Encoding.Default.GetString(structRpt.workStageIDB).Trim('\0');
            result.strProductID = Encoding.Default.GetString(structRpt.prodID).Trim('\0');
            result.strRecipeID = Encoding.Default.GetString(structRpt.recipeID).Trim('\0');

            return result;

        }

        /// <summary>
        /// EQResult 类 转 INSPECTRESULT_IPC2EQ_RPT,工作站需要用到
        /// </summary>
        /// <param name="classRpt"></param>
        /// <returns></returns>
        public static INSPECTRESULT_IPC2EQ_RPT ClassHostRPT2EQRPT(EQ_Conn.EQResult classRpt)
        {
            // Copies each ID's encoded bytes into the fixed arrays, using the string's character
            // count as the copy length. A work-stage ID must therefore fit in 4 and a cell ID in
            // 21, or Array.Copy throws; a null ID throws as well.
            EQ_Conn.INSPECTRESULT_IPC2EQ_RPT HostR = new EQ_Conn.INSPECTRESULT_IPC2EQ_RPT(0);
            HostR.DataOK = classRpt.DataOK;
            Array.Copy(Encoding.Default.GetBytes(classRpt.result[0].workStageID), HostR.workStageIDA, classRpt.result[0].workStageID.Length);
            Array.Copy(Encoding.Default.GetBytes(classRpt.result[0].cellID), HostR.cellIDA, classRpt.result[0].cellID.Length);
            HostR.inspModA = classRpt.result[0].inspMod;
            // The result field holds 3 bytes: at most 2 characters of the result and a trailing zero.
            HostR.resultA = classRpt.result[0].result;
            Array.Copy(Encoding.Default.GetBytes(classRpt.result[1].workStageID), HostR.workStageIDB, classRpt.result[1].workStageID.Length);
            Array.Copy(Encoding.Default.GetBytes(classRpt.result[1].cellID), HostR.cellIDB, classRpt.result[1].cellID.Length);
            HostR.inspModB = classRpt.result[1].inspMod;
            HostR.resultB = classRpt.result[1].result;
            return HostR;
        }
        /// <summary>
        /// CellLoadRPT 转 Hostresult ,EQ侧得到检查结果发送干涉指令
        /// </summary>
        /// <param name="hostResult"></param>
        /// <param name="cellLoadRpt"></param>
        public static void HostResultGetInformationFromCellLoad(ref HostResult hostResult, CellLoadRPT cellLoadRpt)
        {
            // dataOK is set to 0, marking the result as not yet valid. Both stations then take
            // their stage ID, cell ID and inspection mode from the cell-loading data.
            hostResult.dataOK = 0x00;
            // The loop bound comes from hostResult, whose array is created with two entries,
            // matching the two entries created in cellLoadRpt.result.
            for (int i = 0; i < hostResult.result.Count(); i++)
            {
                hostResult.result[i].m_StrStageID = cellLoadRpt.result[i].strWorkStageID;
                hostResult.result[i].m_StrCellID = cellLoadRpt.result[i].strcellID;
                hostResult.result[i].m_iInspectMode = cellLoadRpt.result[i].inspMOD;
                hostResult.result[i].m_defCodeNum = 0;
                // The result and defect codes are cleared so the slot waits for a new inspection outcome.
                hostResult.result[i].m_StrInspectResult = string.Empty;
                hostResult.result[i].ListmDefCode.Clear();
            }
        }
        /// <summary>
        /// CellLoadRPT 转 EQResult,EQ侧得到检查结果发送干涉指令
        /// </summary>
        /// <param name="EQResult"></param>
        /// <param name="cellLoadRpt"></param>
        public static void EQResultGetInformationFromCellLoad(ref EQResult EQResult, CellLoadRPT cellLoadRpt)
        {
            // Same mapping as HostResultGetInformationFromCellLoad, for the simpler EQResult:
            // DataOK is cleared, each station takes its stage ID, cell ID and mode, and its result
            // string is emptied until an inspection sets it.
            EQResult.DataOK = 0x00;
            for (int i = 0; i < EQResult.result.Count(); i++)
            {
                EQResult.result[i].workStageID = cellLoadRpt.result[i].strWorkStageID;
                EQResult.result[i].cellID = cellLoadRpt.result[i].strcellID;
                EQResult.result[i].inspMod = cellLoadRpt.result[i].inspMOD;
                EQResult.result[i].result = string.Empty;
            }
        }

        //测试用
        long postJsonMsg(byte[] jsonBody)
        {
            return 0;
        }

        #region SysIPCPostAVIMsg 访问函数
        /// <summary>
        /// 发送总消息
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="msgBody"></param>
        /// <returns></returns>
        public bool SysIPCPostAVIMsg(ushort msgType, byte[] msgBody)
        {
            // Builds the frame: STX, command low byte, command high byte, client ID, then a 4-byte
            // body length from BitConverter in machine byte order, the body, and ETX. Example: a
            // 5-byte body gives 4 + 4 + 5 + 1 = 14 bytes with length 5; a null or empty body gives
            // 9 bytes with length 0.
            int offset = 0;
            byte[] head = new byte[4];
            head[offset++] = AVI_PACKET_STX;
            head[offset++] = (byte)(msgType & 0xFF);
            head[offset++] = (byte)((msgType & 0xFF00) >> 8);
            // The client ID is cast to a single byte, since the header has one byte for it.
            head[offset++] = (byte)(m_eClientID);
            IEnumerable<byte> sendBytes = null;
            if (msgBody != null && msgBody.Count() > 0)
            {
                // The length field is the body array's element count, so it equals the number of
                // body bytes that follow.
                sendBytes = head.Concat(BitConverter.GetBytes(msgBody.Count()));
                sendBytes = sendBytes.Concat(msgBody);
            }
            else
            {
                byte[] body = new byte[4];
                sendBytes = head.Concat(body);
            }
            byte[] end = new byte[] { AVI_PACKET_ETX };
            sendBytes = sendBytes.Concat(end);

            byte[] sendBytesArray = sendBytes.ToArray();//把发送的数据打包

            string strtype = Encoding.Default.GetString(BitConverter.GetBytes(msgType));
            // Same heartbeat rule as on receive; this is the only place preCmd changes, and it
            // changes only when a send is logged.
            if (msgType != AVI_PACKET_CMD_HEART_BEAT
                || (msgType != preCmd && msgType == AVI_PACKET_CMD_HEART_BEAT))
            {
                string hexValue = BitConverter.ToString(sendBytesArray);
                hexValue = hexValue.Replace('-', ' ');
                preCmd = msgType;

                AddMsg(StringClientName[Convert.ToInt32(m_eClientID)] +
                " Send    " + strtype + " [" + hexValue + "]" //编成16进制
                , Host.NETWORK);
            }

            // The whole frame is sent in one call; a false result is logged as an error and also
            // returned to the caller.
            bool rc = Send(sendBytesArray, sendBytes.Count());//最终发送信息的地方

            if (!rc)
            {
                AddMsg("Send  " + strtype + " Fail", Host.ERROR);
            }

            return rc;
        }
        public void SysIPCPostAVIMsgM(ushort msgType, ref byte msgBody, byte targetSvrID)
        {

        }
        public bool SysIPCGetRecipeInfo(IntPtr p, string pszLogFile, string pszEDAFile)
        {
            return true;
        }
        public bool SysIPCGetCellInfo(IntPtr pInfo_Out)
        {
            return true;
        }
        public bool SysIPCGetAlarmInfo(IntPtr pInfo_Out)
        {
            return true;
        }
        public bool SysIPCGetAlarmClearInfo(IntPtr pInfo_Out)
        {
            return true;
        }

        #endregion
        #region Json State
        #region Json ack
        /// <summary>
        /// Shared by all instances and incremented by each constructor; it is never decreased, so
        /// indexes are not reused.
        /// </summary>
        public static int cnt = 0;

        #endregion
        #endregion

        #region Json data
        #region Json D
        /// <summary>
        /// Marshals to 5 bytes, a 4-byte position then a 1-byte angle, matching the body that
        /// SendFlexInstAngel2EQ builds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InstAngleOK_RPT
        {
            public int Pos;
            public byte Angel;
        }
        #endregion
        #endregion

        /// <summary>
        /// Result holder with the same two-station layout as EQResult, plus defect codes and an end
        /// time; HostResultGetInformationFromCellLoad resets it for a newly loaded pair.
        /// </summary>
        public class HostResult
        {
            public byte dataOK = 0;
            public HostResultOne[] result = new HostResultOne[2] { new HostResultOne(), new HostResultOne() };
            public class HostResultOne
            {
                public string m_StrStageID = string.Empty;
                public string m_StrCellID = string.Empty;
                public byte m_iInspectMode = 0; //Skip/Disable/Normal
                public string m_StrInspectResult = string.Empty;
                public int m_defCodeNum = 0;
                /// <summary>
                /// The end time starts at DateTime.MinValue, 0 ticks.
                /// </summary>
                public DateTime dtEnd = new DateTime(0);
                public List<string> ListmDefCode = new List<string>();
            }
        }

        #region 外检
        //只声明了事件及为委托，但并没有1个委托变量，所以外界不能调用此方法 因此延伸出订阅要求
        //需要调用者进行订阅:GuiResult += gui_result_info;
        public event eventCommObject OnReceiveObject;//委托的方法与委托的具体执行内容不同
        /// <summary>
        /// Raised with the raw frame at the top of SysIPCMsgProc for every received command.
        /// </summary>
        public event eventTrans OnReceiveInfo;
        #endregion

        #region  上下料转盘指定角度控制 
        /// <summary>
        /// 上下料转动下的反馈消息 Event多线程反馈通讯
        /// </summary>
        ManualResetEvent[] RcvAngelEvents = { new ManualResetEvent(false), new ManualResetEvent(false) };
        /// <summary>
        /// 上下料转动的反馈角度 0：工位1 1：工位2
        /// </summary>
        private InstAngleOK_RPT[] InstAngleOK_RPT_Array = new InstAngleOK_RPT[2];
        /// <summary>
        /// 发送色分仪旋转角度
        /// </summary>
        /// <param name="Angel"></param>
        /// <param name="Pos"></param>
        public bool SendFlexInstAngel2EQ(byte Angel, int Pos)
        {
            // The body is 5 bytes, the position from BitConverter followed by the angle, the same
            // layout as InstAngleOK_RPT.
            List<byte> Angelmessage = new List<byte>();
            Angelmessage.AddRange(BitConverter.GetBytes(Pos));
            Angelmessage.Add(Angel);
            // For position 1 or 2, the stored angle and the event are cleared before the request
            // goes out, so a later wait sees only feedback that answers this request. Other
            // positions are sent without clearing anything.
            if (Pos <= 2 && Pos > 0)
            {
                int i = Pos - 1;
                InstAngleOK_RPT_Array[i].Angel = 0;//reset
                RcvAngelEvents[i].Reset();
            }
            // The request goes under AVI_PACKET_CMD_CA; the answer comes back as an
            // AVI_PACKET_CMD_DA frame handled in SysIPCMsgProc.
            return SysIPCPostAVIMsg(EQ_Conn.AVI_PACKET_CMD_CA, Angelmessage.ToArray());
        }

        /// <summary>
        /// 发送色分仪旋转角度并等待反馈
        /// </summary>
        /// <param name="Angel"></param>
        /// <param name="InstId"></param>
        public bool SendFlexInstAngel2EQ_WaitAck(byte Angel, string InstId)
        {
            // Sends an angle request and blocks until feedback arrives or 15 seconds pass. Returns
            // false on timeout or when the reported angle differs from the one requested, and
            // throws when the send fails.
            bool IsAngelOKr = true;
            int Angelr = 0;
            // The position is the last character of InstId, so an ID ending in '2' selects
            // position 2. A last character that is not a digit makes Convert.ToInt32 throw
            // FormatException; a digit other than 1 or 2 makes GetCurrentAngelOK throw after the
            // request was already sent.
            int Pos = Convert.ToInt32(InstId.Substring(InstId.Length - 1, 1));//HW有下划线 角度发送不要下划线
            if (!SendFlexInstAngel2EQ(Angel, Pos))
            {
                throw new Exception(string.Format("发送 {0} 色分仪旋转{1}度失败!!!EQ没有联机?", Pos, Angel));
            }
            if (!GetCurrentAngelOK(ref Angelr, Pos)) { IsAngelOKr = false; }
            // The requested byte angle is compared with the int read back, so the zero left by the
            // reset also counts as a mismatch unless 0 was requested.
            if (Angelr != Angel) { IsAngelOKr = false; }
            return IsAngelOKr;
        }
        /// <summary>
        /// Maps position 1 to slot 0 and position 2 to slot 1, throws for anything else, then waits
        /// on that slot's event.
        /// </summary>
        public bool GetCurrentAngelOK(ref int Angel, int Pos)
        {
            int i = 0;
            switch (Pos)
            {
                case 1: { i = 0; } break;
                case 2: { i = 1; } break;
                default: throw new Exception(string.Format("Pos {0} 不符合要求!", Pos));
            }

            // The event was reset before the request went out, so feedback that arrives before this
            // call starts is counted too.
            // Waits at most 15000 ms. On timeout Angel is left unchanged and false is returned.
            bool rt = RcvAngelEvents[i].WaitOne(15000);
            if (rt)
            {
                // Reset after a successful wait, because a ManualResetEvent stays signaled;
                // without it the next wait would return at once with the old angle.
                RcvAngelEvents[i].Reset();
                Angel = InstAngleOK_RPT_Array[i].Angel;
                AddMsg(Pos.ToString() + "收到到位信息,角度为" + Angel.ToString(), Host.NETWORK);
            }
            else AddMsg(Pos.ToString() + "没有收到到位信息 ", Host.NETWORK);
            return rt;
        }

        /// <summary>
        /// Called from the receive path with parsed feedback; it uses the same position-to-slot
        /// mapping and throws for positions other than 1 or 2.
        /// </summary>
        public void SetCurrentAngelOK(InstAngleOK_RPT rpt)
        {
            int i = 0;
            switch (rpt.Pos)
            {
                case 1: { i = 0; } break;
                case 2: { i = 1; } break;
                default: throw new Exception(string.Format("Pos {0} 不符合要求!", rpt.Pos));
            }
            // The angle is stored before Set, so a thread released by the event reads the new
            // value.
            InstAngleOK_RPT_Array[i].Angel = rpt.Angel;
            InstAngleOK_RPT_Array[i].Pos = rpt.Pos;
            RcvAngelEvents[i].Set();
        }
        #endregion
    }
    #endregion
}
