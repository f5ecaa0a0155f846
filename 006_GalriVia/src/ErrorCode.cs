using System.Collections.Generic;

namespace GalriVia
{
    /// <summary>
    /// 错误码表
    /// </summary>
    public class ErrorCode
    {
        /// <summary>
        /// Keyed by error code. It starts empty, and indexing an absent code throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<int, ErrorInfo> dictionary = new Dictionary<int, ErrorInfo>();

        public class ErrorInfo
        {
            public enum TipType
            {
                Prompt,
                NeedInform,
                PopTip
            }

            public TipType tipType;
            public string message;

            public ErrorInfo(TipType tipType, string message)
            {
                this.tipType = tipType;
                this.message = message;
            }
        }
    }
}
