/*
 * Represents a follow event. The constructor copies origin, audience, device and action, and uses
 * the current stamp for any timestamp of zero or below. Output writes the audience name, the
 * action text and a fixed suffix. Generate rebuilds an instance from JSON and yields null on empty
 * input or any parse error.
 */
using GalriVia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CalabashServiceModel.Danmu
{
    /// <summary>
    /// 关注
    /// </summary>
    public class FollowItem : BaseItem
    {
        /// <summary>
        /// 操作
        /// </summary>
        public FollowAction action;
        /// <summary>
        /// 构造方法
        /// </summary>
        public FollowItem(string origin, Audience audience, ClientDevice device, FollowAction action = FollowAction.关注了, long sendTimestamp = -1, long recvTimestamp = -1)
        {
            this.origin = origin;
            this.audience = audience;
            this.device = device;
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

        /// <summary>
        /// 关注动作枚举
        /// </summary>
        public enum FollowAction
        {
            /// <summary>
            /// 非法状态
            /// </summary>
            None = 0,
            关注了 = 1,
            坐着 = 2
        }

        /// <summary>
        /// 获取关注动作名称
        /// </summary>
        public string GetFollowActionString(FollowAction action)
        {
            switch (action)
            {
                case FollowAction.关注了:
                    return Encrypt.TEXT("关注了");
            }
            // Only 关注了 has its own text; None, 坐着 and any other value fall back to Encrypt.TEXT of
            // an empty literal.
            return Encrypt.TEXT("");
        }

        public override string Output()
        {
            if (this.audience == null)
            {
                return "";
            }
            // Unlike the other items, this line carries no role, device or titles: with name A it
            // reads A, then the action text, then 主播.
            return string.Format("{0}{1}主播", this.audience.name, GetFollowActionString(this.action));
        }

        /// <summary>
        /// 通过json构造实例化未免太浪费资源，但是考虑到很少有爷碰这种错误，因此是可行的。
        /// 如果考虑资源，可以考虑不要传json对象过来，因为C#调用方法时不可以直接读取首个参数，因此没法传为一个匿名类型
        /// </summary>
        public static FollowItem Generate(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                var sr = new System.IO.StringReader(json);
                // FollowItem has no parameterless constructor, so Json.NET goes through the one
                // above, and its timestamp substitution applies to parsed input as well.
                var result = serializer.Deserialize(new JsonTextReader(sr), typeof(FollowItem));

                return result as FollowItem;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
