using System;
using System.Security.Cryptography;
using System.Text;

namespace GalriVia
{
    /// <summary>
    /// MD5 摘要
    /// </summary>
    public class MD5String
    {
        /// <summary>
        /// UTF-8 文本的 MD5，小写十六进制
        /// </summary>
        public static string GetMD5String(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
