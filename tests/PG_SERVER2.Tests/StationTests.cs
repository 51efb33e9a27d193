/*
 * Talks to the program's station server on TCP port 7000 the way a station would. Frame builds a
 * request from a 7-byte head, a JSON body and an end byte, and Reply reads one frame of the same
 * layout back. Ask opens a new connection for each request. Answers are checked against the
 * fixture's PG boxes and the bench's log. Tests that change a PG's pattern, signal, address or OCP
 * limit put it back before they end.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// The station protocol on TCP port 7000, answered from the bench's PG boxes
    /// </summary>
    [Collection("Program")]
    public class StationTests
    {
        readonly ProgramFixture program;

        public StationTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// One request frame: 01 01 00 "PG" len16 json 02
        /// </summary>
        static byte[] Frame(string id, string cmd, string data = "", int station = 2)
        {
            // ID carries the stage, and the text is encoded with Encoding.Default, the same
            // encoding Reply uses to decode.
            byte[] json = Encoding.Default.GetBytes(new JObject { ["ID"] = id, ["STATION_ID"] = station, ["CMD"] = cmd, ["Data"] = data }.ToString());
            MemoryStream frame = new MemoryStream();
            // The length is written low byte first, so a 300-byte body gives 0x2C then 0x01. The
            // length field is 16 bits, so bodies must stay below 65536 bytes.
            frame.Write(new byte[] { 1, 1, 0, (byte)'P', (byte)'G', (byte)(json.Length & 0xFF), (byte)(json.Length >> 8) }, 0, 7);
            frame.Write(json, 0, json.Length);
            frame.WriteByte(2);
            return frame.ToArray();
        }

        static JObject Reply(NetworkStream s)
        {
            // The head must carry PG at bytes 3 and 4, and bytes 5 and 6 give the body length, low
            // byte first. The frame must end with byte 2.
            byte[] head = EqLinkTests.ReadExactly(s, 7);
            Assert.Equal("PG", Encoding.ASCII.GetString(head, 3, 2));
            byte[] body = EqLinkTests.ReadExactly(s, head[5] | head[6] << 8);
            Assert.Equal(2, EqLinkTests.ReadExactly(s, 1)[0]);
            return JObject.Parse(Encoding.Default.GetString(body));
        }

        /// <summary>
        /// One request frame, one reply frame back
        /// </summary>
        static JObject Ask(string id, string cmd, string data = "", int station = 2)
        {
            // Each request uses its own connection, closed once the reply is read.
            using (TcpClient client = new TcpClient("127.0.0.1", 7000))
            {
                NetworkStream s = client.GetStream();
                // A missing reply fails the test after 15 seconds instead of hanging.
                s.ReadTimeout = 15000;
                byte[] frame = Frame(id, cmd, data, station);
                s.Write(frame, 0, frame.Length);
                return Reply(s);
            }
        }

        [Fact]
        public void FramesSplitAcrossReadsAreEachAnswered()
        {
            byte[] frame = Frame("1-1", "RecipeInquire");
            // NoDelay sends each part without waiting to merge it with the next write.
            using (TcpClient client = new TcpClient("127.0.0.1", 7000) { NoDelay = true })
            {
                NetworkStream s = client.GetStream();
                s.ReadTimeout = 15000;
                // a frame's head, then its tail with the next frame's head (one frame long), then that frame's tail
                foreach (byte[] part in new[] { frame.Take(10), frame.Skip(10).Concat(frame.Take(10)), frame.Skip(10) }.Select(p => p.ToArray()))
                {
                    s.Write(part, 0, part.Length);
                    Thread.Sleep(300);
                }
                // Both frames must be answered, in order, on the same connection.
                Assert.Equal("EXAMPLE", (string)Reply(s)["Data"]);
                Assert.Equal("EXAMPLE", (string)Reply(s)["Data"]);
            }
        }

        [Fact]
        public void InquiriesReturnTheRecipeNames()
        {
            // Unlike the broker reply, Data here is a real JSON array.
            Assert.Equal(new[] { "W", "R", "G", "B" }, Ask("1-1", "AllPatternInquire")["Data"].ToObject<string[]>());
            JObject recipe = Ask("1-1", "RecipeInquire");
            // ErrorCode NONE marks success.
            Assert.Equal("NONE", (string)recipe["ErrorCode"]);
            Assert.Equal("EXAMPLE", (string)recipe["Data"]);
            Ask("1-1", "PatternName", "R");
            Assert.Equal("R", (string)Ask("1-1", "PatternInquire")["Data"]);
        }

        [Fact]
        public void SelectionCommandsSelectOnTheBox()
        {
            int mark = program.Bench.Lines.Count;
            // Lower case g is answered as G, and the box receives its zero-based index 2.
            JObject reply = Ask("1-2", "PatternName", "g");
            Assert.Equal("G", (string)reply["Data"]);
            program.Bench.WaitFor(l => l == "PG 1-2 <- PATTERN 2", 5000, mark);

            // PatternNo is one-based: 1 is W, Forward moves to R and Back returns to W. The PG's
            // own Pattern is then 0.
            Assert.Equal("W", (string)Ask("1-2", "PatternNo", "1")["Data"]);
            Assert.Equal("R", (string)Ask("1-2", "PatternForward")["Data"]);
            Assert.Equal("W", (string)Ask("1-2", "PatternBack")["Data"]);
            Assert.Equal(0u, program.PG("1-2").Pattern);
        }

        [Fact]
        public void SignalPowersTheBoxAndCurrentPowerReadsIt()
        {
            Ask("1-1", "PatternName", "W");
            Assert.Equal("ON", (string)Ask("1-1", "Signal", "ON")["Data"]);
            Thread.Sleep(2500);
            string[] power = Ask("1-1", "CurrentPower")["Data"].ToObject<string[]>();
            Assert.Equal("4.600", power[0]);
            // Elements 0 and 1 are the two supply voltages as fixed three-decimal text.
            Assert.Equal("-3.000", power[1]);
            // the panel lights W (about 276 cd/m2), the VDD current follows it: 1 + 0.1 * L mA
            Assert.InRange(float.Parse(power[2]), 20f, 40f);
            Assert.Equal("OFF", (string)Ask("1-1", "Signal", "OFF")["Data"]);
            Thread.Sleep(2500);
            // After OFF and the wait, the current reads 0.000.
            Assert.Equal("0.000", Ask("1-1", "CurrentPower")["Data"].ToObject<string[]>()[2]);
        }

        [Fact]
        public void ErrorsAreAnsweredWithTheirTexts()
        {
            Assert.Equal(" > ClientInfo.Stage_ID not found!,Please check PG List", (string)Ask("9-9", "Signal", "ON")["ErrorCode"]);
            // With four patterns, only 1 to 4 are valid, so both 5 and 0 are rejected.
            Assert.Equal("Pattern NO Out of Range", (string)Ask("1-1", "PatternNo", "5")["ErrorCode"]);
            Assert.Equal("Pattern NO Out of Range", (string)Ask("1-1", "PatternNo", "0")["ErrorCode"]);

            // a PG whose address no box answers is offline
            var pg = program.PG("1-2");
            string ip = pg.FLanIP;
            // Closed and pointed at an address where no box answers, the PG cannot be reopened by
            // the Signal command.
            FormMain.ConnManager.ClosePG("1-2");
            pg.FLanIP = "127.0.0.99";
            Assert.Equal("Pg Not Connect", (string)Ask("1-2", "Signal", "ON")["ErrorCode"]);
            Assert.False(pg.bConnect);
            // Initial reopens the PG once its box answers
            pg.FLanIP = ip;
            // With the right address back, Initial reopens the PG.
            Assert.Equal("NONE", (string)Ask("1-2", "Initial")["ErrorCode"]);
            Assert.True(program.PG("1-2").bConnect);
            Assert.Equal("OFF", (string)Ask("1-2", "Signal", "OFF")["Data"]);
        }

        [Fact]
        public void OcpGuardAndOcpReportPowerTheBoxOff()
        {
            var pg = program.PG("1-1");
            // Row 0 of PGPattern is the pattern the limit is set on, W in the example recipe.
            var row = pg.DataSetPGPatternList.Tables["PGPattern"].Rows[0];
            object limit = row["OCPCurrent"];
            try
            {
                // W draws about 29 mA: a 5 mA limit trips the software guard
                row["OCPCurrent"] = 5f;
                Ask("1-1", "PatternName", "W");
                int mark = program.Bench.Lines.Count;
                Assert.Equal("ON", (string)Ask("1-1", "Signal", "ON")["Data"]);
                // The guard switches the box off, which the bench logs, and sets bOCP.
                program.Bench.WaitFor(l => l == "PG 1-1 <- POWER OFF", 15000, mark);
                Assert.True(pg.bOCP);
            }
            finally
            {
                // The original limit is restored and R is selected, so the next power-on runs
                // under normal limits.
                row["OCPCurrent"] = limit;
                Ask("1-1", "PatternName", "R");
            }

            Assert.Equal("ON", (string)Ask("1-1", "Signal", "ON")["Data"]);
            // Right after this power-on, bOCP is clear again.
            Assert.False(pg.bOCP);
            // The bench's ocp command makes the box report an over-current, which must set bOCP
            // within five seconds.
            program.Bench.Command("ocp 0");
            ProgramFixture.WaitUntil(() => pg.bOCP, 5000);
            Ask("1-1", "Signal", "OFF");
        }
    }
}
