/*
 * Carries a status code and a snapshot of room counters; Generate rebuilds an instance from JSON
 * and returns null for empty input or when parsing throws.
 */
using System;
using Newtonsoft.Json;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 刷新房间数据时传的参数
    /// </summary>
    public class RefreshRoomDataEventArgs : EventArgs
    {
        /// <summary>
        /// 状态码
        /// </summary>
        public int code;

        public Room.RoomDataInfo roomDataInfo;

        public RefreshRoomDataEventArgs(int code, Room.RoomDataInfo info)
        {
            this.code = code;
            this.roomDataInfo = info;
        }

        /// <summary>
        /// 通过json构造实例化未免太浪费资源，但是考虑到很少有爷碰这种错误，因此是可行的。
        /// 如果考虑资源，可以考虑不要传json对象过来，因为C#调用方法时不可以直接读取首个参数，因此没法传为一个匿名类型
        /// </summary>
        public static RefreshRoomDataEventArgs Generate(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                var sr = new System.IO.StringReader(json);
                // No parameterless constructor exists, so Json.NET builds the object through the
                // one above; any exception, including one from a malformed document, yields null.
                var result = serializer.Deserialize(new JsonTextReader(sr), typeof(RefreshRoomDataEventArgs));

                return result as RefreshRoomDataEventArgs;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
