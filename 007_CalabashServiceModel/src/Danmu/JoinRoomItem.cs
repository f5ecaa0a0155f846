/*
 * Represents a viewer entering the room, with an optional entry action and vehicle. The
 * constructor fills the base fields and replaces timestamps of zero or below with the current
 * stamp. Output renders role, device, titles and name, followed by a fixed entered-the-room
 * phrase. The two lookup methods map the declared action and transport members to text. Generate
 * parses JSON through the constructor and returns null on empty input or on any exception.
 */
using GalriVia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CalabashServiceModel.Danmu
{
    /// <summary>
    /// 进入
    /// </summary>
    public class JoinRoomItem : BaseItem
    {
        /// <summary>
        /// 进入动作
        /// </summary>
        public JoinAction action;
        /// <summary>
        /// 交通工具
        /// </summary>
        public JoinTransport transport;
        /// <summary>
        /// 构造方法
        /// 至于为什么没有入场人数这一参数
        /// 是可以阐述的哈~
        /// 因为当观众进场时，webSocket推送了观众信息，进场人数可以由低层维护，还请慢慢查看源码。
        /// </summary>
        public JoinRoomItem(string origin, Audience audience, ClientDevice device, JoinAction action = JoinAction.None, JoinTransport transport = JoinTransport.None, long sendTimestamp = -1, long recvTimestamp = -1)
        {
            this.origin = origin;
            this.audience = audience;
            this.device = device;

            // Action and transport both default to None, so an entry with no extra details needs
            // only origin, audience and device.
            this.action = action;
            this.transport = transport;
            // Zero or a negative value means the caller had no stamp, and
            // DateTimeBLL.CurrentSecondStamp supplies one. Sent and received stamps come from two
            // separate calls.
            if (sendTimestamp <= 0)
            {
                this.sendTimestamp = DateTimeBLL.CurrentSecondStamp();
            }
            else
            {
                this.sendTimestamp = sendTimestamp;
            }
            if (recvTimestamp <= 0)
            {
                this.recvTimestamp = DateTimeBLL.CurrentSecondStamp();
            }
            else
            {
                this.recvTimestamp = recvTimestamp;
            }
            // Replaces the empty list the base constructor already created; titles have to be
            // added after construction.
            this.danmuTitles = new List<DanmuTitle>();
        }

        /// <summary>
        /// 进入动作
        /// </summary>
        public enum JoinAction
        {
            /// <summary>
            /// 非法动作
            /// </summary>
            None = 0,
            开着 = 1,
            坐着 = 2
        }

        /// <summary>
        /// 交通工具
        /// </summary>
        public enum JoinTransport  
        {
            /// <summary>
            /// 非法操作
            /// </summary>
            None = 0,
            奔驰 = 1,
            宝马 = 2
        }

        /// <summary>
        /// 获取进入动作名称
        /// </summary>
        public string GetJoinActionString(JoinAction action)  
        {
            switch (action)
            {
                case JoinAction.开着:
                    return Encrypt.TEXT("开着");
                case JoinAction.坐着:
                    return Encrypt.TEXT("坐着");
            }
            // None and any undeclared value map to Encrypt.TEXT of an empty literal.
            return Encrypt.TEXT("");
        }

        /// <summary>
        /// 获取交通工具名称
        /// </summary>
        public string GetJoinTransportString(JoinTransport transport)  
        {
            switch (transport)
            {
                case JoinTransport.奔驰:
                    return Encrypt.TEXT("奔驰");
                case JoinTransport.宝马:
                    return Encrypt.TEXT("宝马");
            }
            // Same fallback as the action lookup: only 奔驰 and 宝马 get their own text.
            return Encrypt.TEXT("");
        }

        public override string Output()
        {
            if (this.audience == null)
            {
                return "";
            }
            string roleName = "";
            // Ordinary viewers get no tag; other roles appear as the enum member name in brackets.
            // The device tag follows the same rule for any device except 未知.
            if (this.audience.role != Audience.AudienceRole.观众)
            {
                roleName = string.Format("[{0}]", this.audience.role.ToString());
            }
            string deviceName = "";
            if (this.device != ClientDevice.未知)
            {
                deviceName += string.Format("[{0}]", this.device.ToString());
            }
            string titleNameList = "";
            // Titles are joined with commas. A null entry is skipped, and a title without text
            // shows its level only when that level is above zero.
            foreach (DanmuTitle item in this.danmuTitles)
            {
                if (item == null)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(item.title))
                {
                    if (!string.IsNullOrEmpty(titleNameList))
                    {
                        titleNameList += ",";
                    }
                    titleNameList += item.title;
                }
                else if (item.level > 0)
                {
                    if (!string.IsNullOrEmpty(titleNameList))
                    {
                        titleNameList += ",";
                    }
                    titleNameList += item.level.ToString();
                }
            }
            // Example: a 超管 on iOS with title 贵族 and name B renders as "[超管][iOS]贵族B进入了房间"; action
            // and transport are not part of the line.
            return string.Format("{0}{1}{2}{3}进入了房间", roleName, deviceName, titleNameList, this.audience.name);
        }

        /// <summary>
        /// 通过json构造实例化未免太浪费资源，但是考虑到很少有爷碰这种错误，因此是可行的。
        /// 如果考虑资源，可以考虑不要传json对象过来，因为C#调用方法时不可以直接读取首个参数，因此没法传为一个匿名类型
        /// </summary>
        public static JoinRoomItem Generate(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                var sr = new System.IO.StringReader(json);
                // The only constructor takes parameters, so Json.NET builds the object through it,
                // and the timestamp defaults apply to parsed data as well.
                var result = serializer.Deserialize(new JsonTextReader(sr), typeof(JoinRoomItem));

                return result as JoinRoomItem;
            }
            catch (Exception)
            {                
                return null;
            }
        }
    }
}
