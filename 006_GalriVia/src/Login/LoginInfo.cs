namespace GalriVia.Login
{
    /// <summary>
    /// 当前登录信息
    /// </summary>
    public class LoginInfo
    {
        public string UserId { get; set; }

        public string UserName { get; set; }

        public string AccessToken { get; set; }

        /// <summary>
        /// 本机机器码
        /// </summary>
        public string PCID { get; set; }

        /// <summary>
        /// Anonymous logins carry no platform response in LoginEventArgs.ResponseData.
        /// </summary>
        public bool Anonymous { get; set; }
    }
}
