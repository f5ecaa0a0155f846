/*
 * Carries one log entry as a code, a log type and text. The constructor always marks the data type
 * as text and leaves RawData null. Generate turns a JSON string back into an instance or returns
 * null.
 */
using System;
using static GalriVia.Log;
using Newtonsoft.Json;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 日志传的参数
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        /// <summary>
        /// 状态码
        /// </summary>
        public int code;
        /// <summary>
        /// 字符串数据
        /// </summary>
        public string stringData;
        /// <summary>
        /// 二进制数据
        /// </summary>
        public byte[] RawData;
        /// <summary>
        /// 数据类型
        /// </summary>
        public EventDataType type;
        /// <summary>
        /// 日志类型
        /// </summary>
        public LogType logtype;

        public LogEventArgs(int code, LogType logtype, string stringData)
        {
            this.logtype = logtype;
            // Text is the only data type this constructor produces, so readers use stringData and
            // can ignore RawData.
            this.type = EventDataType.Text;
            this.code = code;
            this.stringData = stringData;
        }

        /// <summary>
        /// 通过json构造实例化未免太浪费资源，但是考虑到很少有爷碰这种错误，因此是可行的。
        /// 如果考虑资源，可以考虑不要传json对象过来，因为C#调用方法时不可以直接读取首个参数，因此没法传为一个匿名类型
        /// </summary>
        public static LogEventArgs Generate(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                var sr = new System.IO.StringReader(json);
                // Json.NET has only the parameterized constructor to use and matches JSON
                // properties to its parameters; any parse failure returns null.
                var result = serializer.Deserialize(new JsonTextReader(sr), typeof(LogEventArgs));

                return result as LogEventArgs;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
