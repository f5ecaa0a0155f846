using GalriVia;

/// <summary>
/// 关于窗口的文字和贴牌开关；代码中未出现的值留空
/// </summary>
public class AppOptions
{
    /// <summary>
    /// 贴牌版：隐藏交流群、更新和教程链接，改用贴牌的更新地址
    /// </summary>
    public static bool bool_0 = false;

    public static string ProductName = Encrypt.TEXT("云雀歌曲显示插件"); // 产品名
    public static string Description = Encrypt.TEXT("歌曲显示插件"); // 描述
    public static string Copyright = ""; // 版权
    public static string Website = Encrypt.TEXT("http://www.songshow.example"); // 网站
    public static string QqGroup = ""; // 交流群
}
