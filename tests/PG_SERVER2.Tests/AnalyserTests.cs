using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using PG_SERVER2.INST;
using Xunit;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// The analyser drivers against a bench of their own (own folder, serial ports 5..8, Hera01 at
    /// 127.0.0.21..24, own PG and EQ addresses), its panel 0 lit with W (VR 5.8, VG 5.75, VB 5.2 V)
    /// </summary>
    public class AnalyserTests
    {
        // Panel.cs for W: main view x, y, L; the flex view sees L * cos(30°)
        const double X = 0.3031, Y = 0.3102, L = 275.8;

        sealed class LitBench : IDisposable
        {
            static readonly string[] Types = { "CA410", "CDC", "Hyperion", "Hera01" };
            static readonly string[] PortFields =
            {
                "nCA410_1MainPort", "nCA410_1FlexPort", "nCA410_2MainPort", "nCA410_2FlexPort",
                "nCDC1MainPort", "nCDC1FlexPort", "nCDC2MainPort", "nCDC2FlexPort",
                "nHyp1MainPort", "nHyp1FlexPort", "nHyp2MainPort", "nHyp2FlexPort",
                "strHera01_1_1IP", "strHera01_1_2IP", "strHera01_2_1IP", "strHera01_2_2IP",
            };
            readonly string dir = Path.Combine(Path.GetTempPath(), "analyser-" + Guid.NewGuid().ToString("N"));
            BenchProcess bench;
            bool gone;
            public readonly pgdriver.PGDriver PG = new pgdriver.PGDriver();

            public LitBench(string type)
            {
                string home = AppDomain.CurrentDomain.BaseDirectory;
                Directory.CreateDirectory(dir);
                XElement config = XElement.Load(Path.Combine(home, "Config.XML"));
                config.Element("strInstType").Value = type;
                config.Element("nEQPort").Value = "5100";
                for (int i = 0; i < PortFields.Length; i++)
                    config.Element(PortFields[i]).Value = i < 12 ? (5 + i % 4).ToString() : "127.0.0." + (21 + i % 4);
                config.Save(Path.Combine(dir, "Config.XML"));
                // PG boxes at addresses of each type's own (a closed box's port may linger in TIME_WAIT)
                int k = 41 + 2 * Array.IndexOf(Types, type);
                string pgIP = "127.0.0." + k;
                File.WriteAllText(Path.Combine(dir, "dtPGIP.xml"), File.ReadAllText(Path.Combine(home, "dtPGIP.xml"))
                    .Replace("127.0.0.11", pgIP).Replace("127.0.0.12", "127.0.0." + (k + 1)));
                bench = new BenchProcess(dir);
                try
                {
                    var recipe = new EDITOR.DataSetRecipe();
                    recipe.ReadXml(ProgramFixture.RecipeFile);
                    Assert.True(PG.PGPortOpen(pgIP, 6100));
                    PG.SavePattern(recipe.Tables["PGPattern"], Path.GetDirectoryName(ProgramFixture.RecipeFile));
                    Assert.True(PG.Power_on());
                    Assert.True(PG.Pattern_select(0));
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }

            /// <summary>
            /// Connects a driver; serial ports open relative to the current folder, where the bench links them
            /// </summary>
            public CAnalyseDevice Connect(CAnalyseDevice inst)
            {
                Directory.SetCurrentDirectory(dir);
                try
                {
                    inst.InitConnect();
                }
                finally
                {
                    Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                }
                // Hera01 connects on a thread of its own
                ProgramFixture.WaitUntil(() => inst.Connected, 10000);
                return inst;
            }

            /// <summary>
            /// Takes the bench away, and gives its process time to die
            /// </summary>
            public void Gone()
            {
                gone = true;
                bench.Dispose();
                Thread.Sleep(500);
            }

            /// <summary>
            /// Brings the bench back, its panels dark
            /// </summary>
            public void Back()
            {
                bench = new BenchProcess(dir);
                gone = false;
            }

            public void Dispose()
            {
                PG.PGPortClose();
                if (!gone)
                    bench.Dispose();
                Directory.Delete(dir, true);
            }
        }

        static double[] Read(CAnalyseDevice inst)
        {
            double[] xyL = new double[3];
            Assert.True(inst.ReadLxy(ref xyL));
            return xyL;
        }

        static void AssertLit(CAnalyseDevice main, CAnalyseDevice flex)
        {
            foreach (var (xyL, l) in new[] { (Read(main), L), (Read(flex), L * Math.Cos(Math.PI / 6)) })
            {
                Assert.InRange(xyL[0], X - 0.0005, X + 0.0005);
                Assert.InRange(xyL[1], Y - 0.0005, Y + 0.0005);
                Assert.InRange(xyL[2], l - 0.5, l + 0.5);
            }
        }

        /// <summary>
        /// Starts a bench for the type, connects its analysers 0 (main) and 1 (flex), runs the test, stops them
        /// </summary>
        static void Run(string type, Func<int, CAnalyseDevice> make, Action<LitBench, CAnalyseDevice, CAnalyseDevice> test)
        {
            CAnalyseDevice main = make(0), flex = make(1);
            using (LitBench bench = new LitBench(type))
            {
                try
                {
                    test(bench, bench.Connect(main), bench.Connect(flex));
                }
                finally
                {
                    main.Stop();
                    flex.Stop();
                }
            }
        }

        /// <summary>
        /// A read fails on the dark panel, works once it is lit again, and fails with the bench gone
        /// </summary>
        static void FailsDarkAndGone(LitBench bench, CAnalyseDevice inst)
        {
            double[] xyL = new double[3];
            Assert.True(bench.PG.Power_off());
            Assert.False(inst.ReadLxy(ref xyL));
            Assert.True(bench.PG.Power_on());
            Read(inst);
            bench.Gone();
            Assert.False(inst.ReadLxy(ref xyL));
        }

        [Fact]
        public void Hera01ReadsThePanelAndFailsDarkOrGone()
        {
            Run("Hera01", i => new Hera01("127.0.0." + (21 + i)), (bench, main, flex) =>
            {
                AssertLit(main, flex);
                FailsDarkAndGone(bench, main);
            });
        }

        /// <summary>
        /// Reads while the bench is gone each start a reconnect; once it is back, the driver holds one connection
        /// </summary>
        [Fact]
        public void Hera01ReconnectsOnceWhenTheBenchIsBack()
        {
            Run("Hera01", i => new Hera01("127.0.0." + (21 + i)), (bench, main, flex) =>
            {
                double[] xyL = new double[3];
                bench.Gone();
                ProgramFixture.WaitUntil(() => !main.ReadLxy(ref xyL) && !main.Connected, 5000);
                bench.Back();
                for (int i = 0; i < 50; i++)
                    main.ReadLxy(ref xyL);
                ProgramFixture.WaitUntil(() => main.Connected, 10000);
                Thread.Sleep(500);
                // established connections to 127.0.0.21:10001, seen from the driver's side
                Assert.Equal(1, File.ReadAllLines("/proc/net/tcp").Count(l => l.Contains(" 1500007F:2711 01 ")));
            });
        }

        [Fact]
        public void HyperionSetsItsSbwReadsThePanelAndFailsDarkOrGone()
        {
            Run("Hyperion", i => new Hyperion(5 + i), (bench, main, flex) =>
            {
                // the connect sets the driver's mode (user1) on the device, which starts in factory
                Hyperion hyp = (Hyperion)main;
                Assert.Equal(Hyperion.SBW.user1, hyp.sbw);
                hyp.setSBW((int)Hyperion.SBW.user3);
                Assert.Equal(Hyperion.SBW.user3, hyp.sbw);
                AssertLit(main, flex);
                FailsDarkAndGone(bench, main);
            });
        }

        [Fact]
        public void CdcReadsThePanelAndFailsDarkOrGone()
        {
            Run("CDC", i => new CDC_BVTEK(5 + i), (bench, main, flex) =>
            {
                AssertLit(main, flex);
                FailsDarkAndGone(bench, main);
            });
        }

        [Fact]
        public void CA410ReadsThePanel()
        {
            Run("CA410", i => new CA410(5 + i), (bench, main, flex) => AssertLit(main, flex));
        }
    }
}
