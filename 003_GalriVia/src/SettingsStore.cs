using System;

/// <summary>
/// Holds connection settings in memory for the life of the process. Nothing here saves them.
/// </summary>
[Obsolete("新方法改用 DialogFactory.Skin")]
public class SettingsStore
{
    private static SettingsStore instance;
    private string serverAddress;
    private string userName;
    private string apiKey;
    private string token;

    public string ServerAddress
    {
        set => this.serverAddress = value;
        get => this.serverAddress;
    }

    public string UserName
    {
        set => this.userName = value;
        get => this.userName;
    }

    public string ApiKey
    {
        set => this.apiKey = value;
        get => this.apiKey;
    }

    public string Token
    {
        set => this.token = value;
        get => this.token;
    }

    /// <summary>
    /// Private so GetInstance is the only way to obtain the object.
    /// </summary>
    private SettingsStore()
    {
    }

    /// <summary>
    /// Creates the single instance on the first call and returns that same instance afterwards.
    /// </summary>
    public static SettingsStore GetInstance()
    {
        if (instance == null)
        {
            instance = new SettingsStore();
        }
        return instance;
    }
}
