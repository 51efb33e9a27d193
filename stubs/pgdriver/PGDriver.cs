// Stand-in for the PG box vendor's driver: the device side. Talks to a PG box (the bench,
// stubs/Bench) over TCP in a line protocol of its own, UTF-8, one request line and one reply
// line ("OK ..." or "ERR <why>"); the box may push "OCP w0 w1 w2 w3 w4 w5" at any time.
//   POWER ON | POWER OFF            power the panel (POWER ON: "ERR" unless the box holds
//                                   patterns whose CRC equals the recipe CRC written to it)
//   PATTERN <n> / PATTERN?          select pattern n (0-based) / "OK <n>"
//   PATTERNS?                       "OK <name0>|<name1>|..."
//   RGB <r> <g> <b>                 set the R/G/B gamma voltages
//   READPOWER                       "OK v0 i0 v1 i1 ..." volts and mA per channel
//                                   (0 VR, 1 VG, 2 VB, 3 VDD, 4 VSS)
//   RESETOCP                        clear the latched OCP status
//   CLEAR                           drop all patterns and the recipe CRC
//   UPLOAD <n> <base64> <name>      store pattern n: its .pattern file bytes and name
//   CRC <n> / CRC?                  write / read ("OK <n>") the recipe CRC
//   NAME <s> / NAME?                write / read ("OK <s>") the recipe name
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace pgdriver
{
    public partial class PGDriver : NgiInterface.NgiInterfacesClass, INotifyPropertyChanged
    {
        public const int DefaultPort = 6100;
        const int ReplyTimeout = 3000;
        const int PowerPollInterval = 1000;

        public enum BalanceColor { RGB, RED, GREEN, BLUE, WHITE }

        public event EventHandler<OCPEventArgs> EventOCPUpdate2;
#pragma warning disable 0067
        /// <summary>Per-channel report (OCPEvent6902Args) of another box model; the bench's box
        /// reports OCP as a bit mask, so this driver raises only EventOCPUpdate2.</summary>
        public event EventHandler EventOCPUpdate_6902;
#pragma warning restore 0067
        public event EventHandler EventPowerUpdate;
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler m_EventStateUpdate;
        public event EventHandler<int> ProgressChange;

        public string FLanIP { get; set; } = string.Empty;
        public int FPort { get; set; } = DefaultPort;
        public bool bConnect { get; private set; }
        public string[] PatternNames { get; set; } = new string[0];
        public PowerInfo powerInfo { get; } = new PowerInfo();

        uint pattern;
        public uint Pattern
        {
            get { return pattern; }
        }

        /// <summary>One TCP connection to a box.</summary>
        class Link
        {
            public TcpClient Client;
            public StreamWriter Writer;
            public BlockingCollection<string> Replies = new BlockingCollection<string>();
        }

        Link link;
        readonly object requestLock = new object();

        public bool PGPortOpen(string ip, int port)
        {
            PGPortClose();
            FLanIP = ip;
            var client = new TcpClient();
            try
            {
                IAsyncResult ar = client.BeginConnect(ip, port, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(2000))
                {
                    client.Close();
                    return false;
                }
                client.EndConnect(ar);
            }
            catch (Exception)
            {
                client.Close();
                return false;
            }
            var l = new Link { Client = client };
            l.Writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
            link = l;
            bConnect = true;
            new Thread(() => ReadLoop(l)) { IsBackground = true, Name = "PG " + ip + " reader" }.Start();

            string reply = Request("PATTERN?");
            if (IsOK(reply)) uint.TryParse(Arg(reply), out pattern);
            ReadPower();
            new Thread(() => PollPower(l)) { IsBackground = true, Name = "PG " + ip + " power" }.Start();
            m_EventStateUpdate?.Invoke(this, EventArgs.Empty);
            return bConnect;
        }

        public void PGPortClose()
        {
            Link l = link;
            if (l == null) return;
            Drop(l);
        }

        /// <summary>Closes a link; when it was the current one the driver goes offline.</summary>
        void Drop(Link l)
        {
            l.Replies.CompleteAdding();
            try { l.Client.Close(); } catch (Exception) { }
            if (Interlocked.CompareExchange(ref link, null, l) == l)
            {
                bConnect = false;
                ThreadPool.QueueUserWorkItem(_ => m_EventStateUpdate?.Invoke(this, EventArgs.Empty));
            }
        }

        void ReadLoop(Link l)
        {
            try
            {
                var reader = new StreamReader(l.Client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.StartsWith("OCP "))
                    {
                        string push = line;
                        ThreadPool.QueueUserWorkItem(_ => OnOCPPush(push));
                    }
                    else
                    {
                        l.Replies.Add(line);
                    }
                }
            }
            catch (Exception)
            {
            }
            Drop(l);
        }

        void PollPower(Link l)
        {
            while (link == l)
            {
                Thread.Sleep(PowerPollInterval);
                if (link == l) ReadPower();
            }
        }

        /// <summary>Sends one request and waits for its reply; null when the link is lost.</summary>
        string Request(string line)
        {
            lock (requestLock)
            {
                Link l = link;
                if (l == null) return null;
                while (l.Replies.TryTake(out _)) { }
                try
                {
                    l.Writer.WriteLine(line);
                    if (l.Replies.TryTake(out string reply, ReplyTimeout)) return reply;
                }
                catch (Exception)
                {
                }
                Drop(l);
                return null;
            }
        }

        static bool IsOK(string reply)
        {
            return reply != null && (reply == "OK" || reply.StartsWith("OK "));
        }

        static string Arg(string reply)
        {
            return reply.Length > 3 ? reply.Substring(3) : string.Empty;
        }

        bool Command(string line)
        {
            return IsOK(Request(line));
        }

        /// <summary>"OCP w0 w1 ..." pushed by the box: channel k is bit k%32 of word k/32.</summary>
        void OnOCPPush(string line)
        {
            string[] f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var args = new OCPEventArgs();
            args.Count = f.Length - 1;
            if (args.Count > args.OCPEvent.Length) args.OCPEvent = new uint[args.Count];
            for (int i = 0; i < args.Count; i++)
            {
                uint.TryParse(f[i + 1], out args.OCPEvent[i]);
            }
            EventOCPUpdate2?.Invoke(this, args);
        }

        /// <summary>Refreshes powerInfo from the box and raises EventPowerUpdate.</summary>
        bool ReadPower()
        {
            string reply = Request("READPOWER");
            if (!IsOK(reply)) return false;
            string[] f = Arg(reply).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            lock (powerInfo)
            {
                for (int i = 0; i < powerInfo.vol_cur.Length && 2 * i + 1 < f.Length; i++)
                {
                    powerInfo.vol_cur[i].Voltage = float.Parse(f[2 * i], CultureInfo.InvariantCulture);
                    powerInfo.vol_cur[i].Current = float.Parse(f[2 * i + 1], CultureInfo.InvariantCulture);
                }
            }
            EventPowerUpdate?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>Called after a command that changes what the box outputs.</summary>
        void StateChanged()
        {
            ReadPower();
            m_EventStateUpdate?.Invoke(this, EventArgs.Empty);
        }

        public bool ResetOCP()
        {
            return Command("RESETOCP");
        }

        public string[] ReadPatternName()
        {
            string reply = Request("PATTERNS?");
            if (!IsOK(reply) || Arg(reply) == string.Empty) return new string[0];
            return Arg(reply).Split('|');
        }

        public bool Pattern_select(uint index)
        {
            if (!Command("PATTERN " + index)) return false;
            pattern = index;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Pattern)));
            StateChanged();
            return true;
        }

        public bool Pattern_next()
        {
            int n = PatternNames.Length;
            if (n == 0) return false;
            return Pattern_select((uint)((pattern + 1) % n));
        }

        public bool Pattern_pre()
        {
            int n = PatternNames.Length;
            if (n == 0) return false;
            return Pattern_select((uint)((pattern + n - 1) % n));
        }

        public bool Power_on()
        {
            if (!Command("POWER ON")) return false;
            StateChanged();
            return true;
        }

        public bool Power_off()
        {
            if (!Command("POWER OFF")) return false;
            StateChanged();
            return true;
        }

        /// <summary>Overrides the current pattern's R/G/B voltages until the next selection.</summary>
        public bool Set_RGB_V(float r, float g, float b)
        {
            var ci = CultureInfo.InvariantCulture;
            if (!Command("RGB " + r.ToString(ci) + " " + g.ToString(ci) + " " + b.ToString(ci))) return false;
            StateChanged();
            return true;
        }

        public uint ReadRecipeCRC32()
        {
            string reply = Request("CRC?");
            uint crc = 0;
            if (IsOK(reply)) uint.TryParse(Arg(reply), out crc);
            return crc;
        }

        public bool WriteRecipeCRC32(uint crc)
        {
            return Command("CRC " + crc);
        }

        public string ReadRecipeName()
        {
            string reply = Request("NAME?");
            return IsOK(reply) ? Arg(reply) : string.Empty;
        }

        public bool WriteRecipeName(string name)
        {
            return Command("NAME " + name);
        }

        /// <summary>
        /// Uploads the pattern files of the PGPattern table (row order = pattern index, file
        /// dir\Name.pattern), raising ProgressChange with each index (-1 when offline), then
        /// writes the recipe CRC of the same table and folder. A missing file throws.
        /// </summary>
        public void SavePattern(DataTable pgPattern, string dir)
        {
            if (!Command("CLEAR"))
            {
                OnProgressChange(this, -1);
                return;
            }
            var names = new List<string>();
            for (int i = 0; i < pgPattern.Rows.Count; i++)
            {
                string name = pgPattern.Rows[i]["Name"].ToString();
                byte[] bytes = File.ReadAllBytes(PatternFilePath(dir, name));
                if (!Command("UPLOAD " + i + " " + Convert.ToBase64String(bytes) + " " + name))
                {
                    OnProgressChange(this, -1);
                    return;
                }
                names.Add(name);
                OnProgressChange(this, i);
            }
            if (!WriteRecipeCRC32(CalcCRC32Value(pgPattern, dir)))
            {
                OnProgressChange(this, -1);
                return;
            }
            PatternNames = names.ToArray();
        }

        protected virtual void OnProgressChange(object sender, int index)
        {
            ProgressChange?.Invoke(sender, index);
        }

        /// <summary>K factor of the efficiency calculation: KValue of the config file, else 1.</summary>
        public double LoadKValue()
        {
            DeviceGetLocalCfgFileName(out string fileName);
            if (File.Exists(fileName))
            {
                var k = XDocument.Load(fileName).Root.Element("KValue");
                if (k != null) return double.Parse(k.Value, CultureInfo.InvariantCulture);
            }
            return 1.0;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) PGPortClose();
        }
    }

    /// <summary>Bit-mask OCP report: channel k is bit k%32 of word k/32.</summary>
    public class OCPEventArgs : EventArgs
    {
        public uint[] OCPEvent = new uint[6];
        public int Count;
    }

    /// <summary>Per-channel OCP/OVP report of the other box model.</summary>
    public class OCPEvent6902Args : EventArgs
    {
        public OCPOVPStatus[] nOCPOVPUpdate2 = new OCPOVPStatus[0];
    }

    public struct OCPOVPStatus
    {
        public int ERRORSTATUS;
        public float Voltage;
        public float current;
    }

    /// <summary>Readings per channel: 0 VR, 1 VG, 2 VB, 3 VDD, 4 VSS (volts, mA).</summary>
    public class PowerInfo
    {
        public VolCur[] vol_cur = new VolCur[5];
    }

    public struct VolCur
    {
        public float Voltage;
        public float Current;
    }
}
