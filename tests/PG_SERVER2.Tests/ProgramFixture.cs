using System;
using System.IO;
using System.Linq;
using System.Threading;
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
        public readonly FormMain Form;
        public static readonly string RecipeFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mtp", "EXAMPLE", "EXAMPLE.xmlRecipe");

        public ProgramFixture()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Bench = new BenchProcess(AppDomain.CurrentDomain.BaseDirectory);
            Form = new FormMain();
            Form.StartUp();
            WaitUntil(() => FormMain.ConnManger.DicPGHost.Count == 2 && FormMain.ConnManger.DicPGHost.Values.All(p => p.bConnect), 20000);
            FormMain.ConnManger.Download(RecipeFile);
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
            return FormMain.ConnManger.DicPGHost[stageID];
        }

        public void Dispose()
        {
            Form.ShutDown();
            Form.Dispose();
            Bench.Dispose();
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
