namespace GalriVia.Pipe
{
    /// <summary>
    /// 消息类
    /// </summary>
    public class Message : IMessage
    {
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { set; get; }
        /// <summary>
        /// Content is left null until it is set.
        /// </summary>
        public Message()
        {
        }
    }
}
