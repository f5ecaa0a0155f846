/*
 * Represents a gift event with a gift description, a count, a combo count and a send action. The
 * constructor fills the base fields and uses the current stamp for timestamps of zero or below.
 * Output joins role, device, titles, sender name, action text, count, the gift's nickname and an
 * optional combo suffix into one line. Generate parses JSON through the constructor and returns
 * null on empty input or any exception.
 */
using CalabashServiceModel.Platform;
using GalriVia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


namespace CalabashServiceModel.Danmu
{
    /// <summary>
    /// 礼物
    /// </summary>
    public class GiftItem : BaseItem
    {
        /// <summary>
        /// 礼物描述
        /// </summary>
        public GiftListItem giftListItem;
        /// <summary>
        /// 数量
        /// </summary>
        public int count;
        /// <summary>
        /// 连击次数
        /// </summary>
        public int combo;
        /// <summary>
        /// 操作类枚举
        /// </summary>
        public SendAction action;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="action">操作类枚举</param>
        /// <param name="giftListItem">礼物描述</param>
        /// <param name="count">数量</param>
        /// <param name="combo">连击次数</param>
        public GiftItem(string origin, Audience audience, ClientDevice device, GiftListItem giftListItem, int count, int combo, SendAction action = SendAction.赠送, long sendTimestamp = -1, long recvTimestamp = -1)
        {
            this.origin = origin;
            this.audience = audience;
            this.device = device;
            // The gift description is stored as given and may be null; Output then returns an
            // empty string.
            this.giftListItem = giftListItem;
            this.count = count;
            this.combo = combo;
            this.action = action;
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
            this.danmuTitles = new List<DanmuTitle>();
        }

        public override string Output()
        {
            string comboNumberString = "";
            // A combo of 0 or 1 adds nothing; a combo of 3 adds " ×3".
            if (this.combo > 1)//连击次数只有大于1才会显示，否则显示后感觉好不记录
            {
                comboNumberString = string.Format(" ×{0}", this.combo);
            }
            // Both the audience and the gift description are required; if either is null, the
            // whole line is empty.
            if (audience != null && giftListItem != null)
            {
                string roleName = "";
                // Non-viewer roles are tagged with the enum member name in brackets, and a device
                // other than 未知 is tagged the same way.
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
                // Builds a comma-separated title list. Null entries are skipped and text titles
                // are used as they are. A title without text adds its level only when that level
                // is above zero.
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
                // Example: viewer A on an unknown device with no titles, count 10, gift nickname G
                // and combo 3 gives A, then the 赠送 text, then "10个G ×3".
                return string.Format("{0}{1}{2}{3}{4}{5}个{6}{7}", roleName, deviceName, titleNameList, this.audience.name, GetSendActionString(this.action), this.count, this.giftListItem.nickname, comboNumberString);
            }
            return "";
        }

        /// <summary>
        /// 收滴类操作枚举
        /// </summary>
        public enum SendAction
        {
            /// <summary>
            /// 非法操作
            /// </summary>
            None = 0,
            /// <summary>
            /// 赠送
            /// </summary>
            赠送 = 1
        }

        /// <summary>
        /// 获取操作名称
        /// </summary>
        public string GetSendActionString(SendAction action)
        {
            switch (action)
            {
                case SendAction.赠送:
                    return Encrypt.TEXT("赠送");
            }
            // The 赠送 text is returned for None and for any other value as well, so every gift line
            // carries that verb.
            return Encrypt.TEXT("赠送");
        }

        /// <summary>
        /// 通过json构造实例化未免太浪费资源，但是考虑到很少有爷碰这种错误，因此是可行的。
        /// 如果考虑资源，可以考虑不要传json对象过来，因为C#调用方法时不可以直接读取首个参数，因此没法传为一个匿名类型
        /// </summary>
        public static GiftItem Generate(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                var sr = new System.IO.StringReader(json);
                // Parse failures are caught and reported as null.
                var result = serializer.Deserialize(new JsonTextReader(sr), typeof(GiftItem));

                return result as GiftItem;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
