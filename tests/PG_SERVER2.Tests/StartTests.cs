using System;
using System.IO;
using CommonLib.LOG;
using PG_SERVER2;
using Xunit;

namespace PG_SERVER2.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsShippedConfigAndLogsStartLine()
        {
            using (FormMain form = new FormMain())
            {
                form.StartUp();
            }
            Assert.Equal("127.0.0.1", FormMain.configvalue.strRabbitMQServerIP);
            Assert.Equal("qBNt4Z1+tLo=", FormMain.configvalue.strRabbitMQEnCyptPassword);
            Assert.Contains("PG_SERVER2 start", File.ReadAllText(LogStorage.Logs.TodayFile));
        }
    }
}
