using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using EasyNetQ;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PG_SERVER2.RabbitMQ;
using Xunit;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// Recipe change: the download to both PG boxes, by the dialog and on the EQ's request
    /// </summary>
    [Collection("Program")]
    public class RecipeChangeTests : IDisposable
    {
        readonly ProgramFixture program;
        readonly ServiceProvider provider;
        readonly BlockingCollection<JObject> reports = new BlockingCollection<JObject>();

        public RecipeChangeTests(ProgramFixture program)
        {
            this.program = program;
            ServiceCollection services = new ServiceCollection();
            services.AddEasyNetQ("host=127.0.0.1;virtualHost=/;username=guest;password=guest;timeout=10");
            provider = services.BuildServiceProvider();
            provider.GetRequiredService<IBus>().PubSub.SubscribeAsync<string>("test-recipe", (string m) => reports.Add(JObject.Parse(m)), x => x.WithTopic("CIMPC").WithAutoDelete()).Wait();
        }

        public void Dispose()
        {
            provider.DisposeAsync().AsTask().Wait();
        }

        JObject WaitReport(string name, int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (reports.TryTake(out JObject report, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
            {
                if ((string)report["Header"]["MessageName"] == name)
                    return report;
            }
            throw new TimeoutException(name);
        }

        [Fact]
        public void HostRequestDownloadsTheRecipeToBothBoxesAndReportsIt()
        {
            int mark = program.Bench.Lines.Count;
            FormMain.configvalue.bchkAutoRecipe = 1;
            try
            {
                JsonMessage msg = new JsonMessage();
                msg.Header.MessageName = "RecipeChange";
                msg.Header.UserId = "Gamma";
                msg.Body = new JObject { ["RecipeID"] = "example" };
                provider.GetRequiredService<IBus>().Rpc.RequestAsync<string, string>(JsonConvert.SerializeObject(msg), x => x.WithQueueName("CIMPC_R_Gamma")).Wait();
            }
            finally
            {
                FormMain.configvalue.bchkAutoRecipe = 0;
            }
            JObject report = (JObject)WaitReport("RecipeParameterReport", 60000)["Body"];
            Assert.Equal("EXAMPLE", (string)report["RecipeID"]);
            program.Bench.WaitFor(l => l.StartsWith("PG 1-1 <- UPLOAD 3"), 5000, mark);
            program.Bench.WaitFor(l => l.StartsWith("PG 1-2 <- UPLOAD 3"), 5000, mark);
            foreach (string stage in new[] { "1-1", "1-2" })
            {
                Assert.Equal("EXAMPLE", program.PG(stage).RecipeName);
                Assert.True(program.PG(stage).CheckCRC32OK());
            }
            ProgramFixture.WaitUntil(() => Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DVINI"), "EXAMPLE.ini", SearchOption.AllDirectories).Any(), 5000);
        }

        [Fact]
        public void RecipeChangeFromTheEQ()
        {
            ConfigValue cfg = FormMain.configvalue;
            try
            {
                // automatic recipe change off: refused with the manual-mode text
                int mark = program.Bench.Lines.Count;
                program.Bench.Command("rc EXAMPLE");
                program.Bench.WaitFor(l => l.StartsWith("EQ recv RC") && l.Contains("refuse"), 5000, mark);

                cfg.bchkAutoRecipe = 1;
                cfg.EnWarning2EQ = true;
                mark = program.Bench.Lines.Count;
                program.Bench.Command("rc EXAMPLE");
                program.Bench.WaitFor(l => l.StartsWith("PG 1-2 <- UPLOAD 3"), 30000, mark);
                Assert.Equal("EXAMPLE", (string)WaitReport("RecipeParameterReport", 30000)["Body"]["RecipeID"]);

                program.Bench.Command("rc NO_SUCH_RECIPE");
                JObject alarm;
                do
                    alarm = (JObject)WaitReport("AlarmReport", 30000)["Body"];
                while (!((string)alarm["AlarmValue"]).Contains("NO_SUCH_RECIPE"));
                Assert.StartsWith("没有找到Recipe", (string)alarm["AlarmValue"]);
            }
            finally
            {
                cfg.bchkAutoRecipe = 0;
                cfg.EnWarning2EQ = false;
            }
        }
    }
}
