using System;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 连接关闭时传的参数
    /// </summary>
    public class CloseEventArgs : EventArgs
    {
        /// <summary>
        /// 状态码
        /// 大于等于100：websocket异常
        /// 小于等于-101：直播平台信息解析异常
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
    }
}
