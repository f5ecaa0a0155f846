/*
 * Reports the outcome of sending a message: a status code, a message text and the SendInfo that
 * was sent; the constructor copies all three without checks.
 */
using CalabashServiceModel.Send;
using System;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 发送信息时传的参数
    /// </summary>
    public class SendEventArgs : EventArgs
    {
        /// <summary>
        /// 状态码
        /// </summary>
        public int code;
        /// <summary>
        /// 消息
        /// </summary>
        public string message;
        /// <summary>
        /// 要发送的信息
        /// </summary>
        public SendInfo sendInfo;

        public SendEventArgs(int code,string message,SendInfo sendInfo)
        {
            this.code = code;
            this.message = message;
            this.sendInfo = sendInfo;
        }
    }
}
