using System;
using System.IO;
using System.Security.Cryptography;

namespace belmeza.client
{
    public class FileHasher
    {
        /// <summary>
        /// Lowercase hex MD5 of the file's bytes.
        /// </summary>
        public static string filehash(string path)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(path))).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
