/*
 * Drives a colour analyser on a serial port at 115200 baud, 8 data bits, no parity and one stop
 * bit. InitConnect opens the port, sends fixed measurement settings, writes the stored spectral
 * mode and reads it back, and stops again if the device reports a different mode. ReadLxy writes a
 * measure command and gets the reply through ReadAll, which waits for the DataReceived signal or
 * for bytes in the port buffer. Modes are sent and read back as the SBW member names.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO.Ports;

using CommonLib.LOG;

namespace PG_SERVER2.INST
{
    public class Hyperion : CAnalyseDevice
    {
        #region enum 定义
        /// <summary>
        /// Names are sent and parsed as text, and their order gives the index for setSBW(int): 0 is
        /// off, 1 factory, 2 user1, so 5 selects user4 and the last valid index is 31.
        /// </summary>
        public enum SBW
        {
            off,
            factory,
            user1,
            user2,
            user3,
            user4,
            user5,
            user6,
            user7,
            user8,
            user9,
            user10,
            user11,
            user12,
            user13,
            user14,
            user15,
            user16,
            user17,
            user18,
            user19,
            user20,
            user21,
            user22,
            user23,
            user24,
            user25,
            user26,
            user27,
            user28,
            user29,
            user30,
        };
        #endregion

        #region Preperity
        private SBW m_sbw = SBW.user1;
        /// <summary>
        /// While connected, reading queries the device and writing sends the mode; the value is
        /// cached in m_sbw either way, and InitConnect resends it.
        /// </summary>
        public SBW sbw
        {
            get
            {
                return Connected ? getSBW() : m_sbw;
            }

            set
            {
                if (Connected) setSBW(value);
                m_sbw = value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Set by the DataReceived handler, reset before each measure command and after each
        /// ReadAll, so a signal counts only for the current reply.
        /// </summary>
        private ManualResetEvent EventReceive = new ManualResetEvent(false);

        public override bool Connected { get; set; } = false;

        private SerialPort serPort = null;

        public Hyperion(int comPort)
        {
            // For example 3 gives "Com3".
            port = "Com" + comPort;

        }
        #endregion

        /// <summary>
        /// 初始化色度仪 SerialPort
        /// </summary>
        /// <returns></returns>
        public override bool InitConnect()
        {
            // A new port object is created on every call.
            serPort = new SerialPort();
            try
            {
                serPort.PortName = port;
                serPort.Parity = Parity.None;
                serPort.StopBits = StopBits.One;
                serPort.Handshake = Handshake.None;
                serPort.BaudRate = 115200;
                serPort.DataBits = 8;
                serPort.ReadTimeout = 2000;
                serPort.Open();
                // Connected comes from IsOpen, and Started is reported before any setting is sent.
                Connected = serPort.IsOpen;
                SetAppState(AppState.Started);

                serPort.Write(":sens:autorange 1 \n");
                // Each setting is followed by a 100 ms pause.
                Thread.Sleep(100);

                serPort.Write(":sens:aver 1 \n");
                Thread.Sleep(100);

                serPort.Write(":sens:int 16666 \n");
                Thread.Sleep(100);
                serPort.Write(":sens:gain 1 \n");
                Thread.Sleep(100);




                // Connected is already true here, so the setter writes the stored mode to the
                // device.
                sbw = m_sbw;

                SBW sbw1 = getSBW();
                serPort.DataReceived += new SerialDataReceivedEventHandler(BigAngle_DataReceived);

                // A mismatch logs a warning and calls Stop, which closes the port and makes this
                // return false.
                if (!sbw1.Equals(m_sbw))
                {
                    LogStorage.Logs.Add(LogLevel.Warning, "Hyperion " + Tag + " " + m_sbw.ToString() + "设置 模式错误!");
                    Stop();
                }
            }
            catch (Exception er)
            {
                // Connected keeps the value set before the exception, so the return still reflects
                // whether the port opened.
                SetAppState(AppState.Error);
                LogStorage.Logs.Add(LogLevel.Error, er.Message + er.StackTrace);
                string strSend = "Hyperion " + Tag + "\n" + er.Message + "\n" + er.StackTrace;
                AddMsg(strSend, ERROR);
            }

            return Connected;
        }

        #region 恒一 tools
        /// <summary>
        /// get SBW 
        /// </summary>
        /// <returns>SBW:off,factory,user1</returns>
        ///  查询 ":sens:sbw?\n", 显示当前工作状态(off,user1,factory...)
        private SBW getSBW()
        {
            string strGetSbw = string.Empty;
            SBW sbw = SBW.factory;
            try
            {
                serPort.Write(":sens:sbw? \n");
                Thread.Sleep(10);
                // ReadLine waits for a line up to the 2000 ms ReadTimeout.
                strGetSbw = serPort.ReadLine();
                Thread.Sleep(10);
                // TryParse is case-sensitive and sets sbw to off when the text does not match, so
                // factory is returned only when the write or read throws.
                Enum.TryParse(strGetSbw, out sbw);
            }
            catch (Exception er)
            {
                LogStorage.Logs.Add(LogLevel.Warning, er.Message + er.StackTrace);
            }

            return sbw;
        }

        /// <summary>
        /// 设置滤镜模式
        /// </summary>
        /// <param name="SBWIndex"></param>
        public override void setSBW(int SBWIndex)
        {
            // The cast has no range check; an index above 31 has no name, so its digits are sent
            // as the mode.
            setSBW((SBW)SBWIndex);
        }

        private void setSBW(SBW value)
        {
            string strSetSbw = value.ToString();

            string strSetPara = string.Format(":sens:sbw {0} \n", value.ToString());
            // Does nothing before the port is open or after Stop.
            if (serPort != null && Connected)
            {
                serPort.Write(strSetPara);
                Thread.Sleep(100);
                string strSend = string.Format("Hyperion " + Tag + "设置SBW模式  {0} ", strSetSbw);
                AddMsg(strSend, 2);
            }
        }

        /// <summary>
        /// 关闭恒一色度仪
        /// </summary>

        public override void Stop()
        {
            if (serPort != null)
            {
                serPort.Close();
                // A new delegate for the same method removes the attached one, because delegates
                // compare by target and method.
                serPort.DataReceived -= new SerialDataReceivedEventHandler(BigAngle_DataReceived);
            }

            // Connected and the state are reset even if no port was opened.
            Connected = false;
            SetAppState(AppState.Stoped);
        }
        #endregion



        /// <summary>
        /// 读色度,返回L(lv),x,y 亮度单位,默认Lv为cd/m^2
        /// </summary>
        /// <param name="Lxy"></param>
        /// <returns></returns>
        public override bool ReadLxy(ref double[] Lxy)
        {
            string strSend = string.Empty;
            bool rslt = false;

            try
            {
                if (Connected)
                {
                    string strCommand = ":meas:yxy\n";
                    EventReceive.Reset();
                    serPort.Write(strCommand);
                    string[] read = ReadAll().Split(',');

                    // More than three fields are required; field 0 is luminance and fields 1 and 2
                    // are x and y. With fewer fields false is returned and Lxy is left as passed,
                    // since this method never zeroes it.
                    if (read.Count() > 3)
                    {
                        Lxy[0] = Convert.ToDouble(read[1]);
                        Lxy[1] = Convert.ToDouble(read[2]);
                        Lxy[2] = Convert.ToDouble(read[0]);
                        rslt = true;
                        strSend = string.Format("Hyperion " + Tag + "读取色度坐标 L:{0} Lx:{1} Ly:{2}", Lxy[2], Lxy[0], Lxy[1]);
                        AddMsg(strSend, 2);
                    }
                }
                else
                {

                }
            }
            catch (Exception er)
            {
                LogStorage.Logs.Add(LogLevel.Error, er.Message + er.StackTrace);
                strSend = "Hyperion " + Tag + "\n" + er.Message + "\n" + er.StackTrace;
                AddMsg(strSend, ERROR);
            }

            return rslt;
        }

        #region 恒一 serPort_DataReceived
        private void BigAngle_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            EventReceive.Set();
        }
        public string ReadAll()
        {
            Byte[] defMessageReceive = new byte[200];
            string message = "";
            int pos = 0;
            int receivedCount = 0;
            bool receiving = true;
            try
            {
                // Mono never raises DataReceived, so the port is polled as well.
                if (SpinWait.SpinUntil(() => EventReceive.WaitOne(0) || serPort.BytesToRead > 0, 5000))
                {
                    while (receiving)
                    {
                        // Reads at most 50 bytes at a time into the 200-byte buffer, appending at
                        // pos; each Read can wait up to the 2000 ms ReadTimeout.
                        receivedCount = serPort.Read(defMessageReceive, pos, Math.Min(50, defMessageReceive.Length - pos));  //在这加了一个参数pos，相当于让数组每次从第 pos位开始向屋里填充值。这样就解决了只能读出最后一个值的问题
                        pos = pos + receivedCount;
                        // Once more than 180 bytes are held, the loop ends before decoding, so
                        // message keeps the text from the previous pass.
                        if (pos > defMessageReceive.Count() - 20)
                            break;

                        // The whole buffer is decoded each pass and its trailing zero bytes
                        // trimmed; the reply counts as complete once the text contains ",0,0".
                        message = System.Text.Encoding.Default.GetString(defMessageReceive);
                        message = message.Trim('\0');
                        if (message.Contains(",0,0"))
                            break;
                    }
                }
                else
                {
                    LogStorage.Logs.Add(LogLevel.Error, "色度分析仪读出超时");
                }
            }
            catch (Exception er)
            {
                // Read timeouts are not logged; the text decoded so far is returned.
                if (!(er is TimeoutException))
                    LogStorage.Logs.Add(LogLevel.Error, Tag + "色度分析仪读出错误:" + er.ToString());
            }
            finally { EventReceive.Reset(); }

            return message;
        }
        #endregion
    }
}
