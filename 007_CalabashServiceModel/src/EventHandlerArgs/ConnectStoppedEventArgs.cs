/*
 * Carries the status code and message of a stopped connection; the constructor stores both as
 * given and checks neither.
 */
using System;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 连接关闭时传的参数
    /// </summary>
    public class ConnectStoppedEventArgs : EventArgs
    {
        /// <summary>
        /// 状态码
        /// 大于等于100：websocket异常
        /// 小于等于-101：直播平台信息解析异常
        /// </summary>
        public int code;
        public string message;

        public ConnectStoppedEventArgs(int code, string message)
        {
            this.code = code;
            this.message = message;
        }
    }
}
