/*
 * Starts the bench under mono as a child process on a work folder, queues each line it prints, and
 * returns from construction only once the bench prints its EQ listening line. Tests then send it
 * lines through Command and poll its output with WaitFor. Tests run one at a time for the whole
 * assembly.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// The bench (stubs/Bench) run as its own process in a work folder; its printed lines are kept
    /// </summary>
    public sealed class BenchProcess : IDisposable
    {
        readonly Process process;
        public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

        public BenchProcess(string workDir)
        {
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bench.exe") + "\" \"" + workDir + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            // Runs on the process's output reader thread; a null Data marks the end of the output
            // and is not queued.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) Lines.Enqueue(e.Data); };
            process.BeginOutputReadLine();
            WaitFor(l => l.StartsWith("EQ listening"), 20000);
        }

        public void Command(string line)
        {
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
        }

        /// <summary>
        /// Waits for a printed line that matches, counting only lines printed from now on when fromNow
        /// </summary>
        public string WaitFor(Func<string, bool> match, int timeoutMs, int skip = 0)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end)
            {
                // skip drops that many of the earliest lines, so passing an earlier Lines.Count
                // looks only at lines printed since then; the queue is polled every 50 ms until
                // the deadline, then a TimeoutException is thrown.
                string line = Lines.Skip(skip).FirstOrDefault(match);
                if (line != null)
                    return line;
                Thread.Sleep(50);
            }
            throw new TimeoutException("bench printed no matching line");
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when the process has already exited, and that
            // case is ignored.
            try { process.Kill(); } catch (InvalidOperationException) { }
            process.Dispose();
        }
    }
}
