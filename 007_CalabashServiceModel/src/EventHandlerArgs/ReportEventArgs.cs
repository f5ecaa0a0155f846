/*
 * Wraps one string to be reported, created either directly or from JSON through Generate.
 */
using System;
using Newtonsoft.Json;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 上报时传的参数
    /// </summary>
    public class ReportEventArgs : EventArgs
    {
        /// <summary>
        /// 字符串数据
        /// </summary>
        public string stringData;

        /// <summary>
        /// The string is stored as given; null is accepted.
        /// </summary>
        public ReportEventArgs(string stringData)
        {
            this.stringData = stringData;
        }

        /// <summary>
        /// 通过json构造实例化未免太浪费资源，但是考虑到很少有爷碰这种错误，因此是可行的。
        /// 如果考虑资源，可以考虑不要传json对象过来，因为C#调用方法时不可以直接读取首个参数，因此没法传为一个匿名类型
        /// </summary>
        public static ReportEventArgs Generate(string json)
        {
            // Null or empty JSON returns null before any parsing is attempted.
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                var sr = new System.IO.StringReader(json);
                // Json.NET uses the constructor above and passes it the stringData value; parse
                // errors are caught and produce null.
                var result = serializer.Deserialize(new JsonTextReader(sr), typeof(ReportEventArgs));

                return result as ReportEventArgs;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
