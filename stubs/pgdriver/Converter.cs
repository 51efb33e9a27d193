// Stand-in for the PG box vendor driver (pgdriver): struct <-> byte conversion through Marshal.
using System;
using System.Runtime.InteropServices;

namespace pgdriver
{
    public static class Converter
    {
        /// <summary>
        /// The marshalled bytes of a struct (its StructLayout, e.g. Pack=1, decides the layout).
        /// </summary>
        public static byte[] StructToBytes(object structObj)
        {
            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structObj, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        /// <summary>
        /// Reads a struct of size bytes from buf at startIndex.
        /// </summary>
        public static T BytesToStruct<T>(byte[] buf, int size, int startIndex)
        {
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(buf, startIndex, ptr, size);
                return (T)Marshal.PtrToStructure(ptr, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
    }
}
