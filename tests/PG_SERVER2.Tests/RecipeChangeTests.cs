/*
 * Exercises the recipe change along three paths: a RecipeChange RPC from the host, a direct
 * SilentDownload, and rc commands typed at the bench's EQ side. Each path is judged by what
 * follows it: UPLOAD lines in the bench log, a RecipeParameterReport or AlarmReport caught by the
 * HostListener, and each PG's recipe name and CRC. bchkAutoRecipe and EnWarning2EQ are switched on
 * only inside a test and set back to 0 and false in finally. Every test that loads something other
 * than the example downloads the example again, so both boxes stay on EXAMPLE for the rest of the
 * collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using CommonLib.Crypt;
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
        readonly HostListener host = new HostListener();

        public RecipeChangeTests(ProgramFixture program)
        {
            this.program = program;
        }

        public void Dispose()
        {
            host.Dispose();
        }

        [Fact]
        public void HostRequestDownloadsTheRecipeToBothBoxesAndReportsIt()
        {
            // Bench lines before this count are ignored by the waits below.
            int mark = program.Bench.Lines.Count;
            // With automatic recipe change on, the host's request is carried out without a dialog.
            // The flag is reset as soon as the reply arrives, before the waits.
            FormMain.configvalue.bchkAutoRecipe = 1;
            try
            {
                JsonMessage msg = new JsonMessage();
                msg.Header.MessageName = "RecipeChange";
                msg.Header.UserId = "Gamma";
                // The ID is sent in lower case, while the report and the PGs are expected to carry
                // EXAMPLE.
                msg.Body = new JObject { ["RecipeID"] = "example" };
                // Only the RPC reply is awaited here, and the download's effects are checked
                // afterwards.
                host.Bus.Rpc.RequestAsync<string, string>(JsonConvert.SerializeObject(msg), x => x.WithQueueName("CIMPC_R_Gamma")).Wait();
            }
            finally
            {
                FormMain.configvalue.bchkAutoRecipe = 0;
            }
            host.Wait("RecipeParameterReport", r => (string)r["RecipeID"] == "EXAMPLE", 60000);
            // Both boxes must show an UPLOAD 3 line after the mark.
            program.Bench.WaitFor(l => l.StartsWith("PG 1-1 <- UPLOAD 3"), 5000, mark);
            program.Bench.WaitFor(l => l.StartsWith("PG 1-2 <- UPLOAD 3"), 5000, mark);
            foreach (string stage in new[] { "1-1", "1-2" })
            {
                Assert.Equal("EXAMPLE", program.PG(stage).RecipeName);
                // CheckCRC32OK is expected to confirm each PG's recipe.
                Assert.True(program.PG(stage).CheckCRC32OK());
            }
            // The download leaves an EXAMPLE.ini at some depth under DVINI, polled for up to five
            // seconds.
            ProgramFixture.WaitUntil(() => Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DVINI"), "EXAMPLE.ini", SearchOption.AllDirectories).Any(), 5000);
        }

        [Fact]
        public void RecipeThatFailsToLoadIsNotDownloaded()
        {
            // a Gamma row with a check type the driver doesn't know
            string bad = Path.Combine(Path.GetDirectoryName(ProgramFixture.RecipeFile), "BADCHECK.xmlRecipe");
            // The copy differs from the example only in one CHECKType value.
            File.WriteAllText(bad, File.ReadAllText(ProgramFixture.RecipeFile).Replace("<CHECKType>RED</CHECKType>", "<CHECKType>PINK</CHECKType>"));
            try
            {
                UiThread.Invoke(() => FormMain.ConnManager.SilentDownload(bad));
                // The PG still reports EXAMPLE, so the failed load left the boxes untouched.
                Assert.Equal("EXAMPLE", program.PG("1-1").RecipeName);
            }
            finally
            {
                // The example is downloaded again before the bad copy is deleted.
                UiThread.Invoke(() => FormMain.ConnManager.SilentDownload(ProgramFixture.RecipeFile));
                File.Delete(bad);
            }
        }

        [Fact]
        public void RecipeChangeFromTheEQ()
        {
            ConfigValue cfg = FormMain.configvalue;
            try
            {
                // automatic recipe change off: refused with the manual-mode text
                int mark = program.Bench.Lines.Count;
                // bchkAutoRecipe is still off here, and the bench's EQ must log an RC receive that
                // contains "refuse".
                program.Bench.Command("rc EXAMPLE");
                program.Bench.WaitFor(l => l.StartsWith("EQ recv RC") && l.Contains("refuse"), 5000, mark);

                cfg.bchkAutoRecipe = 1;
                cfg.EnWarning2EQ = true;
                mark = program.Bench.Lines.Count;
                program.Bench.Command("rc EXAMPLE");
                // Box 1-2 is waited for, and the report for EXAMPLE must follow.
                program.Bench.WaitFor(l => l.StartsWith("PG 1-2 <- UPLOAD 3"), 30000, mark);
                host.Wait("RecipeParameterReport", r => (string)r["RecipeID"] == "EXAMPLE", 30000);

                program.Bench.Command("rc NO_SUCH_RECIPE");
                // The alarm's value is a fixed text with the missing recipe's name appended.
                host.Wait("AlarmReport", a => (string)a["AlarmValue"] == "没有找到RecipeNO_SUCH_RECIPE", 30000);
            }
            finally
            {
                // The flags are reset to off, not to the values they had before the test.
                cfg.bchkAutoRecipe = 0;
                cfg.EnWarning2EQ = false;
            }
        }

        [Fact]
        public void AutomaticChangeWithNoModelChosenReportsTheRecipeAndAnUnusableRecipeRaisesAnAlarm()
        {
            ConfigValue cfg = FormMain.configvalue;
            // Six upper-case hex characters keep each run's model and recipe names apart.
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mtp", "M" + id);
            // model_select is saved so that finally can write it back.
            string chosen = Config.ReadConfig("model_select");
            // a model M.. with the example's files and recipe R..; recipe N.. without PGPattern, B.. no XML
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(ProgramFixture.RecipeFile)))
                File.Copy(file, Path.Combine(dir, file == ProgramFixture.RecipeFile ? "R" + id + ".xmlRecipe" : Path.GetFileName(file)));
            XDocument noPatterns = XDocument.Load(ProgramFixture.RecipeFile);
            // N plus the id keeps the example's XML without its PGPattern elements, and B plus the
            // id is not XML at all.
            noPatterns.Root.Elements("PGPattern").Remove();
            noPatterns.Save(Path.Combine(dir, "N" + id + ".xmlRecipe"));
            File.WriteAllText(Path.Combine(dir, "B" + id + ".xmlRecipe"), "no recipe");
            try
            {
                // the model last chosen in Recipe Change is gone
                Config.WriteConfig("model_select", "NO_SUCH_MODEL");
                cfg.bchkAutoRecipe = 1;
                cfg.EnWarning2EQ = true;
                int mark = program.Bench.Lines.Count;
                program.Bench.Command("rc R" + id);
                program.Bench.WaitFor(l => l.StartsWith("PG 1-2 <- UPLOAD 3"), 30000, mark);
                // Recipe R is still downloaded and reported under its own ID.
                host.Wait("RecipeParameterReport", r => (string)r["RecipeID"] == "R" + id, 30000);

                foreach (string bad in new[] { "N", "B" })
                {
                    program.Bench.Command("rc " + bad + id);
                    // Each unusable recipe raises an AlarmReport whose value is a fixed text
                    // followed by the recipe ID.
                    host.Wait("AlarmReport", a => (string)a["AlarmValue"] == "下载失败Recipe" + bad + id, 30000);
                }
                // Checked on the UI thread: none of these changes may leave a FormRecipeChage
                // window open.
                UiThread.Invoke(() => Assert.Empty(Application.OpenForms.OfType<FormRecipeChage>()));
            }
            finally
            {
                cfg.bchkAutoRecipe = 0;
                cfg.EnWarning2EQ = false;
                Config.WriteConfig("model_select", chosen);
                UiThread.Invoke(() => FormMain.ConnManager.SilentDownload(ProgramFixture.RecipeFile));
                // The model folder is removed only after the example is downloaded again.
                Directory.Delete(dir, true);
            }
        }
    }
}
