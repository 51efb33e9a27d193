using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PG_SERVER2.PGHOST;
using Xunit;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// The bench and the program started as a user starts them, in the test output folder, with the
    /// example recipe downloaded to both PG boxes as a recipe change does
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        public readonly BenchProcess Bench;
        public FormMain Form;
        public static readonly string RecipeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mtp", "EXAMPLE", "EXAMPLE.xmlRecipe");

        public ProgramFixture()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Bench = new BenchProcess(AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                Start();
            }
            catch
            {
                Bench.Dispose();
                throw;
            }
        }

        void Start()
        {
            // the program's own start: its window shown, started by its Load
            UiThread.Invoke(() =>
            {
                Form = new FormMain();
                Form.Show();
            });
            WaitUntil(() => PG_SERVER2.RabbitMQ.Common.IsUInit, 60000);
            WaitUntil(() => FormMain.ConnManager.DicPGHost.Count == 2 && FormMain.ConnManager.DicPGHost.Values.All(p => p.bConnect), 20000);
            UiThread.Invoke(() => FormMain.ConnManager.SilentDownload(RecipeFile));
        }

        public static void WaitUntil(Func<bool> condition, int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException();
                Thread.Sleep(50);
            }
        }

        public PGHost PG(string stageID)
        {
            return FormMain.ConnManager.DicPGHost[stageID];
        }

        public void Dispose()
        {
            UiThread.Invoke(Form.Close);
            Bench.Dispose();
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
