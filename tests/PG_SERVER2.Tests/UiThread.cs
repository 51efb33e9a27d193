using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// One UI thread with a message loop for every window of the test run (Mono's WinForms keeps
    /// one loop running well, not several): the program's main window and the tested forms
    /// </summary>
    public static class UiThread
    {
        static readonly Control marshal;

        static UiThread()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            Control c = null;
            Thread thread = new Thread(() =>
            {
                c = new Control();
                c.CreateControl();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            marshal = c;
        }

        public static void Invoke(Action action)
        {
            ExceptionDispatchInfo error = null;
            marshal.Invoke((Action)(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
            }));
            error?.Throw();
        }
    }
}
