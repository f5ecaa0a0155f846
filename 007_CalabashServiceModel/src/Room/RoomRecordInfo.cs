/*
 * Describes one recording source for a room: primary and backup stream URLs, a quality level,
 * enabled and live flags and a creation timestamp. It round-trips through JSON with ToJson and
 * Generate. Generate returns null for null, empty or malformed input.
 */
using GalriVia;
using Newtonsoft.Json;
using System;
using System.IO;

namespace CalabashServiceModel.Room
{
    public class RoomRecordInfo
    {
        /// <summary>
        /// Quality rises with the value, from Low at 1 to High1080P at 6, so ordered comparisons
        /// work; Unknown at 0 is the default.
        /// </summary>
        public enum Quality
        {
            Unknown = 0, // 未知
            Low = 1, // 流畅
            Mid = 2, // 标清
            Normal = 3, // 高清
            High = 4, // 超高清
            High720P = 5, // 超高清720P
            High1080P = 6, // 超高清1080P
        }
        public string roomTitle;
        public string url;
        public string bakUrl;
        public Quality quality;
        public bool isEnalbed; // 是否启用
        public bool isLive; // 是否有效（在线）
        /// <summary>
        /// Set from DateTimeBLL.CurrentSecondStamp() at construction. Generate keeps the serialized
        /// value, because Json.NET assigns fields that are not constructor parameters after it
        /// calls the constructor.
        /// </summary>
        public long timestamp;

        /// <summary>
        /// isLive and isEnabled default to true when the caller omits them.
        /// </summary>
        public RoomRecordInfo(string url, string bakUrl, Quality quality, string roomTitle, bool isLive = true, bool isEnabled = true)
        {
            this.url = url;
            this.bakUrl = bakUrl;
            this.quality = quality;
            this.isEnalbed = isEnabled;
            this.isLive = isLive;
            this.roomTitle = roomTitle;
            this.timestamp = DateTimeBLL.CurrentSecondStamp();
        }


        /// <summary>
        /// 转换为json
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// 从json转换为
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static RoomRecordInfo Generate(string json)
        {
            // 空检测
            if (string.IsNullOrEmpty(json))
                return null;
            // Any exception during deserialization is swallowed, and the method falls through to
            // return null.
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                StringReader sr = new StringReader(json);
                object o = serializer.Deserialize(new JsonTextReader(sr), typeof(RoomRecordInfo));
                return o as RoomRecordInfo;
            }
            catch (Exception) { }
            return null;
        }
    }
}
