/*
 * Drives the program's panel test cycle end to end through the shared Program fixture. The bench
 * is told to load cells, and the tests wait for the InspectionResult and AlarmReport the program
 * sends to a HostListener. They then check the learned voltages and the DFS, CSV, ini and log
 * files. Tests that change the fixture's recipe rows, configuration or PG state put them back in
 * finally blocks, since later tests in the collection see the same objects.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// The panel test cycle started by the EQ's cell loading, end to end
    /// </summary>
    [Collection("Program")]
    public class CycleTests : IDisposable
    {
        readonly ProgramFixture program;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own listener, closed in
        /// Dispose.
        /// </summary>
        readonly HostListener host = new HostListener();

        public CycleTests(ProgramFixture program)
        {
            this.program = program;
        }

        public void Dispose()
        {
            host.Dispose();
        }

        static string Today(string folder)
        {
            // The folder under the test's base folder, then a subfolder named by today's date as
            // yyyyMMdd.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder, DateTime.Now.ToString("yyyyMMdd"));
        }

        [Fact]
        public void CellLoadingRunsTheWholeCycle()
        {
            // Arguments follow the CL body: product, recipe, then stage, cell ID and inspection
            // mode for A and then for B.
            program.Bench.Command("cl P01 EXAMPLE 1-1 CELLA01 1 1-2 CELLB01 1");
            // Matching on CellID_A passes over the results of earlier panels; the cycle gets up to
            // 120 s.
            JObject result = host.Wait("InspectionResult", r => (string)r["CellID_A"] == "CELLA01", 120000);
            Assert.Equal("CELLA01", (string)result["CellID_A"]);
            Assert.Equal("CELLB01", (string)result["CellID_B"]);
            // grade A (the pass grade) as the V2 customer sends it
            Assert.Equal("41-00-00", (string)result["InspectionResult_A"]);
            Assert.Equal("41-00-00", (string)result["InspectionResult_B"]);

            // the white point the bench's panel reaches at 300 cd/m2, x 0.3127, y 0.3290
            var learned = Gamma.WhiteBalance.dtVoltageXML.Get1stRGB("W");
            Assert.InRange(learned.dbR, 5.9f, 6.1f);
            Assert.InRange(learned.dbG, 5.9f, 6.1f);
            Assert.InRange(learned.dbB, 4.9f, 5.15f);

            // Last of today's DFS files for CELLA01; the CSV must sit beside it under the same
            // name.
            string dfs = Directory.GetFiles(Today("DFS"), "CELLA01_*.DFS").Last();
            Assert.Contains("GAMMA_IMAGE_NAME:W^GAMMA_DEFECT_CODE:^GAMMA_DEFECT_GRADE:A", File.ReadAllText(dfs));
            Assert.True(File.Exists(Path.ChangeExtension(dfs, ".CSV")));
            Assert.NotEmpty(Directory.GetFiles(Today("DFSURL"), "CELLB01_*.DFS"));
            Assert.Contains("CELL_JUDGE=A", File.ReadAllText(Path.Combine(Today("DVINI"), "CELLB01.ini")));
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "测试结果LOG"), "CELLA01-P01-*.csv", SearchOption.AllDirectories));
        }

        [Fact]
        public void UnreachableTargetEndsNGWithItsDefectCodeAndAlarm()
        {
            DataRow w = program.PG("1-1").DataSetPGPatternList.Tables["Gamma"].Rows[0];
            // ItemArray copies the row's values, so the finally block can restore the shared
            // recipe row for later tests.
            object[] saved = w.ItemArray;
            ConfigValue cfg = FormMain.configvalue;
            try
            {
                // 700 cd/m2 is beyond the panel at full voltage
                w["Target-Lv"] = 700f;
                w["Lv Min"] = 690f;
                w["Lv Max"] = 710f;
                // These warning and error-count settings are switched on for the alarm waited for
                // below, and set back in finally.
                cfg.EnWarning2EQ = true;
                cfg.EnOnePGErrCount = true;
                cfg.OnePGMaxErrCount = 0;
                program.Bench.Command("cl P01 EXAMPLE 1-1 CELLNG1 1 1-2 CELLB02 0");
                JObject result = host.Wait("InspectionResult", r => (string)r["CellID_A"] == "CELLNG1", 120000);
                // Only 1 s here, because the alarm is expected to have come by the time the result
                // has.
                host.Wait("AlarmReport", a => ((string)a["AlarmValue"]).Contains("PG 1-1"), 1000);
                Assert.Equal("4c-00-00", (string)result["InspectionResult_A"]);
                Assert.Contains("W_LV", result["DefectCode_A"].ToObject<string[]>());
                // inspection mode 0 skips stage B: graded R without a test
                Assert.Equal("52-00-00", (string)result["InspectionResult_B"]);
            }
            finally
            {
                w.ItemArray = saved;
                cfg.EnWarning2EQ = cfg.EnOnePGErrCount = false;
                cfg.OnePGMaxErrCount = 3;
            }
            // the next panel carries nothing of this one; its stage B has no PG and stays unjudged
            program.Bench.Command("cl P01 EXAMPLE 1-1 CELLA03 1 9-9 CELLB03 1");
            JObject next = host.Wait("InspectionResult", r => (string)r["CellID_A"] == "CELLA03", 120000);
            Assert.Equal("41-00-00", (string)next["InspectionResult_A"]);
            // CELLNG1's W_LV code must not carry over to the next panel.
            Assert.Empty(next["DefectCode_A"]);
            Assert.Equal("", (string)next["InspectionResult_B"]);
        }

        [Fact]
        public void LearnedVoltageAveragesTheLastSamplesOfTheChosenDepth()
        {
            Gamma.DTVoltage voltages = new Gamma.DTVoltage();
            // With a depth of 2, the samples 5, 6 and 7 leave (6 + 7) / 2 = 6.5 as the average and
            // 2 as the count.
            voltages.MaxCount = 2;
            voltages.AddPatternVoltage(Path.Combine(Path.GetDirectoryName(ProgramFixture.RecipeFile), "W.pattern"), pgdriver.PGDriver.BalanceColor.WHITE);
            int count = 0;
            foreach (float v in new[] { 5f, 6f, 7f })
                voltages.UpdateNewVoltage2File("W", new CommonLib.Gamma.SRGBVoltageData(v, v, v), ref count);
            // the first sample has left the average of the last two
            Assert.Equal(2, count);
            Assert.Equal(6.5f, voltages.Get1stRGB("W").dbR);
        }

        [Fact]
        public void VoltagesOfARecipeNotThereYetAreImportedOnceItIs()
        {
            string dir = Path.Combine(Path.GetTempPath(), "voltage-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string file = Path.Combine(dir, "EXAMPLE.XMLVoltage");
                // the white balance's save of a set whose recipe could not be read
                new Gamma.DTVoltage(file).SaveDt2XML();
                // The recipe is placed beside the voltage file, with the same name and the
                // xmlRecipe extension, where reopening the file finds it.
                File.Copy(ProgramFixture.RecipeFile, Path.ChangeExtension(file, "xmlRecipe"));
                Assert.Equal(4, new Gamma.DTVoltage(file).dtVoltage.Rows.Count);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void V3CustomerSavesItsDFS()
        {
            ConfigValue cfg = FormMain.configvalue;
            string[] customers = cfg.Customers;
            var pg = program.PG("1-2");
            string panel = pg.strPanelID;
            try
            {
                // a customer added to Config.XML's list, as InitDic asks
                cfg.Customers = new[] { "V2", "t4", "V3" };
                // Customer must be one of Customers; both are set back to the fixture's V2 values
                // in finally, along with the shared PG's panel ID.
                cfg.Customer = "V3";
                pg.strPanelID = "CELLV3";
                Assert.True(pg.SaveDFS());
                Assert.Contains("GAMMA_IMAGE_NAME:W", File.ReadAllText(pg.DFSLocalPath));
            }
            finally
            {
                cfg.Customer = "V2";
                cfg.Customers = customers;
                pg.strPanelID = panel;
            }
        }

        [Fact]
        public void HeartbeatIsAnsweredOnce()
        {
            int mark = program.Bench.Lines.Count;
            // 7 s after the mark spans two or three 3 s heartbeats, depending on when the first
            // one falls; a second answer to any of them would push the count past 3.
            System.Threading.Thread.Sleep(7000);
            // the bench sends a heartbeat every 3 s: two or three in 7 s, each answered once
            Assert.InRange(program.Bench.Lines.Skip(mark).Count(l => l.StartsWith("EQ recv HB")), 2, 3);
        }
    }
}
