/*
 * Keeps a room's header, a rolling history of statistics samples and a list of recording sources,
 * and raises OnRefreshedRoomDataInfo after each new sample. A sample arrives either complete or as
 * a bare viewer count, which inherits follow and price from the latest sample. Both paths cap the
 * history the same way. Both fire the event synchronously after the sample is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalabashServiceModel.Room
{
    /// <summary>
    /// 房间信息类
    /// </summary>
    public class RoomInfo
    {
        public RoomHeadInfo headInfo; // 头部信息
        public List<RoomDataInfo> dataInfo; // 统计数据列表
        public List<RoomRecordInfo> recordInfo; // 录像信息列表
        public bool allowRefreshRoomData;  // 自动刷新统计数据
        public int refreshRoomDataInteval;  // 刷新统计数据间隔
        public event EventHandler<CalabashServiceModel.EventHandlerArgs.RefreshRoomDataEventArgs> OnRefreshedRoomDataInfo; // 当刷新后的信息回调

        public RoomInfo(string name = "", string oriUrl = "")
        {
            // 初始化 RoomInfo
            headInfo = new RoomHeadInfo(name, oriUrl);
            dataInfo = new List<RoomDataInfo>();
            recordInfo = new List<RoomRecordInfo>();
        }

        /// <summary>
        /// 刷新房间数据统计
        /// </summary>
        /// <param name="info"></param>
        public void RefreshRoomData(RoomDataInfo info)
        {
            // A null sample is ignored and raises no event.
            if (info == null)
                return;
            
            if (this.dataInfo == null)
                this.dataInfo = new List<RoomDataInfo>();
            // The cap is checked before adding. At 10001 entries the oldest 5000 are dropped,
            // leaving 5001, and the add makes 5002, so the list never exceeds 10001 entries.
            if (this.dataInfo.Count > 10000) // 当统计数据条目超过1万时
                this.dataInfo.RemoveRange(0, 5000); // 删除最早的5000条数据
            this.dataInfo.Add(info); // 添加统计数据
            // Handlers run on the caller's thread after the sample is already in dataInfo, so
            // GetLastRoomData called inside a handler returns this sample.
            if (OnRefreshedRoomDataInfo != null)
                OnRefreshedRoomDataInfo(this, new EventHandlerArgs.RefreshRoomDataEventArgs(0, info));
        }

        /// <summary>
        /// 刷新房间数据统计
        /// </summary>
        /// <param name="viewers"></param>
        public void RefreshRoomData(long viewers)
        {
            if (this.dataInfo == null)
                this.dataInfo = new List<RoomDataInfo>();
            // 获取一条上一条统计信息，使用上一条的 followers 和 price 属性
            RoomDataInfo roomDataInfo = GetLastRoomData();
            RoomDataInfo roomDataInfoParam = null;
            if (roomDataInfo == null)
                roomDataInfoParam = new RoomDataInfo(-1, viewers, -1);
            else
                roomDataInfoParam = new RoomDataInfo(roomDataInfo.follow, viewers, roomDataInfo.price);
            if (dataInfo.Count > 10000) // 当统计数据条目超过1万时
                dataInfo.RemoveRange(0, 5000); // 删除最早的5000条数据
            this.dataInfo.Add(roomDataInfoParam); // 添加统计数据
            if (OnRefreshedRoomDataInfo != null)
            {
                OnRefreshedRoomDataInfo(this, new EventHandlerArgs.RefreshRoomDataEventArgs(0, roomDataInfoParam));
            }
        }

        /// <summary>
        /// 获取当前房间的最后一条统计数据
        /// </summary>
        /// <returns></returns>
        public RoomDataInfo GetLastRoomData()
        {
            // Creates the list when it is null, so this returns null only when there are no
            // samples.
            if (this.dataInfo == null)
                this.dataInfo = new List<RoomDataInfo>();
            if (this.dataInfo.Count <= 0)
                return null;
            else
                return dataInfo.ElementAt(dataInfo.Count - 1);
        }
    }
}
