/*
 * Drives the running program over the broker as the factory host would. Each test sends a
 * JsonMessage as an RPC request to a named queue through its own HostListener, then checks the
 * reply, the bench's log lines, or a report the listener caught. All tests share the one program
 * of the Program collection. Any test that changes shared state (a PG's connection, the init flag,
 * a config flag) sets it back in a finally block. The last test creates a second AVIProtocolMQ
 * whose broker port only starts to forward after that instance exists.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PG_SERVER2.RabbitMQ;
using Xunit;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// The factory host's requests and the reports over the real broker (guest on 127.0.0.1)
    /// </summary>
    [Collection("Program")]
    public class RabbitMQTests : IDisposable
    {
        readonly ProgramFixture program;
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// auto-delete subscription, which Dispose removes.
        /// </summary>
        readonly HostListener host = new HostListener();

        public RabbitMQTests(ProgramFixture program)
        {
            this.program = program;
        }

        public void Dispose()
        {
            host.Dispose();
        }

        /// <summary>
        /// Blocks on Result for the raw reply string. The TransactionId comes from the clock to the
        /// millisecond. The reply can be an empty string rather than JSON, which is why tests
        /// expecting that call this and not Ask.
        /// </summary>
        string Request(string command, JObject body, string queue = "CIMPC_R_Gamma")
        {
            JsonMessage msg = new JsonMessage();
            msg.Header.MessageName = command;
            msg.Header.TransactionId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            msg.Header.UserId = "Gamma";
            msg.Body = body;
            return host.Bus.Rpc.RequestAsync<string, string>(JsonConvert.SerializeObject(msg), x => x.WithQueueName(queue)).Result;
        }

        /// <summary>
        /// The body always carries StageID, and the data goes under key only when given. For
        /// example, Ask("Signal", "1-2", "ON", key: "Signal") sends
        /// {"StageID":"1-2","Signal":"ON"}.
        /// </summary>
        JObject Ask(string command, string stageID, string data = null, string queue = "CIMPC_R_Gamma", string key = "Data")
        {
            JObject body = new JObject { ["StageID"] = stageID };
            if (data != null)
                body[key] = data;
            return JObject.Parse(Request(command, body, queue));
        }

        [Fact]
        public void InquiriesAreAnsweredFromTheRecipe()
        {
            // Data arrives as a string that itself holds a JSON array, so it is parsed a second
            // time. The second inquiry goes through the PGCommand queue instead of the default
            // one.
            Assert.Equal(new[] { "W", "R", "G", "B" }, JsonConvert.DeserializeObject<string[]>((string)Ask("AllPatternInquire", "1-1")["Body"]["Data"]));
            Assert.Equal("EXAMPLE", (string)Ask("RecipeInquire", "1-2", queue: "PGCommand")["Body"]["RecipeName"]);
        }

        [Fact]
        public void SelectionSignalAndPowerRunOnTheBox()
        {
            // Only bench lines after this count are searched, so output from earlier tests cannot
            // satisfy WaitFor.
            int mark = program.Bench.Lines.Count;
            Assert.Equal("B", (string)Ask("PatternName", "1-2", "B")["Body"]["Data"]);
            // B is the fourth name in W, R, G, B, and it reaches the box as the zero-based index
            // 3.
            program.Bench.WaitFor(l => l == "PG 1-2 <- PATTERN 3", 5000, mark);
            // Back from B gives G, and Forward returns to B. PatternNo is one-based, so 1 selects
            // W.
            Assert.Equal("G", (string)Ask("PatternBack", "1-2")["Body"]["Data"]);
            Assert.Equal("B", (string)Ask("PatternForward", "1-2")["Body"]["Data"]);
            Assert.Equal("W", (string)Ask("PatternNo", "1-2", "1")["Body"]["Data"]);
            Assert.Equal("W", (string)Ask("PatternInquire", "1-2")["Body"]["PatternName"]);

            Ask("Signal", "1-2", "ON", key: "Signal");
            // Gives the box time to power up before its readings are asked for.
            Thread.Sleep(2500);
            string[] power = JsonConvert.DeserializeObject<string[]>((string)Ask("CurrentPower", "1-2")["Body"]["Data"]);
            // Element 0 is the voltage text and element 2 a current, which must fall between 20
            // and 40.
            Assert.Equal("4.600", power[0]);
            Assert.InRange(float.Parse(power[2]), 20f, 40f);
            Ask("Signal", "1-2", "OFF", key: "Signal");
            program.Bench.WaitFor(l => l == "PG 1-2 <- POWER OFF", 5000, mark);
        }

        [Fact]
        public void InitialReopensThePG()
        {
            FormMain.ConnManager.ClosePG("1-1");
            Assert.False(program.PG("1-1").bConnect);
            Ask("Initial", "1-1");
            Assert.True(program.PG("1-1").bConnect);
        }

        [Fact]
        public void UnknownStageAndRequestBeforeStartGetEmptyReplies()
        {
            // An unknown stage is answered with an empty string. With IsUInit false, so is a known
            // stage, and the finally block restores the flag for the rest of the collection.
            Assert.Equal("", Request("PatternInquire", new JObject { ["StageID"] = "9-9" }));
            Common.IsUInit = false;
            try
            {
                Assert.Equal("", Request("RecipeInquire", new JObject { ["StageID"] = "1-1" }));
            }
            finally
            {
                Common.IsUInit = true;
            }
        }

        [Fact]
        public void DateTimeSetIsEchoedAndABadTimeGetsAnEmptyReply()
        {
            // This body has no StageID. The reply echoes the header's name and user and the
            // 14-digit time, while a time in any other form gets an empty reply.
            JObject reply = JObject.Parse(Request("DateTimeSet", new JObject { ["DateTime"] = "20261214090000" }));
            Assert.Equal("DateTimeSet", (string)reply["Header"]["MessageName"]);
            Assert.Equal("Gamma", (string)reply["Header"]["UserId"]);
            Assert.Equal("20261214090000", (string)reply["Body"]["DateTime"]);
            Assert.Equal("", Request("DateTimeSet", new JObject { ["DateTime"] = "2026-12-14 09:00" }));
        }

        [Fact]
        public void AlarmReportReachesTheHost()
        {
            // EnWarning2EQ is turned on only for this test, and its previous value is restored
            // afterwards.
            bool warn = FormMain.configvalue.EnWarning2EQ;
            FormMain.configvalue.EnWarning2EQ = true;
            try
            {
                FormMain.DicWorkStage["Gamma"].SendAlarm(7, "test alarm");
                // Alarm 7 arrives at the host with code 13007, matched by its text.
                Assert.Equal(13007, (int)host.Wait("AlarmReport", a => (string)a["AlarmValue"] == "test alarm", 10000)["AlarmCode"]);
            }
            finally
            {
                FormMain.configvalue.EnWarning2EQ = warn;
            }
        }

        [Fact]
        public void CommandsAreAnsweredWhenTheBrokerComesUpAfterTheStart()
        {
            // a port that refuses at the start, then forwards to the broker
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            // Listening on port 0 lets the system choose a free port. Stopping at once leaves that
            // port refusing connections while late is constructed.
            proxy.Start();
            int port = ((IPEndPoint)proxy.LocalEndpoint).Port;
            proxy.Stop();
            proxy = new TcpListener(IPAddress.Loopback, port);
            AVIProtocolMQ late = new AVIProtocolMQ("127.0.0.1:" + port, "/", "guest", "guest");
            try
            {
                // The handler marks replies that come from this instance.
                late.RecipeInquireEvent += (JsonMessage info, ref string returnData) => returnData = "late";
                // Each accepted client is piped both ways to the broker's port 5672, so late's
                // broker connection can only succeed from here on.
                proxy.Start();
                Task.Run(() =>
                {
                    while (true)
                    {
                        TcpClient a = proxy.AcceptTcpClient(), b = new TcpClient("127.0.0.1", 5672);
                        a.GetStream().CopyToAsync(b.GetStream());
                        b.GetStream().CopyToAsync(a.GetStream());
                    }
                });
                // Six requests go out one second apart, and only one of them needs to be answered
                // with late.
                Assert.Contains("late", Enumerable.Range(0, 6).Select(i => { Thread.Sleep(1000); return Request("RecipeInquire", new JObject { ["StageID"] = "1-1" }); }).ToList());
            }
            finally
            {
                // late is closed before the proxy stops.
                late.Close();
                proxy.Stop();
            }
        }
    }
}
