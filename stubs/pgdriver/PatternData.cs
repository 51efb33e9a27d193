// Stand-in for the PG box vendor's driver: the parts of a .pattern file that the driver and
// the box both read. Compiled into pgdriver and, as the same source file, into the bench's PG
// box (stubs/Bench), so both sides parse voltages and compute the recipe CRC the same way.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace pgdriver
{
    internal static class PatternData
    {
        /// <summary>A first line with more fields than this is the new 21-column layout.</summary>
        public const int OldFieldCount = 10;

        /// <summary>
        /// PG_PIN names of the gamma voltage pins, in the order R, G, B. A pin's voltage is its V1
        /// (the DC level of step 1), column 2 in both layouts.
        /// </summary>
        public static readonly string[] RGBPins = { "VR", "VG", "VB" };

        /// <summary>
        /// Reads the R/G/B pin voltages of a .pattern file's text into v[0..2]. Pins that are not
        /// in the file leave their entry as it was. Header lines name no pin and are skipped.
        /// </summary>
        public static void ReadRGBVoltage(string text, float[] v)
        {
            string[] lines = text.Replace("\r", "").Split('\n');
            if (lines.Length == 0) return;
            // New layout: Name,PG_PIN,V1,...  old layout: PG_PIN,Name,V1,...
            int pinCol = lines[0].Split(',').Length > OldFieldCount ? 1 : 0;
            foreach (string line in lines)
            {
                string[] f = line.Split(',');
                if (f.Length < 3) continue;
                string pin = f[pinCol].Trim();
                for (int c = 0; c < RGBPins.Length; c++)
                {
                    if (string.Equals(pin, RGBPins[c], System.StringComparison.OrdinalIgnoreCase)
                        && float.TryParse(f[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float volt))
                    {
                        v[c] = volt;
                    }
                }
            }
        }

        /// <summary>
        /// Recipe CRC: CRC-32 (IEEE) over the patterns in index order, each as its name (UTF-8)
        /// followed by its file bytes.
        /// </summary>
        public static uint RecipeCRC(IEnumerable<KeyValuePair<string, byte[]>> patterns)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var p in patterns)
            {
                crc = Update(crc, Encoding.UTF8.GetBytes(p.Key));
                crc = Update(crc, p.Value);
            }
            return ~crc;
        }

        static uint Update(uint crc, byte[] data)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return crc;
        }

        /// <summary>File bytes read as UTF-8 text (a BOM, if any, is dropped).</summary>
        public static string Text(byte[] bytes)
        {
            using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
