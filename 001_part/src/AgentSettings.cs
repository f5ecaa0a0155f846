using CalabashIni;
using GalriVia;

/// <summary>
/// 版本信息和更新检查地址；更新地址读自设置文件 [update] 节（默认为空），代码中未出现的值留空
/// </summary>
public class AgentSettings
{
    public static string Version = "";  // 版本号
    public static string VersionDate = ""; // 版本日期
    public static int int_0 = 0;        // 版本号数值

    /// <summary>
    /// 不检查更新
    /// </summary>
    public static bool SkipUpdateCheck = false;

    /// <summary>
    /// Static initializer: the file is read once, when the class is first used, so later edits to
    /// it are seen only after a restart.
    /// </summary>
    public static string UpdateUrl = new IniFile(BGM.Setting.IniPath).ReadString(Encrypt.TEXT("update"), Encrypt.TEXT("url"), "", "UTF-8");
    public static string WhiteLabelUpdateUrl = new IniFile(BGM.Setting.IniPath).ReadString(Encrypt.TEXT("update"), Encrypt.TEXT("whiteLabelUrl"), "", "UTF-8");
}
