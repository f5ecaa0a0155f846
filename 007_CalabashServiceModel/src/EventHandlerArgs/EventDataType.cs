/*
 * Enumerates the kinds of payload an event can carry; Unknown is zero, the default.
 */
using GalriVia;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 事件数据类型
    /// </summary>
    public enum EventDataType
    {
        Unknown = 0,
        Text = 1,
        Binary = 2,
        Danmu = 3,
        DanmuList = 4,
    }
}
