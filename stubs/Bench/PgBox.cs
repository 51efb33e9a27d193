// Bench stand-in for a PG box: listens on its dtPGIP.xml address at the driver's port and
// answers the line protocol of stubs/pgdriver (see the header of stubs/pgdriver/PGDriver.cs).
// It lights its Panel: power, and the R/G/B voltages of the selected pattern (read from the
// uploaded .pattern file as the driver reads them, PatternData.cs) or of the last RGB command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using pgdriver;

namespace Bench
{
    public class PgBox
    {
        public const int Port = 6100;
        /// <summary>OCP trips when a channel's current passes this (mA).</summary>
        const double OcpLimitmA = 500;
        const int VDD = 3;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        readonly Panel panel;
        readonly string ip;
        readonly object stateLock = new object();
        readonly List<StreamWriter> clients = new List<StreamWriter>();

        // box state
        string recipeName = string.Empty;
        uint crc;
        readonly List<KeyValuePair<string, byte[]>> patterns = new List<KeyValuePair<string, byte[]>>();
        int current;
        uint ocpMask;   // bit k: channel k tripped

        public PgBox(Panel panel, string ip)
        {
            this.panel = panel;
            this.ip = ip;
        }

        string Tag => "PG " + panel.StageID;

        public void Start()
        {
            var listener = new TcpListener(IPAddress.Parse(ip), Port);
            listener.Start();
            Console.WriteLine(Tag + " listening on " + ip + ":" + Port);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        void Serve(TcpClient client)
        {
            var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
            lock (clients) clients.Add(writer);
            try
            {
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Console.WriteLine(Tag + " <- " + Shorten(line));
                    string reply;
                    lock (stateLock)
                    {
                        reply = Handle(line);
                    }
                    lock (clients) writer.WriteLine(reply);
                    CheckOcp();
                }
            }
            catch (Exception)
            {
            }
            lock (clients) clients.Remove(writer);
            client.Close();
        }

        static string Shorten(string line)
        {
            string[] f = line.Split(new[] { ' ' }, 4);
            if (f[0] == "UPLOAD" && f.Length == 4)
                return "UPLOAD " + f[1] + " " + f[3] + " (" + f[2].Length + " base64 chars)";
            return line;
        }

        string Handle(string line)
        {
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string arg = sp < 0 ? string.Empty : line.Substring(sp + 1);
            switch (cmd)
            {
                case "POWER":
                    if (arg == "OFF")
                    {
                        panel.Powered = false;
                        return "OK";
                    }
                    if (arg != "ON") return "ERR bad argument";
                    if (ocpMask != 0) return "ERR OCP";
                    if (patterns.Count == 0) return "ERR no pattern";
                    if (PatternData.RecipeCRC(patterns) != crc) return "ERR CRC";
                    ApplyPattern();
                    panel.Powered = true;
                    return "OK";
                case "PATTERN":
                    if (!int.TryParse(arg, out int n) || n < 0 || n >= patterns.Count) return "ERR no such pattern";
                    current = n;
                    ApplyPattern();
                    return "OK";
                case "PATTERN?":
                    return "OK " + current;
                case "PATTERNS?":
                    return "OK " + string.Join("|", patterns.Select(p => p.Key));
                case "RGB":
                    string[] v = arg.Split(' ');
                    if (v.Length != 3
                        || !float.TryParse(v[0], NumberStyles.Float, Inv, out float r)
                        || !float.TryParse(v[1], NumberStyles.Float, Inv, out float g)
                        || !float.TryParse(v[2], NumberStyles.Float, Inv, out float b))
                        return "ERR bad argument";
                    panel.R = r;
                    panel.G = g;
                    panel.B = b;
                    return "OK";
                case "READPOWER":
                    return "OK " + string.Join(" ", Channels().Select(c => c[0].ToString("F3", Inv) + " " + c[1].ToString("F3", Inv)));
                case "RESETOCP":
                    if (ocpMask != 0)
                    {
                        ocpMask = 0;
                        Push("OCP 0 0 0 0 0 0");
                    }
                    return "OK";
                case "CLEAR":
                    patterns.Clear();
                    crc = 0;
                    current = 0;
                    return "OK";
                case "UPLOAD":
                    string[] u = arg.Split(new[] { ' ' }, 3);
                    if (u.Length != 3 || !int.TryParse(u[0], out int idx) || idx < 0 || idx > patterns.Count) return "ERR bad argument";
                    byte[] bytes;
                    try { bytes = Convert.FromBase64String(u[1]); }
                    catch (FormatException) { return "ERR bad argument"; }
                    var entry = new KeyValuePair<string, byte[]>(u[2], bytes);
                    if (idx == patterns.Count) patterns.Add(entry);
                    else patterns[idx] = entry;
                    return "OK";
                case "CRC":
                    if (!uint.TryParse(arg, out uint value)) return "ERR bad argument";
                    crc = value;
                    return "OK";
                case "CRC?":
                    return "OK " + crc;
                case "NAME":
                    recipeName = arg;
                    return "OK";
                case "NAME?":
                    return "OK " + recipeName;
                default:
                    return "ERR unknown command";
            }
        }

        /// <summary>Applies the current pattern's R/G/B voltages (pins VR, VG, VB of its file).</summary>
        void ApplyPattern()
        {
            var v = new float[3];
            if (current < patterns.Count) PatternData.ReadRGBVoltage(PatternData.Text(patterns[current].Value), v);
            panel.R = v[0];
            panel.G = v[1];
            panel.B = v[2];
        }

        /// <summary>{volts, mA} per channel: 0 VR, 1 VG, 2 VB, 3 VDD, 4 VSS.</summary>
        double[][] Channels()
        {
            bool on = panel.Powered;
            double i = panel.CurrentmA();
            return new[]
            {
                new double[] { on ? panel.R : 0, 0 },
                new double[] { on ? panel.G : 0, 0 },
                new double[] { on ? panel.B : 0, 0 },
                new double[] { on ? 4.6 : 0, i },
                new double[] { on ? -3.0 : 0, i },
            };
        }

        /// <summary>Trips OCP on every channel whose current passes the limit.</summary>
        void CheckOcp()
        {
            lock (stateLock)
            {
                double[][] ch = Channels();
                uint mask = 0;
                for (int k = 0; k < ch.Length; k++)
                {
                    if (Math.Abs(ch[k][1]) > OcpLimitmA) mask |= 1u << k;
                }
                if (mask != 0) Trip(mask);
            }
        }

        /// <summary>Console command "ocp": trips OCP on the VDD channel.</summary>
        public void TripOcp()
        {
            lock (stateLock)
            {
                Trip(1u << VDD);
            }
        }

        void Trip(uint mask)
        {
            ocpMask |= mask;
            panel.Powered = false;
            Console.WriteLine(Tag + " OCP " + ocpMask + ", output off");
            Push("OCP " + ocpMask + " 0 0 0 0 0");
        }

        void Push(string line)
        {
            lock (clients)
            {
                foreach (StreamWriter w in clients)
                {
                    try { w.WriteLine(line); } catch (Exception) { }
                }
            }
        }
    }
}
