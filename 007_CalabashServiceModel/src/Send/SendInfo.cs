/*
 * Bundles what sending needs: a cooldown value, cookies, the sender and extra parameters; the
 * cooldown defaults to 2, and the dictionary and cookies start empty.
 */
using CalabashServiceModel.Danmu;
using System.Collections.Generic;

namespace CalabashServiceModel.Send
{
    /// <summary>
    /// 发送信息
    /// </summary>
    public class SendInfo
    {
        public int cooldown;
        /// <summary>
        /// 发送所需要的cookies
        /// </summary>
        public string cookies;

        /// <summary>
        /// 发送者
        /// </summary>
        public Audience sender;
        /// <summary>
        /// 发送所需的参数
        /// </summary>
        public Dictionary<string, string> needParas;

        public SendInfo(int cooldown=2,Audience sender=null)
        {
            this.cooldown = cooldown;
            if (sender == null)
            {
                // Without a sender, a placeholder Audience with role 其他 is created; its id and
                // name stay null.
                this.sender = new Audience(null, null, Audience.AudienceRole.其他, "");
            }
            else
            {
                this.sender = sender;
            }
            this.needParas = new Dictionary<string, string>();
            this.cookies = "";
        }
    }
}
