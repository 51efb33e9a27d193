using System.IO;
using CommonLib.LOG;
using Xunit;

namespace PG_SERVER2.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        readonly ProgramFixture program;

        public StartTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void StartLoadsShippedConfigAndLogsStartLine()
        {
            Assert.Equal("127.0.0.1", FormMain.configvalue.strRabbitMQServerIP);
            Assert.Equal("qBNt4Z1+tLo=", FormMain.configvalue.strRabbitMQEnCyptPassword);
            Assert.Contains("PG_SERVER2 start", File.ReadAllText(LogStorage.Logs.TodayFile));
        }
    }
}
