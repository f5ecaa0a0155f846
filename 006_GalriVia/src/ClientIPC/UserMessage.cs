/*
 * Two small payloads: SettingMessage carries only a creation stamp, and SocketPortMessage passes a
 * port number along with one.
 */
namespace GalriVia.ClientIPC
{
    public class SettingMessage
    {
        public string MessageType = "SettingMessage";
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        public SettingMessage(long timeStamp)
        {
            this.TimeStamp = timeStamp;
        }
    }

    public class SocketPortMessage
    {
        public string MessageType = "SocketPortMessage";
        /// <summary>
        /// Stays -1 only when the caller passes -1; the constructor writes whatever port it
        /// receives, with no range check.
        /// </summary>
        public int port = -1;
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        public SocketPortMessage(int port, long timeStamp)
        {
            this.port = port;
            this.TimeStamp = timeStamp;
        }
    }
}
