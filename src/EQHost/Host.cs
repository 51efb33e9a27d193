/*
 * Keeps a TCP client connection to an EQ or Host server, splits the incoming byte stream into
 * framed messages and logs connection changes and outgoing traffic. The constructor wires the
 * socket events through SysIPCInit. SysIPCConnect starts a connection, and SysIPCDisconnect stops
 * it. ProcessReceive joins partial receives in surplusBuffer, cuts out each complete frame and
 * hands it to the virtual SysIPCMsgProc. ProcessClose and a failed SysIPCConnect both start a
 * one-shot 5-second timer, and that timer calls SysIPCConnect again, so retries repeat until
 * ProcessConnect stops it.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using HPSocketCS;

namespace EQHost
{
    public class Host: TcpClient
    {
        /// <summary>
        /// Message levels passed to AddMsg and then to OnAddMsgEvent listeners; ERROR is 0, WARNING
        /// 1, TRACE 2 and NETWORK 4.
        /// </summary>
        public const int TRACE = 2;   // log Fun
        public const int ERROR = 0;   // 发生错误
        public const int WARNING = 1; // 发出警告
        public const int NETWORK = 4;

        /// <summary>
        /// Every frame is this 8-byte header, then a body whose length is the Int32 at header
        /// offset 4, then one trailing byte.
        /// </summary>
        public const int HeadSize = 8;   //消息体头大小
        public string strIP { get; set; }            //服务器IP
        public ushort iPort { get; set; }         //服务器端口
        /// <summary>
        /// Upper bound on ReconnectCnt checked before each timed reconnect attempt.
        /// </summary>
        private readonly uint MaxReConnectCnt = uint.MaxValue;
        /// <summary>
        /// Indexed by the numeric value of eClientID, so the nine names must stay in the same order
        /// as the nine enum members; StringServerName pairs the same way with eServerType.
        /// </summary>
        protected string[] StringClientName = new string[] { "EQ", "压接工位", "Gamma工位", "AOI工位", "Mura工位", "TP工位", "人员检工位",
            "外观检工位","HOST" };
        protected string[] StringServerName = new string[] { "EQ", "Host" };

        public enum eClientID
        {
            eClient_EQ = 0,
            eClient_Align = 1,
            eClient_Gamma = 2,
            eClient_AOI = 3,
            eClient_Mura = 4,
            eClient_TP = 5,
            eClient_Manual = 6,
            eClient_Surface = 7,
            eClient_Host = 8,
        }
        /// <summary>
        /// Picks the client name used in log text; it does not change the protocol.
        /// </summary>
        public eClientID m_eClientID = eClientID.eClient_Gamma;

        public enum eServerType
        {
            eEQ = 0,
            eHost = 1,
        }
        public eServerType m_eServerType = eServerType.eEQ;


        /// <summary>
        /// When true, a close or a failed connect starts the reconnect timer; SysIPCInit and
        /// SysIPCConnect set it, SysIPCDisconnect clears it.
        /// </summary>
        public bool bAutoConnect = false;
        //重连定时器
        private System.Timers.Timer TimerAutoReconnect = new System.Timers.Timer();
        private int ReconnectCnt = 0;
        // 软件状态
        AppState appState = AppState.Stoped;



        //半包粘包问题
        public byte[] surplusBuffer = null;

        /// <summary>
        /// AutoReset is false, so each timer start gives exactly one attempt 5000 ms later; the
        /// next attempt comes only if that attempt fails and re-enables the timer.
        /// </summary>
        public Host()
        {
            TimerAutoReconnect.Interval = 5000;
            TimerAutoReconnect.Enabled = false;
            TimerAutoReconnect.AutoReset = false;
            TimerAutoReconnect.Elapsed += new System.Timers.ElapsedEventHandler(Timers_Timer_Elapsed);
            SysIPCInit();

        }
        //自动连接定时器
        private void Timers_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // SysIPCConnect is called only while auto-connect is on and the count is under the
            // limit; a failed attempt re-enables the timer itself.
            if (bAutoConnect && (ReconnectCnt < MaxReConnectCnt) && SysIPCConnect())
            {
            }
            // Counted on every tick, success or not; ProcessConnect resets it to 0.
            ReconnectCnt++;
        }


        public delegate void ShowMsg(string msg, int msgLevel = WARNING);
        public event ShowMsg OnAddMsgEvent;

        //判断是否连接
        public bool bConnected
        {
            get { return (appState == AppState.Started); }
        }

        /// <summary>
        /// Keeps appState and bConnect in step, then tells OnEventStageChange listeners the new
        /// state.
        /// </summary>
        public void SetAppState(AppState state)
        {
            appState = state;
            bConnect = (appState == AppState.Started);
            StateEventArgs e = new StateEventArgs(appState);
            OnEventStageChange?.Invoke(this, e);
        }

        #region 连接状态改变事件
        public delegate void OnEvent<TEventArg>(object sender, TEventArg e);

        public event OnEvent<EventArgs> OnEventMsg;

        public event OnEvent<StateEventArgs> OnEventStageChange;

        public class StateEventArgs : EventArgs
        {
            public AppState connectState = AppState.Stoped;
            public StateEventArgs(AppState stage)
            {
                connectState = stage;
            }
        }
        #endregion 连接状态改变事件

        /// <summary>
        /// Writes to the debug output as well as raising OnAddMsgEvent, so messages are seen even
        /// with no listener.
        /// </summary>
        public void AddMsg(string msg, int MsgLevel = TRACE)
        {
            System.Diagnostics.Debug.WriteLine(msg);
            OnAddMsgEvent?.Invoke(msg, MsgLevel);
        }
        public bool bConnect { get; private set; }

        /// <summary>
        /// Drops any half-received frame so bytes from the old connection cannot join data from the
        /// next one.
        /// </summary>
        private HandleResult ProcessClose(TcpClient sender, SocketOperation enOperation, int errorCode)
        {
            surplusBuffer = null;
            SetAppState(AppState.Stoped);
            if (bAutoConnect)
            {
                TimerAutoReconnect.Enabled = true;
                // The disconnect is logged only when ReconnectCnt is 0, so later failed retries do
                // not log it again.
                if (ReconnectCnt == 0)
                {
                    this.AddMsg(string.Format("{0} 客户端断开,服务端:{1},故障代码{2} ", StringClientName[Convert.ToInt32(m_eClientID)], StringServerName[Convert.ToInt32(m_eServerType)], errorCode), Host.ERROR);
                    this.AddMsg(string.Format("{0} 客户端发起重连:{1}", StringClientName[Convert.ToInt32(m_eClientID)], StringServerName[Convert.ToInt32(m_eServerType)]), Host.NETWORK);
                } 
            }
            return HandleResult.Ok;
        }
        /// <summary>
        /// Resets the retry count and stops the timer, so a later close starts fresh retries with
        /// logging.
        /// </summary>
        private HandleResult ProcessConnect(TcpClient sender)
        {
            ReconnectCnt = 0;
            TimerAutoReconnect.Enabled = false;
            SetAppState(AppState.Started);
            this.AddMsg(string.Format("{0}客户端连接{1}服务端", StringClientName[Convert.ToInt32(m_eClientID)], StringServerName[Convert.ToInt32(m_eServerType)]), Host.TRACE);
            return HandleResult.Ok;
        }
        /// <summary>
        /// Must run once before connecting; the constructor calls it. It turns auto-connect on, so
        /// any later close schedules a reconnect.
        /// </summary>
        public bool SysIPCInit()
        {
            this.OnReceive += new TcpClientEvent.OnReceiveEventHandler(this.ProcessReceive);
            this.OnClose += new TcpClientEvent.OnCloseEventHandler(this.ProcessClose);
            this.OnHandShake += new TcpClientEvent.OnHandShakeEventHandler(Host_OnHandShake);
            this.OnConnect += new TcpClientEvent.OnConnectEventHandler(this.ProcessConnect);
            this.OnSend += new TcpClientEvent.OnSendEventHandler(ProcessOnSend);
            SetAppState(AppState.Stoped);
            bAutoConnect = true;
            this.KeepAliveInterval = 5000;
            this.KeepAliveTime = 10000;
            return true;
        }

        /// <summary>
        /// Logs each sent buffer as hex; bytes 1 and 2 are read as the message type, so every sent
        /// buffer must be at least 3 bytes long.
        /// </summary>
        private HandleResult ProcessOnSend(TcpClient sender, byte[] bytes)
        {
            string strTemp = BitConverter.ToString(bytes);
            byte[] b = { bytes[1], bytes[2] };
            string stype = Encoding.Default.GetString(b);
            strTemp = strTemp.Replace(" ", "-");
            strTemp = m_eServerType.ToString() + "  Send " + stype + " " + strTemp;
            // Frames whose type text is "HB" are not logged.
            if (stype != "HB") AddMsg(strTemp, Host.TRACE);
            return HandleResult.Ok;
        }
        private HandleResult Host_OnHandShake(TcpClient sender)
        {
            return HandleResult.Ok;
        }

        public void SysIPCDisconnect()
        {
            // Auto-connect is cleared before Stop so the close that Stop raises does not schedule
            // a reconnect.
            bAutoConnect = false;
            TimerAutoReconnect.Enabled = false;
            // Stop is called only while connected or while a connect is still in progress.
            if (bConnect || appState == AppState.Starting)
            {
                this.AddMsg(String.Format("{0}客户端断开{1}服务端连接", StringClientName[Convert.ToInt32(m_eClientID)], StringServerName[Convert.ToInt32(m_eServerType)]), Host.TRACE);
                Stop();
            }
        }

        /// <summary>
        /// Receives each complete frame, header and trailing byte included, with the type from
        /// header bytes 1 and 2; the base version does nothing, so a subclass overrides it.
        /// </summary>
        public virtual void SysIPCMsgProc(ushort nBufType, byte[] buf)
        {
        }

        /// <summary>
        /// Example: with a 10-byte body a frame is 8 + 10 + 1 = 19 bytes. A 25-byte receive
        /// dispatches one frame, moves index to 19 and keeps the last 6 bytes, which are fewer than
        /// 8, as surplusBuffer. The next receive is appended to those 6 bytes.
        /// </summary>
        private HandleResult ProcessReceive(TcpClient sender, byte[] bytes)
        {
            if (bytes.Length > 0)
            {
                // New data is appended to bytes left over from the previous receive, so a frame
                // can span several receives.
                if (null == surplusBuffer)
                    surplusBuffer = bytes;
                else surplusBuffer = surplusBuffer.Concat(bytes).ToArray();
                int index = 0, totalLength = surplusBuffer.Length;
                while (index <= totalLength)
                {
                    byte[] pHead;
                    // Fewer than 8 bytes left means the header is incomplete, so they are kept for
                    // the next receive.
                    if ((totalLength - index) < HeadSize)
                    {
                        pHead = new byte[totalLength - index];
                        Buffer.BlockCopy(surplusBuffer, index, pHead, 0, (totalLength - index));
                        surplusBuffer = pHead;
                        totalLength = 0;
                        break;
                    }
                    pHead = new byte[HeadSize];
                    Buffer.BlockCopy(surplusBuffer, index, pHead, 0, HeadSize);
                    int BodySize = BitConverter.ToInt32(pHead, 4);
                    // A negative size, or one so large that header, body and trailing byte would
                    // pass int.MaxValue, clears all buffered data and returns Error.
                    if (BodySize < 0 || BodySize > int.MaxValue - HeadSize - 1)
                    {
                        BodySize = 0;
                        surplusBuffer = null;
                        index = 0;
                        totalLength = 0;
                        return HandleResult.Error;
                    }
                    // Computed as long so index plus frame length cannot overflow; an incomplete
                    // body is kept from the header onward until more bytes arrive.
                    if (((long)index + HeadSize + BodySize + 1) > totalLength)
                    {
                        byte[] buffers = new byte[totalLength - index];
                        Buffer.BlockCopy(surplusBuffer, index, buffers, 0, (totalLength - index));
                        surplusBuffer = buffers;
                        break;
                    }
                    int pBufSize = HeadSize + BodySize + 1;
                    byte[] pBuf = new byte[pBufSize];
                    Array.Copy(surplusBuffer, index, pBuf, 0, pBufSize);
                    // The 16-bit type is little-endian: header byte 1 is the low byte and byte 2
                    // the high byte.
                    ushort bufType = pHead[1];
                    bufType += (ushort)(pHead[2] << 8);
                    SysIPCMsgProc(bufType, pBuf);

                    // Moves index to the start of the next frame in the same buffer.
                    index = index + HeadSize + BodySize + 1;
                    // The buffer is cleared when it held exactly this one frame.
                    if ((HeadSize + BodySize + 1 ) == totalLength)
                    {
                        surplusBuffer = null;
                        totalLength = 0;
                    }
                }
            }
            return HandleResult.Ok;
        }
        public void SysIPCUnInit()
        {

            //连接或自动重连状态下关闭服务前.先断开连接
            if (bConnect || bAutoConnect)
                SysIPCDisconnect();
            // Short pause after disconnecting, before the handlers are removed.
            System.Threading.Thread.Sleep(20);
            // Removal matches by target and method, so a new delegate for the same method detaches
            // the one added in SysIPCInit.
            this.OnReceive -= new TcpClientEvent.OnReceiveEventHandler(this.ProcessReceive);
            this.OnClose -= new TcpClientEvent.OnCloseEventHandler(this.ProcessClose);
            this.OnConnect -= new TcpClientEvent.OnConnectEventHandler(this.ProcessConnect);
        }

        /// <summary>
        /// Returns true only when Connect accepted the request; the state stays Starting until
        /// ProcessConnect sets Started.
        /// </summary>
        public bool SysIPCConnect()
        {
            bool bStart = false;
            try
            {
                // Brief pause before each attempt, timer-driven ones included.
                System.Threading.Thread.Sleep(50);
                // Any existing connection is stopped first so the client can connect again.
                if (bConnect)
                {
                    Stop();
                }
                SetAppState(AppState.Starting);
                bAutoConnect = true;
                if (this.Connect(strIP, iPort, true))
                {
                    bStart = true;
                }
                else
                {
                    // A refused connect schedules the next timed retry, then the thrown exception
                    // is caught below and logged as ERROR, so callers see only false.
                    TimerAutoReconnect.Enabled = true;
                    SetAppState(AppState.Stoped);
                    throw new Exception(String.Format("{0} workstation  Client Start Error -> {1}({2},dest is {3})", StringClientName[Convert.ToInt32(m_eClientID)], ErrorMessage, ErrorCode, m_eServerType.ToString()));
                }
            }
            catch (Exception ex)
            {
                this.AddMsg(ex.Message, Host.ERROR);
            }

            return bStart;
        }
    }
}
