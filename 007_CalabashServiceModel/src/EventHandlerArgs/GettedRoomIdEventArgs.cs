/*
 * Pairs a status code with the room information that was obtained; the constructor stores the room
 * reference as passed, so the room can be null.
 */
using System;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 获取到房间信息时传的参数
    /// </summary>
    public class GettedRoomIdEventArgs : EventArgs
    {
        /// <summary>
        /// 状态码
        /// </summary>
        public int code;
        /// <summary>
        /// 房间信息
        /// </summary>
        public Room.RoomInfo room;

        public GettedRoomIdEventArgs(int code, Room.RoomInfo room)
        {
            this.code = code;
            this.room = room;
        }
    }
}
