// Bench stand-in for the four colour analysers of the type named in Config.XML (<strInstType>):
// analyser 0 = stage 1 main view (panel 0), 1 = stage 1 flex view (panel 0), 2 = stage 2 main (panel 1),
// 3 = stage 2 flex (panel 1). Each answers the commands the program's driver sends, with x, y, L from
// Panel.Measure; a dark panel (L = 0) gets the answer that makes the driver report a failed read.
// - CA410, Hyperion, CDC: serial ports, as pseudo-terminals. The program-side end is a link in workDir
//   named as the driver opens it (CA410/Hyperion "Com"+n, CDC "COM"+n); the bench holds the master end.
//   The program needs LD_PRELOAD=stubs/ptyshim/ptyshim.so to open a pty with Mono's SerialPort.
// - Hera01: TCP server on <its IP>:10001.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Bench
{
    public static class Analysers
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // Config.XML fields holding the port (or IP) of analysers 0..3, and their ConfigValue defaults
        static readonly Dictionary<string, string[]> Fields = new Dictionary<string, string[]>
        {
            { "CA410", new[] { "nCA410_1MainPort", "nCA410_1FlexPort", "nCA410_2MainPort", "nCA410_2FlexPort" } },
            { "CDC", new[] { "nCDC1MainPort", "nCDC1FlexPort", "nCDC2MainPort", "nCDC2FlexPort" } },
            { "Hyperion", new[] { "nHyp1MainPort", "nHyp1FlexPort", "nHyp2MainPort", "nHyp2FlexPort" } },
            { "Hera01", new[] { "strHera01_1_1IP", "strHera01_1_2IP", "strHera01_2_1IP", "strHera01_2_2IP" } },
        };
        static readonly string[] DefaultPorts = { "1", "2", "3", "4" };
        static readonly string[] DefaultIPs = { "127.0.0.1", "127.0.0.2", "127.0.0.3", "127.0.0.4" };

        public static void Start(string workDir, XElement config, IList<Panel> panels)
        {
            string type = (string)config.Element("strInstType") ?? "CA410";
            if (!Fields.ContainsKey(type))
            {
                Console.WriteLine("unknown analyser type " + type);
                return;
            }
            for (int i = 0; i < 4 && i / 2 < panels.Count; i++)
            {
                Panel panel = panels[i / 2];
                bool flex = i % 2 == 1;
                string name = string.Format("{0} {1} {2}", type, panel.StageID, flex ? "flex" : "main");
                string value = (string)config.Element(Fields[type][i]) ?? (type == "Hera01" ? DefaultIPs[i] : DefaultPorts[i]);
                switch (type)
                {
                    case "CA410":
                        StartSerial(workDir, "Com" + value, name, '\r', cmd => CA410Answer(cmd, panel, flex));
                        break;
                    case "Hyperion":
                        string sbw = "factory";   // filter mode, set with ":sens:sbw <name>"
                        StartSerial(workDir, "Com" + value, name, '\n', cmd => HyperionAnswer(cmd, panel, flex, ref sbw));
                        break;
                    case "CDC":
                        string serial = string.Format("SN{0:D6}", i + 1);
                        StartSerial(workDir, "COM" + value, name, '\n', cmd => CdcAnswer(cmd, panel, flex, serial));
                        break;
                    case "Hera01":
                        StartHera01(value, name, panel, flex);
                        break;
                }
            }
        }

        /// <summary>
        /// CA410: every command ends "\r" and gets one line ending "\r". "MES,1" gets
        /// "OK00,P1,0,x,y,L" (the driver takes fields 3, 4, 5); on a dark panel the error line "ER10".
        /// </summary>
        static string CA410Answer(string cmd, Panel panel, bool flex)
        {
            if (cmd != "MES,1")
                return "OK00\r";
            double[] m = panel.Measure(flex);
            if (m[2] <= 0)
                return "ER10\r";
            return string.Format(Inv, "OK00,P1,0,{0:F4},{1:F4},{2:F4}\r", m[0], m[1], m[2]);
        }

        /// <summary>
        /// Hyperion: commands end "\n". ":sens:sbw <name>" sets the filter mode, ":sens:sbw?" answers it,
        /// ":meas:yxy" answers "Y,x,y,0,0" (the driver reads until ",0,0"); on a dark panel "ERR",
        /// too few fields for the driver. Other set commands get no answer.
        /// </summary>
        static string HyperionAnswer(string cmd, Panel panel, bool flex, ref string sbw)
        {
            if (cmd == ":sens:sbw?")
                return sbw + "\n";
            if (cmd.StartsWith(":sens:sbw "))
            {
                sbw = cmd.Substring(":sens:sbw ".Length).Trim();
                return null;
            }
            if (cmd == ":meas:yxy")
            {
                double[] m = panel.Measure(flex);
                if (m[2] <= 0)
                    return "ERR\n";
                return string.Format(Inv, "{2:F4},{0:F4},{1:F4},0,0\n", m[0], m[1], m[2]);
            }
            return null;
        }

        /// <summary>
        /// CDC, the line protocol of stubs/CDCdriver (lines end "\n"): "ID?" → serial number,
        /// "INIT" → "OK", "MEAS" → "x,y,L", or "ERR" on a dark panel.
        /// </summary>
        static string CdcAnswer(string cmd, Panel panel, bool flex, string serial)
        {
            switch (cmd)
            {
                case "ID?":
                    return serial + "\n";
                case "INIT":
                    return "OK\n";
                case "MEAS":
                    double[] m = panel.Measure(flex);
                    if (m[2] <= 0)
                        return "ERR\n";
                    return string.Format(Inv, "{0:F4},{1:F4},{2:F4}\n", m[0], m[1], m[2]);
            }
            return "ERR\n";
        }

        #region serial ports on pseudo-terminals
        const int O_RDWR = 2;
        const int O_NOCTTY = 0x100;
        const int TCSANOW = 0;

        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] static extern int tcsetattr(int fd, int action, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int symlink(string target, string link);
        [DllImport("libc")] static extern int unlink(string path);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);

        /// <summary>
        /// Makes a pty pair, links workDir/portName to its slave (the program's side) and answers, on the
        /// master, each command ending in <paramref name="end"/> with answer(command) (null: no reply).
        /// </summary>
        static void StartSerial(string workDir, string portName, string name, char end, Func<string, string> answer)
        {
            int master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("posix_openpt: error " + Marshal.GetLastWin32Error());
            string slave = Marshal.PtrToStringAnsi(ptsname(master));
            // The bench keeps the slave open as well, so that the master does not read EIO while the
            // program has its port closed. Raw mode: no echo, no line editing until the program sets it.
            int keep = open(slave, O_RDWR | O_NOCTTY);
            if (keep < 0)
                throw new IOException("open " + slave + ": error " + Marshal.GetLastWin32Error());
            byte[] termios = new byte[256];
            tcgetattr(keep, termios);
            cfmakeraw(termios);
            tcsetattr(keep, TCSANOW, termios);

            string link = Path.Combine(Path.GetFullPath(workDir), portName);
            unlink(link);
            if (symlink(slave, link) != 0)
                throw new IOException("symlink " + link + ": error " + Marshal.GetLastWin32Error());

            Thread t = new Thread(() => SerialLoop(master, end, answer));
            t.IsBackground = true;
            t.Start();
            Console.WriteLine("{0} on {1} ({2})", name, link, slave);
        }

        static void SerialLoop(int fd, char end, Func<string, string> answer)
        {
            byte[] buf = new byte[256];
            StringBuilder line = new StringBuilder();
            while (true)
            {
                int n = (int)read(fd, buf, (IntPtr)buf.Length);
                if (n <= 0)
                {
                    Thread.Sleep(100);
                    continue;
                }
                for (int k = 0; k < n; k++)
                {
                    char c = (char)buf[k];
                    if (c != end)
                    {
                        line.Append(c);
                        continue;
                    }
                    string reply = answer(line.ToString().Trim());
                    line.Clear();
                    if (reply != null)
                    {
                        byte[] b = Encoding.ASCII.GetBytes(reply);
                        write(fd, b, (IntPtr)b.Length);
                    }
                }
            }
        }
        #endregion

        #region Hera01 over TCP
        /// <summary>
        /// Hera01: TCP <ip>:10001. Commands end with a literal backslash-n ("\\n"). ":meas:Yxy 0" gets
        /// "Y,x,y" in one write; on a dark panel "ERR", too few fields for the driver. Set commands get no answer.
        /// </summary>
        static void StartHera01(string ip, string name, Panel panel, bool flex)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(ip), 10001);
            listener.Start();
            Thread t = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Thread s = new Thread(() => Hera01Session(client, panel, flex));
                    s.IsBackground = true;
                    s.Start();
                }
            });
            t.IsBackground = true;
            t.Start();
            Console.WriteLine("{0} listening on {1}:10001", name, ip);
        }

        static void Hera01Session(TcpClient client, Panel panel, bool flex)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    byte[] buf = new byte[256];
                    string pending = "";
                    int n;
                    while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                    {
                        pending += Encoding.ASCII.GetString(buf, 0, n);
                        int k;
                        while ((k = pending.IndexOf("\\n")) >= 0)
                        {
                            string cmd = pending.Substring(0, k).Trim();
                            pending = pending.Substring(k + 2);
                            if (!cmd.StartsWith(":meas:Yxy"))
                                continue;
                            double[] m = panel.Measure(flex);
                            string reply = m[2] <= 0 ? "ERR\n" : string.Format(Inv, "{2:F4},{0:F4},{1:F4}\n", m[0], m[1], m[2]);
                            byte[] b = Encoding.ASCII.GetBytes(reply);
                            stream.Write(b, 0, b.Length);
                        }
                    }
                }
                catch (IOException)
                {
                    // the program closed the connection
                }
            }
        }
        #endregion
    }
}
