namespace GalriVia
{
    /// <summary>
    /// 平台id，数值即 PlatformsMapping 的 Id
    /// </summary>
    public enum PlatformId
    {
        Unknown = 0
    }
}
