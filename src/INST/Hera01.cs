/*
 * Talks to a colour analyser over TCP at an IPv4 address on port 10001, sending ASCII commands and
 * parsing a comma-separated reply. InitConnect starts the connect on a new thread; InitSYNCConnect
 * does the work and, like ReadLxy, holds lockObject, so connects and reads take turns on the
 * single TcpClient. ReadLxy starts a reconnect when the link is down and reports failure for that
 * call. Stop turns off automatic reconnection and replaces the client with a fresh one.
 */
using System;
using System.Text;
using System.Threading;
using System.Timers;

using CommonLib.LOG;

namespace PG_SERVER2.INST
{
    public class Hera01 : CAnalyseDevice
    {
       
        #region IP address property
        public string StrIP
        {
            get { return port; }
            // The field initializer has already created tcpclnt when the constructor assigns this.
            // Changing the address closes an open connection; the new address is used by the next
            // connect.
            set
            {
                port = value;
                if (tcpclnt.Connected)
                {
                    tcpclnt.Close();
                }
            }
        }
        #endregion IP address property

        /// <summary>
        /// Check if instrument is connected
        /// </summary>
        public override bool Connected { get { return tcpclnt.Connected; } set {; } }

        private System.Net.Sockets.TcpClient tcpclnt = new System.Net.Sockets.TcpClient();

        /// <summary>
        /// Set after a successful connect and cleared by Stop; the reconnect timer acts only while
        /// it is true.
        /// </summary>
        public bool bAutoConnect = false;

        private System.Timers.Timer TimerAutoReconnect = new System.Timers.Timer();//定义计时器，每5s打开一次色度分析仪通讯，实现断线重连
        public int ReconnectCnt = 0;

        System.IO.Stream stm = null;

        private object lockObject = new Object();

        /// <summary>
        /// 初始化 Hera01色度计
        /// </summary>
        /// <param name="IPAddr">色度计的IP地址</param>
        public Hera01(string IPAddr)
        {
            StrIP = IPAddr;

            TimerAutoReconnect.Interval = 5000;
            TimerAutoReconnect.Enabled = false;
            // With AutoReset off, Elapsed fires once each time the timer is enabled.
            TimerAutoReconnect.AutoReset = false;
            TimerAutoReconnect.Elapsed += new System.Timers.ElapsedEventHandler(Timers_Timer_Elapsed);
        }

        /// <summary>
        /// Tries a reconnect while bAutoConnect is set and fewer than 10 ticks have passed, then
        /// counts the tick. The message uses the count before incrementing, so the first tick logs
        /// nothing and the second logs "reconnect 1", whether or not that reconnect worked.
        /// </summary>
        private void Timers_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (bAutoConnect && ReconnectCnt < 10)
            {
                //每5s  重新连接一次
                InitSYNCConnect();
            }

            if (ReconnectCnt > 0)
            {
                AddMsg(string.Format("{0} workstation > [reconnect {1} Fail!]", StrIP, ReconnectCnt), ERROR);
            }
            ReconnectCnt++;
        }

        /// <summary>
        /// Leaves the address empty and the timer unconfigured.
        /// </summary>
        public Hera01()
        {

        }

        /// <summary>
        /// 建立色度分析仪连接(异步)
        /// </summary>
        /// <returns></returns>
        public override bool InitConnect()
        {
            // Returns true at once whatever the outcome; the result arrives as a state change and
            // messages.
            System.Threading.ThreadStart ts = new ThreadStart(() => InitSYNCConnect());
            System.Threading.Thread td = new Thread(ts);
            td.Start();
            return true;
        }

        /// <summary>
        /// 建立色度分析仪连接(同步)
        /// </summary>
        /// <returns></returns>
        public  bool InitSYNCConnect()
        {
            bool bRslt = false;
            // Connect threads and reads take turns on the one client, so concurrent connects
            // cannot replace it under each other.
            lock (lockObject)
            try
            {
                string strSend = string.Empty;
                // An open connection is kept as it is, without resending the setup commands.
                if (tcpclnt.Connected)
                {
                    strSend = "Hera " + Tag + "色度分析仪端口已经打开,不能重复打开";
                    System.Diagnostics.Debug.WriteLine(strSend);
                    AddMsg(strSend, 2);
                    return true;
                }

                // The previous client is closed and a new one created for every connection attempt,
                // because a closed TcpClient cannot be reused.
                tcpclnt.Close();
                tcpclnt = new System.Net.Sockets.TcpClient();//在此处只进行了一次TcpClient实例化。如果频繁实例化，会在实例化点，引起处理器占用飙高。
                SetAppState(AppState.Starting);
                // Reads on this client block for at most 20000 ms.
                tcpclnt.ReceiveTimeout = 20000;
                // Parse accepts only address text, so a host name throws and ends in the catch
                // with state Stoped and false.
                System.Net.IPAddress ipAddress = System.Net.IPAddress.Parse(StrIP);
                if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    // Connect throws when the device does not answer, so bAutoConnect is set only
                    // once a connection exists.
                    tcpclnt.Connect(StrIP, 10001);
                    bAutoConnect = true;
                    SetAppState(tcpclnt.Connected ? AppState.Started : AppState.Stoped);
                    tcpclnt.ReceiveTimeout = 20000;
                    bRslt = tcpclnt.Connected;
                    strSend = string.Format("Hera " + Tag + "色度分析仪{0} Port 10001正常打开", StrIP);
                    AddMsg(strSend, 2);
                }
                else
                {
                    SetAppState(AppState.Stoped);
                    AddMsg(Tag + "IP地址错误!", ERROR);
                    return false;
                }

                // In these literals the doubled backslash puts a backslash and the letter n into
                // the text, not a line feed.
                WriteCMD( ":sens: aver 1\\n");
                WriteCMD( ":sens:int 16666\\n");
                WriteCMD( ":sens:sbw user1\\n");
                WriteCMD( ":sens:autorange 1\\n");


            }
            catch (Exception er)
            {
                SetAppState(AppState.Stoped);
                AddMsg("Hera " + Tag + "色度分析仪\n" + er.Message + "\n" + er.StackTrace, ERROR);
            }
            return bRslt;
        }

        /// <summary>
        /// 向色度分析仪写入指令
        /// </summary>
        /// <param name="strCMD">指令</param>
        public void WriteCMD(string strCMD)
        {
            // Sends nothing and reports nothing when disconnected. The stream is kept in stm,
            // which ReadLxy also uses.
            if (tcpclnt.Connected)
            {
                stm = tcpclnt.GetStream();//创建NetWorkStream实例
                System.Text.ASCIIEncoding asen = new System.Text.ASCIIEncoding();
                byte[] ba = asen.GetBytes(strCMD);
                stm.Write(ba, 0, ba.Length);//向NetWorkStream中写入内容
            }
        }
        /// <summary>
        /// 读取Hera01的Lxy
        /// </summary>
        /// <param name="Lxy">(亮度，色坐标x，色坐标y)</param>
        public override bool ReadLxy(ref double[] Lxy)
        {
            string strSend = string.Empty;
            try
            {
                // Lxy must be an existing array of at least three elements; a false return from a
                // closed link leaves it zeroed.
                Lxy[0] = Lxy[1] = Lxy[2] = 0;
                lock (lockObject)
                {
                    string strCommand = ":meas:Yxy 0\\n";
                    // A reconnect started from here runs asynchronously once this read has
                    // returned false, so a later call waits for it and finds the connection ready.
                    if (!tcpclnt.Connected) InitConnect();
                    if (tcpclnt.Connected)
                    {
                        stm = tcpclnt.GetStream();
                    }
                    else
                        return false;
                    System.Text.ASCIIEncoding asen = new System.Text.ASCIIEncoding();
                    byte[] ba = asen.GetBytes(strCommand);
                    stm.Write(ba, 0, ba.Length);
                    byte[] bb = new byte[100];
                    // One Read of up to 100 bytes is taken as the whole reply; it waits for data
                    // or throws after the 20000 ms receive timeout.
                    int k = stm.Read(bb, 0, 100);

                    string rLxy = System.Text.Encoding.Default.GetString(bb, 0, k);//使用Default编码，避免中文乱码
                    string[] rLx = rLxy.Split(',');
                    Lxy[0] = Convert.ToDouble(rLx[1]);
                    Lxy[1] = Convert.ToDouble(rLx[2]);
                    Lxy[2] = Convert.ToDouble(rLx[0]);
                    strSend = string.Format("Hera " + Tag + "读取色度坐标 L:{0} Lx:{1} Ly:{2}", Lxy[2], Lxy[0], Lxy[1]);
                    AddMsg(strSend, 2);
                }
                return true;
            }
            catch (Exception er)
            {
                strSend = "Hera " + Tag + "\n" + er.Message + "\n" + er.StackTrace;
                AddMsg(strSend, ERROR);
            }
            return false;
        }

        public override void Stop()
        {
            // Clearing bAutoConnect first keeps the timer from reconnecting after this stop.
            bAutoConnect = false;
            TimerAutoReconnect.Enabled = false;

            if (tcpclnt.Connected)
            {
                tcpclnt.GetStream().Close();
                tcpclnt.Close();
                // A fresh, unconnected client replaces the closed one, so Connected reads false.
                tcpclnt = new System.Net.Sockets.TcpClient();
            }
            // The state is set to Stoped even when nothing was connected.
            SetAppState(AppState.Stoped);
        }

        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Connected) Stop();
                }

                disposedValue = true;
            }
            // Sent on every call, including repeated ones.
            AddMsg("Hera " + Tag + "色度分析仪 Dispose " , 2);
        }

        public override void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }

}
