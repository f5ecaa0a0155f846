using System;
using GalriVia.Login.Resp;

namespace GalriVia.Login
{
    /// <summary>
    /// 登录结果
    /// </summary>
    public class LoginEventArgs : EventArgs
    {
        /// <summary>
        /// 登录耗时（毫秒）
        /// </summary>
        public long MillisConsuming { get; set; }

        public LoginInfo LoginInfo { get; set; }

        /// <summary>
        /// 平台账户登录时服务器返回的数据，匿名登录时为空
        /// </summary>
        public WebLoginResponse.Data ResponseData { get; set; }
    }
}
