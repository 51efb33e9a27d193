/*
 * Tests the program's EQ client against a TcpListener on a free loopback port that plays the EQ,
 * writing and reading the frames by hand. Frame builds a frame and ReadFrame parses one, reading
 * through ReadExactly so a frame split over several TCP reads still comes back whole. Link sets up
 * the connected pair that most tests start from, and each test closes its link, uninitialises the
 * client and stops the listener at its end.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EQHost;
using Xunit;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// EQ_Conn (the program's EQ client) against a plain TCP listener standing for the EQ
    /// </summary>
    public class EqLinkTests
    {
        /// <summary>
        /// Layout: STX 0x02, a two-letter ASCII command, a zero byte, the body length as 4 bytes in
        /// the machine's byte order (BitConverter), the body, then ETX 0x03; a frame is 9 bytes
        /// longer than its body, so an empty heartbeat is 9 bytes.
        /// </summary>
        public static byte[] Frame(string cmd, byte[] body)
        {
            MemoryStream ms = new MemoryStream();
            ms.WriteByte(0x02);
            ms.Write(Encoding.ASCII.GetBytes(cmd), 0, 2);
            ms.WriteByte(0);
            ms.Write(BitConverter.GetBytes(body.Length), 0, 4);
            ms.Write(body, 0, body.Length);
            ms.WriteByte(0x03);
            return ms.ToArray();
        }

        public static byte[] ReadFrame(NetworkStream s, out string cmd)
        {
            // The 8 header bytes hold the command at 1..2 and the body length at 4..7; the rest is
            // read as length + 1 bytes to take the ETX too, which is checked and cut off.
            byte[] head = ReadExactly(s, 8);
            cmd = Encoding.ASCII.GetString(head, 1, 2);
            byte[] rest = ReadExactly(s, BitConverter.ToInt32(head, 4) + 1);
            Assert.Equal(0x03, rest[rest.Length - 1]);
            byte[] body = new byte[rest.Length - 1];
            Array.Copy(rest, body, body.Length);
            return body;
        }

        public static byte[] ReadExactly(NetworkStream s, int n)
        {
            byte[] buf = new byte[n];
            for (int got = 0; got < n;)
            {
                // Read may return fewer bytes than asked; 0 means the peer closed the link, and
                // the 5 s ReadTimeout set by the tests makes a stalled read throw instead of
                // hanging.
                int k = s.Read(buf, got, n - got);
                if (k == 0) throw new EndOfStreamException();
                got += k;
            }
            return buf;
        }

        static void Put(byte[] body, int at, string text)
        {
            // Bytes after the text keep their zero, so each field is NUL padded, which the
            // StartMeasure handler trims.
            Encoding.ASCII.GetBytes(text).CopyTo(body, at);
        }

        [Fact]
        public void AnswersHeartbeatOnceAndCellLoadingWithStartMeasure()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the client.
            TcpListener eq = new TcpListener(IPAddress.Loopback, 0);
            eq.Start();
            EQ_Conn conn = new EQ_Conn();
            string cells = null;
            conn.EventStartMeasure += (s, rpt) => cells = Encoding.ASCII.GetString(rpt.cellIDA).TrimEnd('\0') + "/" + Encoding.ASCII.GetString(rpt.cellIDB).TrimEnd('\0');
            conn.strIP = "127.0.0.1";
            conn.iPort = (ushort)((IPEndPoint)eq.LocalEndpoint).Port;
            Assert.True(conn.SysIPCConnect());
            using (System.Net.Sockets.TcpClient link = eq.AcceptTcpClient())
            {
                NetworkStream s = link.GetStream();
                s.ReadTimeout = 5000;

                s.Write(Frame("HB", new byte[0]), 0, 9);
                ReadFrame(s, out string cmd);
                Assert.Equal("HB", cmd);
                Thread.Sleep(500);
                // Nothing else arrived in 500 ms, so the heartbeat got one answer.
                Assert.Equal(0, link.Available);

                // CL body: prodID[21] recipeID[41] stageA[4] cellA[21] modeA stageB[4] cellB[21] modeB
                byte[] body = new byte[114];
                // Offsets follow from the sizes: 0 + 21 = 21, + 41 = 62, + 4 = 66, + 21 = 87 for
                // mode A, then 88, + 4 = 92, + 21 = 113 for mode B, and 114 in all.
                Put(body, 0, "PROD");
                Put(body, 21, "EXAMPLE");
                Put(body, 62, "1-1");
                Put(body, 66, "CELLA01");
                body[87] = 1;
                Put(body, 88, "1-2");
                Put(body, 92, "CELLB02");
                body[113] = 1;
                byte[] cl = Frame("CL", body);
                // one frame in two sends is still read whole
                s.Write(cl, 0, 20);
                s.Flush();
                // The first 20 bytes are the 8-byte header and 12 body bytes; the pause keeps the
                // two parts in separate receives.
                Thread.Sleep(300);
                s.Write(cl, 20, cl.Length - 20);
                byte[] ack = ReadFrame(s, out cmd);
                Assert.Equal("CL", cmd);
                Assert.Equal(22, ack.Length);
                Assert.Equal("CELLA01/CELLB02", cells);
            }
            conn.SysIPCUnInit();
            eq.Stop();
        }

        /// <summary>
        /// An EQ_Conn connected to a listener on a free port, with the listener's end of the link
        /// </summary>
        static EQ_Conn Link(out TcpListener eq, out System.Net.Sockets.TcpClient link)
        {
            eq = new TcpListener(IPAddress.Loopback, 0);
            eq.Start();
            EQ_Conn conn = new EQ_Conn();
            conn.strIP = "127.0.0.1";
            conn.iPort = (ushort)((IPEndPoint)eq.LocalEndpoint).Port;
            Assert.True(conn.SysIPCConnect());
            link = eq.AcceptTcpClient();
            // NoDelay sends each small write at once, so the test's split writes are not merged
            // before the pauses between them.
            link.NoDelay = true;
            link.GetStream().ReadTimeout = 5000;
            ProgramFixture.WaitUntil(() => conn.bConnected, 5000);
            return conn;
        }

        [Fact]
        public void ReadsFramesSplitAcrossReceives()
        {
            EQ_Conn conn = Link(out TcpListener eq, out System.Net.Sockets.TcpClient link);
            NetworkStream s = link.GetStream();
            byte[] hb = Frame("HB", new byte[0]);
            byte[] two = hb.Concat(hb).ToArray();
            // the middle receive, one frame long, ends the first heartbeat and starts the second
            s.Write(two, 0, 5);
            Thread.Sleep(300);
            // These 9 bytes are the first heartbeat's last 4 and the second's first 5; the next
            // write gives the last 4 of the 18.
            s.Write(two, 5, 9);
            Thread.Sleep(300);
            s.Write(two, 14, 4);
            for (int i = 0; i < 2; i++)
            {
                ReadFrame(s, out string cmd);
                Assert.Equal("HB", cmd);
            }
            link.Close();
            conn.SysIPCUnInit();
            eq.Stop();
        }

        [Fact]
        public void FlexAngleWaitTakesAnAnswerAtOnceAndReportsAWrongAngle()
        {
            EQ_Conn conn = Link(out TcpListener eq, out System.Net.Sockets.TcpClient link);
            NetworkStream s = link.GetStream();
            // the EQ answers before the program starts waiting: it goes on only a while after its CA is out
            conn.OnAddMsgEvent += (m, l) => { if (m.StartsWith("eEQ  Send CA")) Thread.Sleep(500); };
            for (byte turn = 0; turn < 2; turn++)
            {
                // The wait runs on its own task so the test can play the EQ's side and then read
                // its result.
                Task<bool> wait = Task.Run(() => conn.SendFlexInstAngel2EQ_WaitAck(45, "1-2"));
                string cmd;
                byte[] ca;
                do ca = ReadFrame(s, out cmd); while (cmd != "CA");
                // the second answer stands at another angle
                ca[4] += turn;
                // The 14 bytes are the 9 framing bytes and the 5-byte CA body, echoed back as DA.
                s.Write(Frame("DA", ca), 0, 14);
                Assert.Equal(turn == 0, wait.Result);
            }
            link.Close();
            conn.SysIPCUnInit();
            eq.Stop();
        }

        [Fact]
        public void InspectionResultCarriesTheResultText()
        {
            EQ_Conn conn = Link(out TcpListener eq, out System.Net.Sockets.TcpClient link);
            EQ_Conn.EQResult result = new EQ_Conn.EQResult();
            result.result[0].result = "OK";
            result.result[1].result = "NG";
            conn.Insp_Result(EQ_Conn.ClassHostRPT2EQRPT(result));
            // DataOK, stage[4], cell[21], mode, result[3] for A, then the same for B
            byte[] body = ReadFrame(link.GetStream(), out string cmd);
            Assert.Equal("IR", cmd);
            // 59 = 1 DataOK byte + 2 × 29 (stage 4, cell 21, mode 1, result 3), so A's result
            // starts at 1 + 4 + 21 + 1 = 27 and B's at 27 + 3 + 4 + 21 + 1 = 56.
            Assert.Equal(59, body.Length);
            Assert.Equal("OK\0", Encoding.ASCII.GetString(body, 27, 3));
            Assert.Equal("NG\0", Encoding.ASCII.GetString(body, 56, 3));
            link.Close();
            conn.SysIPCUnInit();
            eq.Stop();
        }

        [Fact]
        public void DisconnectWhileConnectingStaysDisconnected()
        {
            // the EQ's accept queue is full, so the program's connect stays pending
            TcpListener eq = new TcpListener(IPAddress.Loopback, 0);
            // A backlog of 1, taken up by two clients that are never accepted.
            eq.Start(1);
            int port = ((IPEndPoint)eq.LocalEndpoint).Port;
            System.Net.Sockets.TcpClient[] queued = { new System.Net.Sockets.TcpClient("127.0.0.1", port), new System.Net.Sockets.TcpClient("127.0.0.1", port) };
            EQ_Conn conn = new EQ_Conn();
            conn.strIP = "127.0.0.1";
            conn.iPort = (ushort)port;
            Assert.True(conn.SysIPCConnect());
            Thread.Sleep(300);
            conn.SysIPCDisconnect();
            foreach (System.Net.Sockets.TcpClient q in queued)
            {
                // Accepting and closing the queued clients frees the queue for the client's
                // connect.
                eq.AcceptTcpClient().Close();
                q.Close();
            }
            // the connect would now go through at its next try
            Thread.Sleep(3000);
            Assert.False(conn.bConnected);
            conn.SysIPCUnInit();
            eq.Stop();
        }
    }
}
