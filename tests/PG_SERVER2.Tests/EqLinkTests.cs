using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using EQHost;
using Xunit;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// EQ_Conn (the program's EQ client) against a plain TCP listener standing for the EQ
    /// </summary>
    public class EqLinkTests
    {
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
                int k = s.Read(buf, got, n - got);
                if (k == 0) throw new EndOfStreamException();
                got += k;
            }
            return buf;
        }

        static void Put(byte[] body, int at, string text)
        {
            Encoding.ASCII.GetBytes(text).CopyTo(body, at);
        }

        [Fact]
        public void AnswersHeartbeatOnceAndCellLoadingWithStartMeasure()
        {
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
                Assert.Equal(0, link.Available);

                // CL body: prodID[21] recipeID[41] stageA[4] cellA[21] modeA stageB[4] cellB[21] modeB
                byte[] body = new byte[114];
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
    }
}
