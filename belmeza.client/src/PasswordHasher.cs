/*
 * Hashes text with MD5 over its UTF-8 bytes and gives 32 lowercase hex digits; strhash returns
 * exactly what GetMD5 returns.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace belmeza.client
{
    public class PasswordHasher
    {
        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 text.
        /// </summary>
        public static string GetMD5(string s)
        {
            using (var md5 = MD5.Create())
            {
                // BitConverter writes the bytes as dash-separated uppercase pairs, hence the
                // Replace and lowercasing.
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(s))).Replace("-", "").ToLowerInvariant();
            }
        }

        public static string strhash(string s)
        {
            return GetMD5(s);
        }
    }
}
