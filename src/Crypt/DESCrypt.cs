using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Crypt
{
    /// <summary>
    /// DES 加解密: the key (the user name) padded or cut to 8 bytes is both key and IV; the cipher is Base64
    /// </summary>
    public static class DESCrypt
    {
        private static byte[] KeyBytes(string key)
        {
            byte[] k = new byte[8];
            byte[] b = Encoding.UTF8.GetBytes(key ?? "");
            Array.Copy(b, k, Math.Min(8, b.Length));
            return k;
        }

        public static string DecryptDES(string cipher, string key)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (ICryptoTransform t = des.CreateDecryptor(KeyBytes(key), KeyBytes(key)))
            {
                byte[] data = Convert.FromBase64String(cipher);
                return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
