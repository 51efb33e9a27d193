// Stand-in for the colorimeter vendor's driver DLL (CDCdriver.ColorRead). It speaks a line protocol
// of its own over the serial port, answered by stubs/Bench (lines end "\n"):
// "ID?" → serial number, "INIT" → "OK", "MEAS" → "x,y,L" (or "ERR" when nothing can be measured).
using System;
using System.Globalization;
using System.IO.Ports;

namespace CDCdriver
{
    public class ColorRead
    {
        private readonly SerialPort serPort = new SerialPort();

        /// <summary>Serial port name, e.g. "COM3".</summary>
        public string MyPort
        {
            set { serPort.PortName = value; }
        }

        /// <summary>Serial number, read by Check_Status.</summary>
        public string EquipmentSerial { get; private set; } = string.Empty;

        /// <summary>Opens the port and asks the device for its serial number: true when it answers.</summary>
        public bool Check_Status()
        {
            try
            {
                if (!serPort.IsOpen)
                {
                    serPort.BaudRate = 115200;
                    serPort.DataBits = 8;
                    serPort.Parity = Parity.None;
                    serPort.StopBits = StopBits.One;
                    serPort.NewLine = "\n";
                    serPort.ReadTimeout = 2000;
                    serPort.Open();
                }
                EquipmentSerial = Ask("ID?");
                return EquipmentSerial.Length > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Sets the device to its measuring state.</summary>
        public void Init_Config()
        {
            string ret = Ask("INIT");
            if (ret != "OK")
                throw new InvalidOperationException("Init_Config: " + ret);
        }

        /// <summary>One measurement: {x, y, L}. Throws when the device reports an error.</summary>
        public double[] ReadLxy_rgb()
        {
            string ret = Ask("MEAS");
            string[] parts = ret.Split(',');
            if (parts.Length != 3)
                throw new InvalidOperationException("ReadLxy_rgb: " + ret);
            double[] xyL = new double[3];
            for (int i = 0; i < 3; i++)
                xyL[i] = double.Parse(parts[i], CultureInfo.InvariantCulture);
            return xyL;
        }

        public void ClosePort()
        {
            serPort.Close();
        }

        private string Ask(string cmd)
        {
            serPort.DiscardInBuffer();
            serPort.Write(cmd + "\n");
            return serPort.ReadLine().Trim();
        }
    }
}
