/*
 * Pairs a status code with a message for the record-address event; the constructor copies both
 * values and does no parsing or validation.
 */
using System;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 获取到录制地址时传的参数
    /// </summary>
    public class GettedRecordUrlEventArgs : EventArgs
    {
        /// <summary>
        /// 状态码
        /// </summary>
        public int code;
        /// <summary>
        /// 消息
        /// </summary>
        public string message;

        public GettedRecordUrlEventArgs(int code, string message)
        {
            this.code = code;
            this.message = message;
        }
    }
}
