/*
 * Drives an Admesy MSE device through the libusbtmc USBTMC library. EnumAdmesyDevices checks for
 * the USB device by vendor and product id, lists USBTMC resource strings, and wraps the first
 * matching one in an MSE. InitConnect opens that resource into DeviceHandle, and ReadLxy sends
 * settings and a measure command, reads X, Y and Z and converts them with Admesy.colour into x, y
 * and Y. AdmesyLibError turns negative library codes into log messages.
 */
using Admesy;
using CommonLib.IO;
using CommonLib.LOG;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PG_SERVER2.INST
{
    public class MSE : CAnalyseDevice
    {
        #region Private member
        /// <summary>
        /// Filled by usbtmc_open and passed by reference to every later library call.
        /// </summary>
        private uint DeviceHandle;
        private bool bConnected = false;
        private string strDeviceID = string.Empty;
        #endregion Private member

        #region Constructor
        /// <summary>
        /// 初始化 MSE class
        /// </summary>
        public MSE()
        {
        }
        public MSE(string strDeviceID)
        {
            this.strDeviceID = strDeviceID;
            DeviceHandle = 255;
        }
        #endregion Constructor

        /// <summary>
        /// 枚举当前连接的Admesy.MSE设备
        /// </summary>
        /// <param name="VendorID"></param>
        /// <param name="ProductID"></param>
        /// <returns>找到的MSE设备</returns>
        public static MSE[] EnumAdmesyDevices(UInt16 VendorID = 9167, UInt16 ProductID = 3745)
        {
            // Returns at most one device: the first listed resource containing "0x23CF", which is
            // the default VendorID 9167 in hex. The filter stays the same whatever VendorID is
            // passed, and every failure is logged and gives an empty array.
            string msg = string.Empty;
            List<MSE> admesy1 = new List<MSE>(4);
            System.Text.StringBuilder output = new StringBuilder(127 * 256);
            int devfound = 0;
            string[] devicesfound = new string[127];
            int statusErr = 0;

            try
            {
                // Null means the device is absent, and an empty array is returned before the
                // library is used.
                PnPEntityInfo[] pnpinfos = USB.WhoUsbDevice(VendorID, ProductID);
                if (pnpinfos != null)
                {
                    LogStorage.Logs.Add(LogLevel.Msg, "VID:" + VendorID + " PID: " + ProductID + "  设备已经找到");
                }
                else
                {
                    LogStorage.Logs.Add(LogLevel.Error, "VID:" + VendorID + " PID: " + ProductID + "  设备没有找到");
                    return admesy1.ToArray();
                }

                // The library writes newline-separated resource strings into output.
                statusErr = (int)Admesy.libusbtmc.usbtmc_find_devices(output);
                if (statusErr < 0)
                {
                    // A negative status is only logged; splitting and filtering still run on
                    // whatever output holds.
                    msg = AdmesyLibError(statusErr);
                }
                else if (output.Length == 0)
                {
                    msg = "No USBTMC devices found\nplease connect a USBTMC device and try again";
                    LogStorage.Logs.Add(LogLevel.Error, msg);
                }

                // The split is capped at 127 parts, the size of devicesfound, so devfound cannot
                // run past the array.
                string[] devices = output.ToString().Split(new char[] { '\n' }, 127);

                //output data:
                // USB0::0x23CF::0x0EA0::40000118::INSTR

                msg = "Find USB Device ";
                string ss = "Admesy device List:";
                foreach (string dev in devices)
                {
                    if (dev.Contains("0x23CF"))
                    {
                        devicesfound[devfound] = dev;
                        ++devfound;
                        ss += dev;
                    }

                    msg += " " + dev;
                }
                LogStorage.Logs.Add(LogLevel.Msg, msg);
                LogStorage.Logs.Add(LogLevel.Msg, ss);



                if (devfound > 0)
                {
                    MSE admesy = new MSE(devicesfound[0]);

                    admesy1.Add(admesy);
                }
                else
                {
                    msg = "No Admesy MSE(+) found\nplease connect a MSE(+) device and try again.\n";
                    LogStorage.Logs.Add(LogLevel.Error, msg);
                }
            }
            catch (Exception err)
            {
                msg = err.Message + " \n" + err.StackTrace;
                LogStorage.Logs.Add(LogLevel.Error, msg);
            }
            return admesy1.ToArray();
        }

        /// <summary>
        /// 初始化连接MSE设备
        /// </summary>
        /// <returns>连接结果</returns>
        public override bool InitConnect()
        {
            System.Text.StringBuilder DeviceOpenString = new StringBuilder(256);
            string ss = string.Empty;
            int statusErr = 0;
            // An empty resource string, as left by the parameterless constructor, returns false
            // without changing the state.
            if (!string.IsNullOrEmpty(strDeviceID))
            {
                // The open string is the resource text found during enumeration, in the USB0::
                // form shown there.
                statusErr = (int)Admesy.libusbtmc.usbtmc_open(DeviceOpenString.Append(strDeviceID), ref DeviceHandle);

                if (statusErr < 0)
                {
                    ss = AdmesyLibError(statusErr);
                    LogStorage.Logs.Add(LogLevel.Error, "Init Fail!");
                }
                else
                {
                    bConnected = true;
                }
                SetAppState(bConnected ? AppState.Started : AppState.Stoped);
            }
            return bConnected;
        }

        public override bool Connected
        {
            get
            {
                return bConnected;
            }
            // Assignments are ignored; only InitConnect and Stop change the flag.
            set
            {

            }
        }

        /// <summary>
        /// 读取色度坐标及亮度
        /// </summary>
        /// <returns>返回读取色度坐标及亮度的结果</returns>
        public override bool ReadLxy(ref double[] Lxy)
        {
            bool rslt = false;
            try
            {
                if (bConnected)
                {
                    // Failures inside ReadLxy1 that return early do not throw; it returns false
                    // then, and Lxy keeps whatever the caller passed in.
                    rslt = ReadLxy1(ref Lxy);
                }
            }
            catch (Exception er)
            {
                // Exceptions, such as number parsing failing inside ReadLxy1, are logged and give
                // false.
                LogStorage.Logs.Add(LogLevel.Error, er.Message + " " + er.StackTrace);
            }
            return rslt;
        }

        /// <summary>
        /// Sends autorange, the factory spectral bandwidth setting, then a measure command, and
        /// reads the reply. The order matters because the settings must be in place before
        /// ":meas:xyz" triggers the measurement. The array must hold at least 3 elements and
        /// receives x, y and Y, in that order. Returns false when a write or the read fails.
        /// </summary>
        public bool ReadLxy1(ref double [] Lxy)
        {
            System.Text.StringBuilder cmd = new StringBuilder();
            Byte[] defMessageReceive = new Byte[4096];
            String[] xyzValue = new string[5];
            XYZs mXYZ = new XYZs();
            Yxys mYxy = new Yxys();

            UInt32 Length = 4096;
            int statusWrite = 0;


            // Every write and the read pass 5000 as the library timeout argument.
            statusWrite = Admesy.libusbtmc.usbtmc_write(ref DeviceHandle, cmd.Append(":sens:autorange " + 1), 5000);
            if (statusWrite < 0)
            {
                AdmesyLibError(statusWrite);
                LogStorage.Logs.Add(LogLevel.Error, "usbtmc_write1 Error!");
                return false;
            }


            // The builder is reused, so it is cleared before each new command.
            cmd.Clear();
            statusWrite = Admesy.libusbtmc.usbtmc_write(ref DeviceHandle, cmd.Append(@":sens:sbw factory"), 5000);
            if (statusWrite < 0)
            {
                AdmesyLibError(statusWrite);
                LogStorage.Logs.Add(LogLevel.Error, "usbtmc_write2 Error!");
                return false;
            }



            cmd.Clear();
            statusWrite = Admesy.libusbtmc.usbtmc_write(ref DeviceHandle, cmd.Append(":meas:xyz"), 5000);
            if (statusWrite < 0)
            {
                AdmesyLibError(statusWrite);
                LogStorage.Logs.Add(LogLevel.Error, "usbtmc_write4 Error!");
                return false;
            }


            // On success the status is the number of bytes received, which bounds the decode
            // below.
            statusWrite = Admesy.libusbtmc.usbtmc_read(ref DeviceHandle, defMessageReceive, Length, 5000);
            if (statusWrite < 0)
            {
                AdmesyLibError(statusWrite);
                LogStorage.Logs.Add(LogLevel.Error, "usbtmc_write5 Error!");
                return false;
            }


            // At most five fields are split off and only the first three are used, as X, Y and Z;
            // with fewer than three it throws, and ReadLxy catches that.
            xyzValue = System.Text.Encoding.UTF8.GetString(defMessageReceive, 0, statusWrite).Split(new char[] { ',' }, 5);
            mXYZ.X = Convert.ToDouble(xyzValue[0]);
            mXYZ.Y = Convert.ToDouble(xyzValue[1]);
            mXYZ.Z = Convert.ToDouble(xyzValue[2]);
            Admesy.colour.XYZtoYxy(ref mXYZ, ref mYxy);

            // Lxy is written only here, so it changes only when every write and the read
            // succeeded.
            Lxy[0] = mYxy.x;
            Lxy[1] = mYxy.y;
            Lxy[2] = mYxy.YY;
            return true;
        }
        #region This is the error messages related to libusbtmc-1.0.dll
        /// <summary>
        /// Console print-out of error message.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private static string AdmesyLibError(int status)
        {
            // Codes not listed fall to the default: below -24 they count as NI-VISA codes and the
            // rest as LIBUSB codes, so -23 gives the LIBUSB text and -30 the NI-VISA text. The
            // message is logged and returned.
            string msg = "";

            switch (status)
            {
                case -20:
                    msg = "NO Library found\n\nPossible Reason: NI-VISA or LibUSB-WIN32 not installed!";
                    break;
                case -21:
                    msg = "NO Library Opened\n\nPossible Reason: usbtmc_find_devices is not performed!";
                    break;

                case -22:
                    msg = "Vendorid or productid emty!Possible Reason: Open string must look like:\nUSBBUS::Vendorid::productid::SERIAL::INSTR\nexample: USB0::0x23cf::0x0ea0::00223::INSTR";
                    break;

                case -24:
                    msg = "LibUSB device to open not found!";
                    break;
                default:
                    if (status < -24)
                    {
                        msg = "NI-VISA Interface specific Error code.\n\nError code: " + status;
                    }
                    else
                    {
                        msg = "LIBUSB Interface specific Error code.\n\nError code: " + status;
                    }
                    break;
            }
            LogStorage.Logs.Add(LogLevel.Error, msg);

            return msg;
        }
        #endregion
        /// <summary>
        /// 释放端口
        /// </summary>
        public override void Stop()
        {
            if (Connected)
            {
                // The flag is cleared before closing, and a second Stop does nothing.
                bConnected = false;
                Admesy.libusbtmc.usbtmc_close(ref DeviceHandle);
                SetAppState(AppState.Stoped);
            }
        }
    }
}
