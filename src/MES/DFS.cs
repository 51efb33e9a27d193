/*
 * Declares fixed-size layouts of a DFS result reply for exchange with unmanaged code. One record
 * holds seven 21-character text fields per pattern; the packet holds a 21-character ID followed by
 * exactly four such records. Pack = 1 removes padding, so the managed fields map byte for byte
 * onto the native buffer. The int-taking constructors start every string field as two spaces
 * instead of null.
 */
using System.Runtime.InteropServices;

namespace PG_SERVER2.MES
{
    public class DFS
    {
        public DFS()
        {
        }
        /// <summary>
        /// DFS检测结果
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ONEPattern
        {
            /// <summary>
            /// ByValTStr reserves 21 characters in place, the last one for the terminating null, so
            /// at most 20 characters survive marshaling. With the default ANSI character set each
            /// field is 21 bytes, making a ONEPattern 147 bytes and a PACKET_JNCD 21 + 4 × 147 =
            /// 609 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string chPatternName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string chJUDGE30;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string chJUDGE45;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string chJUDGE60;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string chCIEX;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string chCIEY;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string chLIGHT;

            /// <summary>
            /// x is not read; calling this constructor sets all seven fields to two spaces.
            /// </summary>
            public ONEPattern(int x)
            {
                chPatternName = "  ";
                chJUDGE30 = "  ";
                chJUDGE45 = "  ";
                chJUDGE60 = "  ";
                chCIEX = "  ";
                chCIEY = "  ";
                chLIGHT = "  ";
                int size = Marshal.SizeOf(this);
            }
        }


        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PACKET_JNCD                //DFS 回复结构
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
            public string chGLSID;

            /// <summary>
            /// Marshaled inline as four consecutive ONEPattern records, which is why the
            /// constructor builds exactly four entries to match SizeConst.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
            public ONEPattern[] patterns;

            public PACKET_JNCD(int x)
            {
                chGLSID = "  ";
                patterns = new ONEPattern[] {//pattern 数量
                                new ONEPattern(1),
                                new ONEPattern(1),
                                new ONEPattern(1),
                                new ONEPattern(1)
                            };
                int size = Marshal.SizeOf(this);
            }
        }
    }
}
