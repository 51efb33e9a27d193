// Stand-in for the line controller (EQ) that the program's EQ link (EQHost.EQ_Conn, a TCP client)
// connects to. A TCP server on <strEQIP>:<nEQPort> of Config.XML. Frame: 0x02, command (2 ASCII bytes,
// e.g. "CL"), sender id (0 = EQ, 2 = Gamma), int32 LE body length, body, 0x03. Sends HB every 3 s,
// sends the frames typed on the console, answers CA with DA (and turns the panels' flex view to that
// angle), acks SR/SC with an empty frame, and prints every frame it receives, decoded.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Bench
{
    public static class Eq
    {
        const byte STX = 0x02;
        const byte ETX = 0x03;
        const byte SenderEQ = 0;
        static readonly string[] SenderNames = { "EQ", "Align", "Gamma", "AOI", "Mura", "TP", "Manual", "Surface", "Host" };

        static IList<Panel> panels;
        static TcpClient client;   // the program's connection, null while none
        static readonly object sendLock = new object();

        public static void Start(XElement config, IList<Panel> panelList)
        {
            panels = panelList;
            string ip = (string)config.Element("strEQIP") ?? "127.0.0.1";
            int port = (int?)config.Element("nEQPort") ?? 5000;
            TcpListener listener = new TcpListener(IPAddress.Parse(ip), port);
            listener.Start();
            Console.WriteLine("EQ listening on {0}:{1}", ip, port);
            new Thread(() => AcceptLoop(listener)) { IsBackground = true }.Start();
            new Thread(HeartBeatLoop) { IsBackground = true }.Start();
        }

        // Handles one console line; false when the first word is none of the EQ commands.
        public static bool Command(string line)
        {
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                return false;
            }
            string cmd = w[0].ToLowerInvariant();
            byte[] body = null;
            string usage;
            switch (cmd)
            {
                case "cl":
                case "sl":
                    usage = cmd + " <prodID> <recipeID> <stageA> <cellA> <modeA> <stageB> <cellB> <modeB>";
                    byte modeA, modeB;
                    if (w.Length == 9 && byte.TryParse(w[5], out modeA) && byte.TryParse(w[8], out modeB))
                    {
                        body = new byte[114];
                        int o = Put(body, 0, w[1], 21);
                        o = Put(body, o, w[2], 41);
                        o = Put(body, o, w[3], 4);
                        o = Put(body, o, w[4], 21);
                        body[o++] = modeA;
                        o = Put(body, o, w[6], 4);
                        o = Put(body, o, w[7], 21);
                        body[o] = modeB;
                    }
                    break;
                case "rc":
                    usage = "rc <recipe>";
                    if (w.Length >= 2)
                    {
                        body = new byte[41];
                        Put(body, 0, Rest(line, 1), 41);
                    }
                    break;
                case "sr":
                    usage = "sr <code> <text>";
                    uint code;
                    if (w.Length >= 2 && uint.TryParse(w[1], out code))
                    {
                        body = new byte[104];
                        BitConverter.GetBytes(code).CopyTo(body, 0);
                        Put(body, 4, Rest(line, 2), 100);
                    }
                    break;
                case "sc":
                case "le":
                    usage = cmd == "sc" ? "sc <code>" : "le <boxEnd>";
                    byte b;
                    if (w.Length == 2 && byte.TryParse(w[1], out b))
                    {
                        body = new byte[] { b };
                    }
                    break;
                case "da":
                    usage = "da <pos> <angle>";
                    int pos;
                    byte angle;
                    if (w.Length == 3 && int.TryParse(w[1], out pos) && byte.TryParse(w[2], out angle))
                    {
                        body = AngleBody(pos, angle);
                    }
                    break;
                default:
                    return false;
            }
            if (body == null)
            {
                Console.WriteLine("usage: " + usage);
            }
            else
            {
                string name = cmd.ToUpperInvariant();
                Console.WriteLine(Send(name, body) ? "EQ sent " + name + " " + Decode(name, body) : "EQ: no program connected");
            }
            return true;
        }

        static void AcceptLoop(TcpListener listener)
        {
            while (true)
            {
                TcpClient c = listener.AcceptTcpClient();
                c.NoDelay = true;
                TcpClient old;
                lock (sendLock)
                {
                    old = client;
                    client = c;
                }
                if (old != null)
                {
                    old.Close();
                }
                Console.WriteLine("EQ: program connected from {0}", c.Client.RemoteEndPoint);
                new Thread(() => ReadLoop(c)) { IsBackground = true }.Start();
            }
        }

        static void HeartBeatLoop()
        {
            while (true)
            {
                Thread.Sleep(3000);
                Send("HB", null);
            }
        }

        static void ReadLoop(TcpClient c)
        {
            try
            {
                NetworkStream s = c.GetStream();
                byte[] head = new byte[8];
                byte[] tail = new byte[1];
                while (ReadFull(s, head))
                {
                    int len = BitConverter.ToInt32(head, 4);
                    if (head[0] != STX || len < 0 || len > 65536)
                    {
                        Console.WriteLine("EQ: bad frame header [" + BitConverter.ToString(head) + "]");
                        break;
                    }
                    byte[] body = new byte[len];
                    if (!ReadFull(s, body) || !ReadFull(s, tail))
                    {
                        break;
                    }
                    Received(Encoding.ASCII.GetString(head, 1, 2), head[3], body);
                }
            }
            catch (Exception)
            {
            }
            lock (sendLock)
            {
                if (client == c)
                {
                    client = null;
                }
            }
            c.Close();
            Console.WriteLine("EQ: program disconnected");
        }

        static bool ReadFull(NetworkStream s, byte[] buf)
        {
            int got = 0;
            while (got < buf.Length)
            {
                int n = s.Read(buf, got, buf.Length - got);
                if (n <= 0)
                {
                    return false;
                }
                got += n;
            }
            return true;
        }

        static void Received(string cmd, byte sender, byte[] body)
        {
            string from = sender < SenderNames.Length ? sender + "(" + SenderNames[sender] + ")" : sender.ToString();
            Console.WriteLine("EQ recv {0} from {1} {2}", cmd, from, Decode(cmd, body));
            switch (cmd)
            {
                case "CA":
                    if (body.Length >= 5)
                    {
                        AnswerFlexAngle(BitConverter.ToInt32(body, 0), body[4]);
                    }
                    break;
                case "SR":
                case "SC":
                    // An alarm / alarm clear with a body is acked with an empty frame of the same command.
                    if (body.Length > 0)
                    {
                        Send(cmd, null);
                    }
                    break;
            }
        }

        // CA: turn the flex analysers to the angle, then report it in place with DA (same pos, same angle byte).
        static void AnswerFlexAngle(int pos, byte angle)
        {
            int degrees = Degrees(angle);
            foreach (Panel p in panels)
            {
                p.FlexAngle = degrees;
            }
            // A short turning time: the program starts waiting for DA only after its CA went out.
            new Thread(() =>
            {
                Thread.Sleep(300);
                bool ok = Send("DA", AngleBody(pos, angle));
                Console.WriteLine("EQ {0} DA pos={1} angle={2} (flex view at {3} deg)", ok ? "sent" : "could not send", pos, angle, degrees);
            }) { IsBackground = true }.Start();
        }

        // The angle byte is the recipe's InstAngel index (0 = 30, 1 = 45, 2 = 60 deg) or the degrees themselves.
        static int Degrees(byte angle)
        {
            return angle <= 2 ? 30 + 15 * angle : angle;
        }

        static byte[] AngleBody(int pos, byte angle)
        {
            byte[] body = new byte[5];
            BitConverter.GetBytes(pos).CopyTo(body, 0);
            body[4] = angle;
            return body;
        }

        static bool Send(string cmd, byte[] body)
        {
            body = body ?? new byte[0];
            List<byte> frame = new List<byte> { STX, (byte)cmd[0], (byte)cmd[1], SenderEQ };
            frame.AddRange(BitConverter.GetBytes(body.Length));
            frame.AddRange(body);
            frame.Add(ETX);
            lock (sendLock)
            {
                if (client == null)
                {
                    return false;
                }
                try
                {
                    client.GetStream().Write(frame.ToArray(), 0, frame.Count);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        // Body fields as text, by command and body size (requests and their acks differ in size).
        static string Decode(string cmd, byte[] b)
        {
            if (b.Length == 0)
            {
                return "(no body)";
            }
            switch (cmd)
            {
                case "CL":
                case "SL":
                    if (b.Length == 114)
                    {
                        return string.Format("prodID={0} recipeID={1} stageA={2} cellA={3} modeA={4} stageB={5} cellB={6} modeB={7}",
                            Str(b, 0, 21), Str(b, 21, 41), Str(b, 62, 4), Str(b, 66, 21), b[87], Str(b, 88, 4), Str(b, 92, 21), b[113]);
                    }
                    if (b.Length == 22)
                    {
                        return string.Format("respCode={0} info={1}", b[0], Str(b, 1, 21));
                    }
                    break;
                case "RC":
                    if (b.Length == 41)
                    {
                        return "recipe=" + Str(b, 0, 41);
                    }
                    if (b.Length == 21)
                    {
                        return string.Format("reply={0} ({1}) text={2}", b[0], b[0] == 0 ? "accept" : "refuse", Str(b, 1, 20));
                    }
                    break;
                case "SR":
                    if (b.Length == 104)
                    {
                        return string.Format("code={0} text={1}", BitConverter.ToUInt32(b, 0), Str(b, 4, 100));
                    }
                    break;
                case "SC":
                    if (b.Length == 1)
                    {
                        return "code=" + b[0];
                    }
                    break;
                case "LE":
                    if (b.Length == 1)
                    {
                        return "boxEnd=" + b[0];
                    }
                    break;
                case "CA":
                case "DA":
                    if (b.Length == 5)
                    {
                        return string.Format("pos={0} angle={1}", BitConverter.ToInt32(b, 0), b[4]);
                    }
                    if (b.Length == 4)
                    {
                        return "pos=" + BitConverter.ToInt32(b, 0);
                    }
                    break;
                case "JN":
                    if (b.Length == 609)
                    {
                        StringBuilder sb = new StringBuilder("GLSID=" + Str(b, 0, 21));
                        for (int i = 0; i < 4; i++)
                        {
                            int o = 21 + i * 147;
                            sb.AppendFormat(" | {0}: JUDGE30={1} JUDGE45={2} JUDGE60={3} CIEX={4} CIEY={5} LIGHT={6}",
                                Str(b, o, 21), Str(b, o + 21, 21), Str(b, o + 42, 21), Str(b, o + 63, 21),
                                Str(b, o + 84, 21), Str(b, o + 105, 21), Str(b, o + 126, 21));
                        }
                        return sb.ToString();
                    }
                    break;
                case "IR":
                    // DataOK, stage A, cell A, mode A; the rest of the layout is shown raw.
                    if (b.Length > 27)
                    {
                        return string.Format("DataOK={0} stageA={1} cellA={2} modeA={3} rest=[{4}]",
                            b[0], Str(b, 1, 4), Str(b, 5, 21), b[26], BitConverter.ToString(b, 27));
                    }
                    break;
            }
            return "body=[" + BitConverter.ToString(b) + "]";
        }

        static string Str(byte[] b, int offset, int size)
        {
            int end = Array.IndexOf(b, (byte)0, offset, size);
            return Encoding.Default.GetString(b, offset, (end < 0 ? offset + size : end) - offset);
        }

        // Copies text into a fixed field, keeping its last byte zero; returns the offset after the field.
        static int Put(byte[] b, int offset, string text, int size)
        {
            byte[] t = Encoding.Default.GetBytes(text);
            Array.Copy(t, 0, b, offset, Math.Min(t.Length, size - 1));
            return offset + size;
        }

        // The line after its first n words.
        static string Rest(string line, int n)
        {
            string s = line.Trim();
            for (int i = 0; i < n; i++)
            {
                int sp = s.IndexOfAny(new[] { ' ', '\t' });
                s = sp < 0 ? "" : s.Substring(sp).TrimStart();
            }
            return s;
        }
    }
}
