namespace GalriVia.Pipe
{
    /// <summary>
    /// 消息接口
    /// </summary>
    public interface IMessage
    {
    }
}
