using System;
using System.Text;

namespace GalriVia
{
    /// <summary>
    /// 字符串标记：TEXT 标出代码向读者隐藏的字符串，原样返回；另有 Base64 编解码
    /// </summary>
    public class Encrypt
    {
        public static string TEXT(string text)
        {
            return text;
        }

        public static string ToBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string FromBase64(string text)
        {
            // Throws FormatException on text that is not valid Base64.
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
