/*
 * Pairs a status code with the platform information obtained for gifts; the platform reference is
 * stored as passed and may be null.
 */
using System;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 获取到礼物信息时传的参数
    /// </summary>
    public class GettedGiftEventArgs : EventArgs
    {
        /// <summary>
        /// 状态码
        /// </summary>
        public int code;

        public Platform.PlatformInfo platform;

        public GettedGiftEventArgs(int code, Platform.PlatformInfo platform)
        {
            this.code = code;
            this.platform = platform;
        }
    }
}
