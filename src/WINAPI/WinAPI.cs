using System;
using System.Runtime.InteropServices;

namespace WINAPI
{
    public static class WinAPI
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetLocalTime(ref SYSTEMTIME st);

        /// <summary>
        /// Sets the Windows clock to the local time dt; false when Windows refuses (no right to
        /// change the time). Under Mono on Linux kernel32's SetLocalTime comes from the preloaded
        /// stubs/clockshim, which leaves the clock alone.
        /// </summary>
        public static bool SetSysTime(DateTime dt)
        {
            SYSTEMTIME st = new SYSTEMTIME
            {
                wYear = (ushort)dt.Year,
                wMonth = (ushort)dt.Month,
                wDayOfWeek = (ushort)dt.DayOfWeek,
                wDay = (ushort)dt.Day,
                wHour = (ushort)dt.Hour,
                wMinute = (ushort)dt.Minute,
                wSecond = (ushort)dt.Second,
                wMilliseconds = (ushort)dt.Millisecond
            };
            return SetLocalTime(ref st);
        }
    }
}
