namespace GalriVia.Login
{
    /// <summary>
    /// 登录接口
    /// </summary>
    public interface ILogin
    {
        event LoginHandler OnLoginResp;

        LoginInfo LoginInfo { get; }

        void Login();

        /// <summary>
        /// A caller passing only the token gets type 1.
        /// </summary>
        void Login(string token, int type = 1);
    }
}
