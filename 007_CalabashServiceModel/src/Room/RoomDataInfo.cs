/*
 * Snapshot of room counters: follow count, viewer count and a price value, stamped at construction
 * by DateTimeBLL.CurrentSecondStamp rather than by the caller.
 */
using GalriVia;

namespace CalabashServiceModel.Room
{
    /// <summary>
    /// 房间数据信息
    /// </summary>
    public class RoomDataInfo
    {
        public long follow;
        public long viewer;
        public double price;
        public long timestamp;

        public RoomDataInfo(long follow, long viewer, double price)
        {
            this.follow = follow;
            this.viewer = viewer;
            this.price = price;
            this.timestamp = DateTimeBLL.CurrentSecondStamp();
        }
    }
}
