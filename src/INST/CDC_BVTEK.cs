/*
 * Drives a colour reader through the CDCdriver serial driver on a COM port, connecting only when
 * the driver's status check passes and taking x, y and luminance from it.
 */
using System;

using CommonLib.LOG;

namespace PG_SERVER2.INST
{
    public class CDC_BVTEK: CAnalyseDevice
    {
        /// <summary>
        /// 版本
        /// </summary>
        public string Ver = string.Empty;

        CDCdriver.ColorRead MyCDC = new CDCdriver.ColorRead();

        /// <summary>
        /// 是否已经创建连接
        /// </summary>
        public override bool Connected { get; set; }



        public CDC_BVTEK(int Comport) : base()
        {
            // For example 3 gives "COM3"; InitConnect hands this text to the driver.
            port = "COM" + Comport;
        }


        public override bool ReadLxy(ref double[] Lxy)
        {
            string strSend = string.Empty;
            bool rslt = false;

            try
            {
                if (Connected)
                {
                    // The driver's array replaces the caller's; when not connected, Lxy is
                    // untouched and false is returned.
                    double[] ret = MyCDC.ReadLxy_rgb();
                    rslt = true;
                    Lxy = ret;
                    strSend = string.Format("CDC " + Tag + "读取色度坐标 L:{0} Lx:{1} Ly:{2}", Lxy[2], Lxy[0], Lxy[1]);
                    AddMsg(strSend);
                }
            }
            catch (Exception er)
            {
                LogStorage.Logs.Add(LogLevel.Error, er.Message + er.StackTrace);
                strSend = "CDC " + Tag + "\n" + er.Message + "\n" + er.StackTrace;
                AddMsg(strSend, ERROR);
            }

            return rslt;
        }

        public override bool InitConnect()
        {
            MyCDC.MyPort = port;
            // Connected is whatever the status check reports; on false nothing else runs and the
            // state is not changed.
            Connected = MyCDC.Check_Status();
            if (Connected)
            { 
                // Waits 500 ms between the status check and configuring the device.
                System.Threading.Thread.Sleep(500);
                MyCDC.Init_Config();
                Ver = MyCDC.EquipmentSerial;
                SetAppState(AppState.Started);
            }

            return Connected;
        }

        public override void Stop()
        {
            // Only a connected device is closed, so a second Stop does nothing.
            if (Connected)
            {
                MyCDC.ClosePort();
                Connected = false;
                SetAppState(AppState.Stoped);
            }
        }
    }
}
