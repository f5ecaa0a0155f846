namespace GalriVia.Login
{
    /// <summary>
    /// 登录结果回调
    /// </summary>
    public delegate void LoginHandler(object sender, LoginEventArgs e);
}
