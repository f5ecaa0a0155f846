/*
 * Defines two heartbeat payload shapes: HeartbeatMessage carries a fixed type tag, an action, the
 * client ID and a millisecond creation stamp, while HeartbeatMessage2 names a plugin and a
 * business and carries a stamp counted in seconds.
 */
using System;

namespace GalriVia.ClientIPC
{
    /// <summary>
    /// 心跳消息
    /// </summary>
    public class HeartbeatMessage
    {
        /// <summary>
        /// Fixed tag equal to the class name; the constructor never sets it, so it keeps this text
        /// unless a caller overwrites it.
        /// </summary>
        public string MessageType = "HeartbeatMessage";
        /// <summary>
        /// 客户端ID
        /// </summary>
        public int ClientId = -1;
        public ActionType Action;
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        public HeartbeatMessage(ActionType action, int clientId, long timeStamp)
        {
            this.Action = action;
            this.ClientId = clientId;
            this.TimeStamp = timeStamp;
        }
    }

    /// <summary>
    /// Pc端软件在线检测心跳包
    /// </summary>
    public class HeartbeatMessage2
    {
        /// <summary>
        /// Read-only property with no setter, so every instance reports the same "HeartbeatRequest"
        /// text.
        /// </summary>
        public string Type
        {
            get
            {
                return "HeartbeatRequest";
            }
        }
        /// <summary>
        /// 该请求源插件的Id
        /// </summary>
        public string PluginId { get; set; }
        /// <summary>
        /// 该请求所属业务的Id(如果该插件有多个业务，需要以此来区分)
        /// </summary>
        public string BusinessId { get; set; }
        /// <summary>
        /// 当前距离某个基准值的Unix时间戳(秒级)，用于保障请求合法性
        /// </summary>
        public int SecondStamp { get; set; }
    }
}
