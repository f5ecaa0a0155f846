using GalriVia;
using Newtonsoft.Json;
using System;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 连接失败时传的参数
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// 状态码
        /// </summary>
        public int code;

        public ErrorCode.ErrorInfo errorInfo;

        public Exception exception;

        /// <summary>
        /// Wraps a plain message in a prompt-type ErrorInfo and does not touch the shared ErrorCode
        /// dictionary. The deserializer uses this one, then fills the fields from the JSON.
        /// </summary>
        [JsonConstructor]
        public ErrorEventArgs(int code, string message)
        {
            this.code = code;
            this.errorInfo = new ErrorCode.ErrorInfo(ErrorCode.ErrorInfo.TipType.Prompt, message);
        }

        /// <summary>
        /// Fills the shared ErrorCode dictionary the first time a code is seen. Later calls with
        /// the same code but a different info leave the dictionary entry unchanged, unless it is null.
        /// </summary>
        public ErrorEventArgs(int code, ErrorCode.ErrorInfo info = null, Exception exception = null)
        {
            this.code = code;
            this.errorInfo = info;
            if (this.errorInfo == null)
            {
                try
                {
                    if (ErrorCode.dictionary.ContainsKey(code))
                    {
                        this.errorInfo = ErrorCode.dictionary[code];
                    }
                    else
                    {
                        // Here errorInfo is still null, so a null entry is cached for this code
                        // until a call with a real info replaces it.
                        // Any exception from the dictionary is swallowed and errorInfo stays null.
                        ErrorCode.dictionary.Add(code, this.errorInfo);
                    }
                }
                catch { }
            }
            else
            {
                if (!ErrorCode.dictionary.ContainsKey(code) || ErrorCode.dictionary[code] == null)
                {
                    ErrorCode.dictionary[code] = this.errorInfo;
                }
            }
            this.exception = exception;
        }

        /// <summary>
        /// 通过json构造实例化未免太浪费资源，但是考虑到很少有爷碰这种错误，因此是可行的。
        /// 如果考虑资源，可以考虑不要传json对象过来，因为C#调用方法时不可以直接读取首个参数，因此没法传为一个匿名类型
        /// </summary>
        public static ErrorEventArgs Generate(string json)
        {
            // Null or empty input returns null instead of throwing.
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                var sr = new System.IO.StringReader(json);
                // Any parse failure is caught below and also turns into null.
                var result = serializer.Deserialize(new JsonTextReader(sr), typeof(ErrorEventArgs));

                return result as ErrorEventArgs;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
