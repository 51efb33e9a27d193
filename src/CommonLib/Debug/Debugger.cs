namespace CommonLib.Debug
{
    public static class Debugger
    {
        /// <summary>
        /// True while a debugger is attached to the program.
        /// </summary>
        public static bool isInDebug()
        {
            return System.Diagnostics.Debugger.IsAttached;
        }
    }
}
