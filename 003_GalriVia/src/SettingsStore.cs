using System;

/// <summary>
/// Holds the appearance that the dialogs inherit from the program (icon URI, logo image URI and
/// two colours) in memory for the life of the process. Nothing here saves them.
/// </summary>
[Obsolete("新方法改用 DialogFactory.Skin")]
public class SettingsStore
{
    private static SettingsStore instance;
    private string iconUri;
    private string imageUri;
    private string themeColor;
    private string accentColor;

    public string IconUri
    {
        set => this.iconUri = value;
        get => this.iconUri;
    }

    public string ImageUri
    {
        set => this.imageUri = value;
        get => this.imageUri;
    }

    public string ThemeColor
    {
        set => this.themeColor = value;
        get => this.themeColor;
    }

    public string AccentColor
    {
        set => this.accentColor = value;
        get => this.accentColor;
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
