/*
 * Detects CJK ideographs in a string and turns such strings, or file contents, into lowercase hex
 * MD5 digests.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Global
{
    /// <summary>Chinese-name checks and MD5 helpers.</summary>
    public static class GlobalFunction
    {
        public static bool IsContainChinese(string text)
        {
            foreach (char c in text)
            {
                // Only U+4E00 to U+9FA5 count, so Chinese punctuation and ideographs outside that
                // block give false; text must not be null.
                if (c >= '\u4e00' && c <= '\u9fa5')
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetMD5StringWithChinese(string text)
        {
            // Names without such characters come back unchanged, for example "a.png"; all others
            // become 32 hex characters.
            if (!IsContainChinese(text))
            {
                return text;
            }
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        public static string GetMD5HashFromFile(string path)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream file = File.OpenRead(path))
            {
                return ToHex(md5.ComputeHash(file));
            }
        }

        private static string ToHex(byte[] hash)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                // Each byte becomes two lowercase digits, so 0x0A is written "0a" and the 16 MD5
                // bytes give 32 characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
