/*
 * Runs the control window of a song and lyric display plugin. It reads the current title, lyric,
 * translation and progress from a detected desktop music player, and writes them with font
 * settings into named shared-memory channels for the scene identified by SceneGuid. The
 * constructor parses the launch arguments, opens the channels and starts a usage check.
 * Window_Loaded then starts the 500 ms text pump on a background worker, a silent update check and
 * the tray icon. All threads share the static CurrentSetting, the channel fields and ActiveReader,
 * and the window message hook can switch scenes at run time by closing and reopening every
 * channel. Closing the window only hides it; the process ends through ScheduleExit and
 * ExitApplication, for example once the parent process is gone.
 */
using CalabashFont;
using CalabashIPCServer;
using CalabashPlatformsModel;
using CalabashShareMemory;
using GalriVia;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using GalriVia.Model;
using CalabashDialogV2;
using BGMProtocol;

public partial class MainWindow : Window, System.Windows.Markup.IComponentConnector
{
    /// <summary>
    /// Byte size passed when opening each text, font and capture channel.
    /// </summary>
    public const int BufferSize = 2048;
    /// <summary>
    /// Settings shared by the UI thread and every worker. The window message hook replaces it with
    /// a fresh BGM.Setting when it switches scenes, so code should read it through this field each
    /// time rather than keep a reference.
    /// </summary>
    public static BGM.Setting CurrentSetting = null;
    /// <summary>
    /// Set in the constructor. Static helpers such as HideNewVersionText and ShowNewVersionText,
    /// and the update presenter, reach the window through it.
    /// </summary>
    public static MainWindow Instance = null;
    /// <summary>
    /// Process id from the first launch argument; 0 means no parent is watched, and
    /// WatchParentProcess keeps polling only while it is positive.
    /// </summary>
    private int parentProcessId = 0;
    /// <summary>
    /// Suffix of every channel name, e.g. "T" plus the guid for song channels and "L" plus the guid
    /// for lyric channels, so it must be set before OpenChannels runs.
    /// </summary>
    public string SceneGuid;
    /// <summary>
    /// True while an update result dialog is open; CheckForUpdate returns at once while it is set,
    /// and each dialog's Closing handler clears it.
    /// </summary>
    private bool isUpdateDialogOpen = false;
    /// <summary>
    /// Capture state written to the capture channel, either 0 or 1. It is kept in step with
    /// CurrentSetting.captureEnabled by calling ToggleCapture once at start-up when capture is
    /// already on, once per click of the toggle button and once on exit when capture is on.
    /// </summary>
    private int captureState = 0;
    /// <summary>
    /// The song and lyric channels are opened in text and font pairs by OpenChannels and stay null
    /// until then; the pump and the font handlers skip a channel that is still null.
    /// </summary>
    private ShareMemory songTextChannel;
    private ShareMemory lyricTextChannel;
    private ShareMemory songFontChannel;
    private ShareMemory lyricFontChannel;
    /// <summary>
    /// Carries only the state written by ToggleCapture; null when OpenCaptureChannel's Init fails
    /// or no source name was ever given.
    /// </summary>
    private ShareMemory captureChannel;
    /// <summary>
    /// Started once by StartUsageCheck, with a type chosen from AppOptions.bool_0 and launchMode.
    /// </summary>
    private GalriVia.Check2 usageCheck = new GalriVia.Check2();
    /// <summary>
    /// 1 by default; set to 2 only when the fifth argument is exactly "2".
    /// </summary>
    private int launchMode = 1;
    /// <summary>
    /// Supplies the values of GetPlayerName, GetCurrentTitle, GetArtist and GetAlbum to the pump
    /// and the refresh button; a fresh instance replaces it after a failed refresh.
    /// </summary>
    public MusicWindowFinder Detector = new MusicWindowFinder();
    /// <summary>
    /// Reader for the detected player, chosen by ReadPlayerText from the player name and reused
    /// while that name stays the same; null until a known name is seen, and again after a failed
    /// refresh.
    /// </summary>
    public PlayerBase ActiveReader = null;
    /// <summary>
    /// Limits the FIPS repair in RefreshButton_Click to one prompt and one retry per run.
    /// </summary>
    private bool fipsRepairAttempted = false;
    private Thread parentWatchThread = null;
    /// <summary>
    /// Created by SetupTrayIcon during Window_Loaded; MinimizeToTray and ExitApplication both use
    /// it.
    /// </summary>
    private System.Windows.Forms.NotifyIcon trayIcon;
    [DllImport("user32", EntryPoint = "GetWindowText", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);
    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern IntPtr GetParent(IntPtr hWnd);
    [DllImport("user32.dll")]
    public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint processId);
    [DllImport("user32.dll")]
    public static extern bool IsWindow(IntPtr hWnd);
    [DllImport("kernel32.dll")]
    public static extern void SetLastError(uint errorCode);
    /// <summary>
    /// ReadPlayerText calls this to get the id of the process that owns the player window, and
    /// ActiveReader then attaches to that id.
    /// </summary>
    [DllImport("user32", EntryPoint = "GetWindowThreadProcessId")]
    private static extern int GetWindowProcessId(IntPtr hWnd, out int processId);
    /// <summary>
    /// Built-in font presets; the values 1 to 5 match the FontStyleComboBox indexes that
    /// ApplyFontStyleButton_Click maps to them, and index 0 stands for no preset.
    /// </summary>
    public enum FontPresetStyle
    {
        PinkRed = 1,
        WhiteBlack,
        GreenOutline,
        BlueOutline,
        OrangeOutline
    }

    /// <summary>
    /// Launch arguments by position: 0 is the parent process id, 1 the scene guid, 2 the source
    /// name, 3 the plugin kind as an integer, 4 the launch mode ("2" or anything else), and 5 the
    /// window state (1 normal, 2 minimized, other values leave it unchanged). Missing, null or
    /// empty entries keep their defaults. A non-numeric value at 0, 3 or 5 makes int.Parse throw,
    /// which lands in the catch below and skips the rest of the set-up.
    /// </summary>
    public MainWindow(string[] args)
    {
        this.InitializeComponent();
        this.Title = BgmApplication.Caption;
        // Runs before the try block, so an exception here is not turned into the initialisation
        // error window below.
        new BGMJsonRPC().main(this);
        try
        {
            SettingsStore appearance = SettingsStore.GetInstance();
            appearance.IconUri = GalriVia.Encrypt.TEXT("pack://application:,,,/BGM;component/Images/Logo/logo.ico");
            appearance.ImageUri = GalriVia.Encrypt.TEXT("pack://application:,,,/BGM;component/Images/Logo/logo-small.png");
            appearance.ThemeColor = GalriVia.Encrypt.TEXT("#FF2E9DCD");
            appearance.AccentColor = GalriVia.Encrypt.TEXT("#FF2E9DCD");
            // Instance and CurrentSetting are assigned before anything that reads them, such as
            // OpenChannels and the workers it starts.
            MainWindow.Instance = this;
            MainWindow.CurrentSetting = new BGM.Setting();
            // With AppOptions.bool_0 set, updates come from WhiteLabelUpdateUrl, and the group,
            // update, version-notice and link controls are hidden. The version button then shows
            // an arrow cursor, which matches VersionButton_Click doing nothing in this case.
            if (AppOptions.bool_0)
            {
                AgentSettings.UpdateUrl = AgentSettings.WhiteLabelUpdateUrl;
                this.QqGroupButton.Visibility = Visibility.Hidden;
                this.UpdateCheckText.Visibility = Visibility.Hidden;
                this.NewVersionText.Visibility = Visibility.Hidden;
                this.ObsLinkText.Visibility = Visibility.Hidden;
                this.TutorialLinkText.Visibility = Visibility.Hidden;
                this.SkinLinkText.Visibility = Visibility.Hidden;
                this.VersionButton.Cursor = Cursors.Arrow;
            }
            if (args.Count() > 0 && args[0] != null && !string.IsNullOrEmpty(args[0]))
            {
                // A positive id starts a watcher thread that schedules exit once that process is
                // gone.
                this.parentProcessId = int.Parse(args[0]);
                this.StartParentWatch();
            }
            if (args.Count() > 1 && args[1] != null && !string.IsNullOrEmpty(args[1]))
            {
                // Set before OpenChannels below, which builds every channel name from it.
                this.SceneGuid = args[1];
            }
            string sourceName = "";
            if (args.Count() > 2 && args[2] != null && !string.IsNullOrEmpty(args[2]))
            {
                sourceName = args[2];
            }
            SceneRegistry.PluginKinds.PluginKind pluginKind = SceneRegistry.PluginKinds.PluginKind.Song;
            if (args.Count() > 3 && args[3] != null && !string.IsNullOrEmpty(args[3]))
            {
                // Cast without a range check; the kind stays Song when this argument is absent.
                pluginKind = (SceneRegistry.PluginKinds.PluginKind)int.Parse(args[3]);
            }
            // Does nothing when the source name is empty, leaving every channel null until the
            // window message hook supplies a source.
            this.OpenChannels(sourceName, pluginKind);
            // Read after OpenChannels but before StartUsageCheck, which is where launchMode is
            // used.
            if (args.Length > 4 && args[4] != null && !string.IsNullOrEmpty(args[4]) && args[4].Equals("2"))
            {
                this.launchMode = 2;
            }
            if (args.Count() > 5 && args[5] != null && !string.IsNullOrEmpty(args[5]))
            {
                int windowMode = int.Parse(args[5]);
                if (windowMode == 1)
                {
                    this.WindowState = WindowState.Normal;
                }
                else if (windowMode == 2)
                {
                    this.WindowState = WindowState.Minimized;
                }
            }
            this.VersionButton.Content = string.Format(GalriVia.Encrypt.TEXT("版本号:{0}"), AgentSettings.Version);
            this.StartUsageCheck();
            // A saved enabled state is pushed to the capture channel at start, moving captureState
            // from 0 to 1.
            if (MainWindow.CurrentSetting.captureEnabled)
            {
                this.ToggleCapture();
            }
        }
        catch (Exception ex)
        {
            // Any failure above, including a bad numeric argument, ends set-up here with error
            // 12001; fields already set keep their values.
            new ErrorWindow(12001, GalriVia.Encrypt.TEXT("初始化出错"), ex).Show();
        }
    }

    /// <summary>
    /// Picks the check type from two flags. Launch mode 2 gives 1000 more than mode 1 for the same
    /// AppOptions.bool_0 value: 1062 against 62 with the flag set, and 1011 against 11 without it.
    /// </summary>
    private void StartUsageCheck()
    {
        GalriVia.Check2.Type type;
        if (AppOptions.bool_0 && this.launchMode == 2)
        {
            type = (GalriVia.Check2.Type)1062;
        }
        else
        {
            if (AppOptions.bool_0 && this.launchMode == 1)
            {
                type = (GalriVia.Check2.Type)62;
            }
            else
            {
                if (!AppOptions.bool_0 && this.launchMode == 2)
                {
                    type = (GalriVia.Check2.Type)1011;
                }
                else
                {
                    type = (GalriVia.Check2.Type)11;
                }
            }
        }
        this.usageCheck.start(0, type, AgentSettings.int_0, "", "", "", "");
    }

    /// <summary>
    /// Reopens the song text, song font, lyric text and lyric font channels plus the capture
    /// channel for the current SceneGuid, closing any open ones first. It then records the scene in
    /// CurrentSetting.scenes. pluginKind is only passed on to SceneRegistry; song and lyric
    /// channels are both opened whatever its value. An empty source name makes the whole call do
    /// nothing.
    /// </summary>
    private void OpenChannels(string sourceName, SceneRegistry.PluginKinds.PluginKind pluginKind)
    {
        if (!string.IsNullOrEmpty(sourceName))
        {
            if (this.songTextChannel != null)
            {
                this.songTextChannel.Close();
                this.songTextChannel = null;
            }
            // Song channels use the prefix "T" and lyric channels "L", followed by the guid. A
            // text channel and a font channel share one name and are told apart by ChannelKind.
            this.songTextChannel = ChannelFactory.Open(ChannelFactory.ChannelKind.Text, GalriVia.Encrypt.TEXT("T") + this.SceneGuid, MainWindow.BufferSize);
            // Each channel gets a one-off worker that writes its first content, either a
            // placeholder text or the current font, off the UI thread.
            BackgroundWorker songTextWorker = new BackgroundWorker();
            songTextWorker.DoWork += new DoWorkEventHandler(this.SendSongPlaceholder);
            songTextWorker.RunWorkerAsync();
            if (this.songFontChannel != null)
            {
                this.songFontChannel.Close();
                this.songFontChannel = null;
            }
            this.songFontChannel = ChannelFactory.Open(ChannelFactory.ChannelKind.Font, GalriVia.Encrypt.TEXT("T") + this.SceneGuid, MainWindow.BufferSize);
            BackgroundWorker songFontWorker = new BackgroundWorker();
            songFontWorker.DoWork += new DoWorkEventHandler(this.SendSongFont);
            songFontWorker.RunWorkerAsync();
            if (this.lyricTextChannel != null)
            {
                this.lyricTextChannel.Close();
                this.lyricTextChannel = null;
            }
            this.lyricTextChannel = ChannelFactory.Open(ChannelFactory.ChannelKind.Text, GalriVia.Encrypt.TEXT("L") + this.SceneGuid, MainWindow.BufferSize);
            BackgroundWorker lyricTextWorker = new BackgroundWorker();
            lyricTextWorker.DoWork += new DoWorkEventHandler(this.SendLyricPlaceholder);
            lyricTextWorker.RunWorkerAsync();
            if (this.lyricFontChannel != null)
            {
                this.lyricFontChannel.Close();
                this.lyricFontChannel = null;
            }
            this.lyricFontChannel = ChannelFactory.Open(ChannelFactory.ChannelKind.Font, GalriVia.Encrypt.TEXT("L") + this.SceneGuid, MainWindow.BufferSize);
            BackgroundWorker lyricFontWorker = new BackgroundWorker();
            lyricFontWorker.DoWork += new DoWorkEventHandler(this.SendLyricFont);
            lyricFontWorker.RunWorkerAsync();
            if (this.captureChannel != null)
            {
                this.captureChannel.Close();
                this.captureChannel = null;
            }
            // Null if the capture channel cannot be initialised.
            this.captureChannel = this.OpenCaptureChannel();
            // Passed by ref, so SceneRegistry may assign a new value to the scenes field on
            // CurrentSetting.
            SceneRegistry.AddOrUpdate(ref MainWindow.CurrentSetting.scenes, this.SceneGuid, sourceName, pluginKind);
        }
    }

    /// <summary>
    /// Opens the capture channel under a fixed name plus the scene guid. A negative Init result
    /// counts as failure: the half-opened object is closed and null is returned.
    /// </summary>
    private ShareMemory OpenCaptureChannel()
    {
        ShareMemory channel = new ShareMemory();
        if (channel.Init(GalriVia.Encrypt.TEXT("CalabashBGMLyricCapture"), MainWindow.BufferSize, this.SceneGuid) >= 0)
        {
            return channel;
        }
        channel.Close();
        return null;
    }

    /// <summary>
    /// Runs once the window is shown. The system menu is stripped first, which needs the native
    /// window handle, and saved options then set the radio buttons. The update check and the text
    /// pump start on background workers, and the tray icon is created last.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        this.RemoveSystemMenu(this);
        this.LoadOptions();
        this.UpdatePluginState();
        this.ShowFeatureTip();
        GalriVia.Contact.UpdateQQNumber(this.QqGroupButton, GalriVia.Encrypt.TEXT("交流群: "));
        BackgroundWorker updateWorker = new BackgroundWorker();
        updateWorker.DoWork += new DoWorkEventHandler(this.CheckUpdateSilently);
        updateWorker.RunWorkerAsync();
        this.StartTextPump();
        this.SetupTrayIcon();
    }

    /// <summary>
    /// Cancels every close request and hides to the tray instead, so the process keeps running and
    /// pumping; leaving goes through ExitApplication.
    /// </summary>
    private void Window_Closing(object sender, CancelEventArgs e)
    {
        this.MinimizeToTray();
        e.Cancel = true;
    }

    /// <summary>
    /// Sets the translate-mode and progress radio buttons from CurrentSetting; called on load and
    /// again after a scene switch replaces the settings.
    /// </summary>
    private void LoadOptions()
    {
        this.LoadTranslateMode();
        this.LoadPlayProgress();
    }

    /// <summary>
    /// Starts one PumpPlayerText loop on a background worker; the pump calls this again to restart
    /// itself after a failure.
    /// </summary>
    private void StartTextPump()
    {
        BackgroundWorker pumpWorker = new BackgroundWorker();
        pumpWorker.DoWork += new DoWorkEventHandler(this.PumpPlayerText);
        pumpWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Fills the three refs from the player window, or leaves them untouched when no window is
    /// found. For each of the three player names it knows, an existing reader of the matching type
    /// is kept and otherwise replaced by a new one; any other name keeps the previous reader. With
    /// no reader, only the window title is returned as song text, and the lyric refs stay as
    /// passed.
    /// </summary>
    private void ReadPlayerText(ref string songText, ref string lyricText, ref string translatedText)
    {
        IntPtr mainPlayerHWND = this.Detector.FindPlayerWindow();
        if (mainPlayerHWND == IntPtr.Zero)
        {
        }
        else
        {
            int processId = 0;
            MainWindow.GetWindowProcessId(mainPlayerHWND, out processId);
            string playerName = this.Detector.GetPlayerName();
            string songName = this.Detector.GetCurrentTitle();
            string player;
            if ((player = playerName) != null)
            {
                if (!(player == "酷狗音乐"))
                {
                    if (!(player == "网易云音乐"))
                    {
                        if (player == "QQ音乐")
                        {
                            if (!(this.ActiveReader is QqMusicPlayerReader))
                            {
                                this.ActiveReader = new QqMusicPlayerReader();
                            }
                        }
                    }
                    else if (!(this.ActiveReader is NetEasePlayerReader))
                    {
                        this.ActiveReader = new NetEasePlayerReader();
                    }
                }
                else if (!(this.ActiveReader is LyricSource))
                {
                    this.ActiveReader = new LyricSource();
                }
            }
            if (this.ActiveReader != null)
            {
                // Attached to the current process id every round, so a player restarted under a
                // new id is followed.
                this.ActiveReader.AttachToProcess(processId);
                this.ActiveReader.SetTitle(songName);
                // total and position start at -1, so if the reader leaves them unchanged,
                // FormatProgress adds nothing.
                double total = -1.0;
                double position = -1.0;
                string translation = "";
                string lyric = this.ActiveReader.GetTrackInfo(ref translation, ref total, ref position);
                // The progress suffix follows the title directly, e.g. "Title(01:06/03:35)".
                songText = songName + this.FormatProgress(total, position);
                lyricText = lyric;
                translatedText = translation;
                return;
            }
            songText = songName;
        }
    }

    public void OnPlayerTextChanged(ref string songText, ref string lyricText, ref string translatedText)
    {
    }

    /// <summary>
    /// Builds a "(mm:ss/mm:ss)" suffix of position over length from millisecond values. It returns
    /// an empty string when the length is not positive, the position is negative or progress
    /// display is set to Hide. Example: total 215400 and position 65600 become 215 s and 66 s after
    /// rounding, giving "(01:06/03:35)". Minutes are not wrapped into hours, so 3700 s prints as
    /// "61:40".
    /// </summary>
    public string FormatProgress(double total, double position)
    {
        if (total > 0.0 && position >= 0.0 && MainWindow.CurrentSetting.playProgress != BGM.Setting.PlayProgress.Hide)
        {
            total /= 1000.0;
            position /= 1000.0;
            total = Math.Round(total);
            position = Math.Round(position);
            int totalMinutes = (int)total / 60;
            int totalSeconds = (int)total % 60;
            int positionMinutes = (int)position / 60;
            int positionSeconds = (int)position % 60;
            return string.Format(GalriVia.Encrypt.TEXT("({0:00}:{1:00}/{2:00}:{3:00})"), new object[]
            {
                positionMinutes,
                positionSeconds,
                totalMinutes,
                totalSeconds
            });
        }
        return "";
    }

    /// <summary>
    /// Shows in DetectedPlayerText what the detector currently sees. The radio buttons, not the
    /// saved settings, decide whether progress and translation are added. A non-FIPS exception
    /// resets Detector and ActiveReader, so the next pump round detects from scratch.
    /// </summary>
    private void RefreshButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (this.Detector == null)
            {
                this.Detector = new MusicWindowFinder();
            }
            string playerName = this.Detector.GetPlayerName();
            string songName = this.Detector.GetCurrentTitle();
            string message;
            if (string.IsNullOrEmpty(playerName))
            {
                message = GalriVia.Encrypt.TEXT("未发现播放器, 请先打开播放器后重试");
            }
            else
            {
                if (this.ActiveReader == null)
                {
                    message = string.Format(GalriVia.Encrypt.TEXT("检测到{0}: {1}"), playerName, songName);
                }
                else
                {
                    string translation = "";
                    // These start at 0 rather than -1, so a reader that leaves them unchanged
                    // still yields an empty progress suffix, because total is not positive.
                    double total = 0.0;
                    double position = 0.0;
                    string lyric = this.ActiveReader.GetTrackInfo(ref translation, ref total, ref position);
                    message = string.Format(GalriVia.Encrypt.TEXT("检测到{0}: {1}"), playerName, songName);
                    // IsChecked is a nullable bool; the comparison adds the suffix only when it is
                    // exactly false.
                    if (this.HideProgressRadio.IsChecked == false)
                    {
                        message = string.Format(GalriVia.Encrypt.TEXT("{0}{1}"), message, this.FormatProgress(total, position));
                    }
                    message = string.Format(GalriVia.Encrypt.TEXT("{0} {1}"), message, lyric);
                    if (this.LyricOnlyRadio.IsChecked == false)
                    {
                        message = string.Format(GalriVia.Encrypt.TEXT("{0} {1}"), message, translation);
                    }
                }
            }
            this.DetectedPlayerText.Text = message;
        }
        catch (Exception ex)
        {
            string notFoundText;
            // Matched on the message text, not the exception type.
            if (ex.Message.Contains(GalriVia.Encrypt.TEXT("FIPS")))
            {
                try
                {
                    // The system-wide FIPS policy is changed only when the user agrees to it.
                    if (!this.fipsRepairAttempted && MessageBox.Show(GalriVia.Encrypt.TEXT("系统已启用FIPS加密策略, 是否关闭后重试?"), GalriVia.Encrypt.TEXT("FIPS"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Writes Enabled = 0 under
                        // HKLM\System\CurrentControlSet\Control\Lsa\FipsAlgorithmPolicy. If the
                        // process lacks write access to that key, this throws into the catch
                        // below.
                        RegistryKey localMachine = Registry.LocalMachine;
                        RegistryKey systemKey = localMachine.OpenSubKey(GalriVia.Encrypt.TEXT("System"), true);
                        RegistryKey fipsKey = systemKey.CreateSubKey(GalriVia.Encrypt.TEXT("CurrentControlSet\\Control\\Lsa\\FipsAlgorithmPolicy"));
                        fipsKey.SetValue(GalriVia.Encrypt.TEXT("Enabled"), 0);
                    }
                    // The retry runs once whether or not the user agreed. A FIPS error on that
                    // second pass finds the flag already set and shows error 1908.
                    if (!this.fipsRepairAttempted)
                    {
                        this.fipsRepairAttempted = true;
                        this.RefreshButton_Click(null, null);
                    }
                    else
                    {
                        new ErrorWindow(1908, GalriVia.Encrypt.TEXT("FIPS自动修复失败"), null).Show();
                    }
                    return;
                }
                catch
                {
                    new ErrorWindow(1908, GalriVia.Encrypt.TEXT("FIPS自动修复失败"), null).Show();
                    return;
                }
            }
            // For any other failure, the detector and reader are rebuilt so the pump starts
            // afresh.
            notFoundText = GalriVia.Encrypt.TEXT("未发现播放器, 请先打开播放器后重试");
            this.DetectedPlayerText.Text = notFoundText;
            this.Detector = new MusicWindowFinder();
            this.ActiveReader = null;
        }
    }

    /// <summary>
    /// Installs the message hook once the native window exists; the hook receives the two custom
    /// messages handled in HandleHookMessage.
    /// </summary>
    protected override void OnSourceInitialized(EventArgs e)
    {
        base.OnSourceInitialized(e);
        HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
        if (hwndSource != null)
        {
            hwndSource.AddHook(new HwndSourceHook(this.HandleHookMessage));
        }
    }

    /// <summary>
    /// Message 1040 carries a scene change: lParam gives the name of a 1024-byte shared-memory
    /// block holding "guid,source,kind" text. The same guid reopens channels only when the text
    /// channel for the named kind is still null. A different guid replaces SceneGuid and
    /// CurrentSetting, reloads the options and reopens every channel. Message 1041 only restores
    /// and raises the window.
    /// </summary>
    protected virtual IntPtr HandleHookMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        if (msg == 1040)
        {
            this.Show();
            // Setting Topmost on and then off brings the window to the front without leaving it
            // always on top.
            this.Topmost = true;
            this.Topmost = false;
            ShareMemory messageChannel = new ShareMemory();
            // The block name is "BGM" followed by the decimal value of lParam, e.g. lParam 4242
            // opens "BGM4242".
            messageChannel.Init(GalriVia.Encrypt.TEXT("BGM") + lParam.ToString(), 1024L, "");
            byte[] buffer = new byte[1024];
            messageChannel.Read(ref buffer, 0, 1024);
            messageChannel.Close();
            // Decoded with the default encoding and cut at the first NUL, which ends the sender's
            // string inside the fixed buffer.
            string text = Encoding.Default.GetString(buffer);
            text = text.Substring(0, text.IndexOf('\0'));
            GalriVia.Log.Write("3：收到传递消息消息" + text, GalriVia.Log.LogType.Unknown);
            string[] parts = text.Split(new char[] { ',' });
            // A message with more or fewer than three comma-separated fields is ignored, so a
            // source name containing a comma is rejected.
            if (parts.Count() != 3)
            {
                return IntPtr.Zero;
            }
            string sceneGuid = parts[0];
            GalriVia.Log.Write("收到的sceneGuid为:" + sceneGuid, GalriVia.Log.LogType.Unknown);
            string sourceName = parts[1];
            string kindText = parts[2];
            int kindValue = -1;
            // TryParse writes 0 on failure, so a non-numeric kind becomes 0 and passes; only
            // negative numbers stop here.
            int.TryParse(kindText, out kindValue);
            if (kindValue < 0)
            {
                return IntPtr.Zero;
            }
            SceneRegistry.PluginKinds.PluginKind pluginKind = (SceneRegistry.PluginKinds.PluginKind)kindValue;
            GalriVia.Log.Write("收到的obsPluginType为:" + pluginKind, GalriVia.Log.LogType.Unknown);
            GalriVia.Log.Write("this.sceneGuid:" + this.SceneGuid, GalriVia.Log.LogType.Unknown);
            GalriVia.Log.Write("sceneGuid:" + sceneGuid, GalriVia.Log.LogType.Unknown);
            // Same scene: a missing text channel of the named kind triggers OpenChannels, which
            // then reopens all channels.
            if (this.SceneGuid == sceneGuid)
            {
                if (pluginKind == SceneRegistry.PluginKinds.PluginKind.Song)
                {
                    if (this.songTextChannel == null)
                    {
                        this.OpenChannels(sourceName, pluginKind);
                    }
                }
                else if (pluginKind == SceneRegistry.PluginKinds.PluginKind.Lyric && this.lyricTextChannel == null)
                {
                    this.OpenChannels(sourceName, pluginKind);
                }
            }
            else
            {
                // New scene: CurrentSetting is replaced before the channels reopen, so the font
                // workers started by OpenChannels write fonts from the new object. The four song
                // and lyric channels are closed here, and the capture channel is closed inside
                // OpenChannels.
                this.SceneGuid = sceneGuid;
                GalriVia.Log.Write("sceneGuid不同时，对象的地址" + this.ToString(), GalriVia.Log.LogType.Unknown);
                MainWindow.CurrentSetting = new BGM.Setting();
                this.LoadOptions();
                if (this.songTextChannel != null)
                {
                    this.songTextChannel.Close();
                    this.songTextChannel = null;
                }
                if (this.songFontChannel != null)
                {
                    this.songFontChannel.Close();
                    this.songFontChannel = null;
                }
                if (this.lyricTextChannel != null)
                {
                    this.lyricTextChannel.Close();
                    this.lyricTextChannel = null;
                }
                if (this.lyricFontChannel != null)
                {
                    this.lyricFontChannel.Close();
                    this.lyricFontChannel = null;
                }
                this.OpenChannels(sourceName, pluginKind);
            }
            // Only message 1040 is marked handled, and only when it gets this far; the early
            // returns leave handled false.
            handled = true;
        }
        else if (msg == 1041)
        {
            this.Show();
            this.Activate();
            this.WindowState = WindowState.Normal;
            this.Topmost = true;
            this.Topmost = false;
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// DragMove throws when the left button is no longer down by the time it runs; the empty catch
    /// ignores that.
    /// </summary>
    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        try
        {
            base.DragMove();
        }
        catch
        {
        }
    }

    private void CloseToTrayButton_Click(object sender, RoutedEventArgs e)
    {
        this.MinimizeToTray();
    }

    /// <summary>
    /// Queues ExitApplication on the UI thread, so any thread can call this, including the parent
    /// watcher.
    /// </summary>
    public void ScheduleExit()
    {
        base.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(this.ExitApplication));
    }

    private void MinimizeButton_Click(object sender, RoutedEventArgs e)
    {
        this.WindowState = WindowState.Minimized;
    }

    /// <summary>
    /// Any value outside the three known modes checks the line-break button, while the stored
    /// setting is left as it is.
    /// </summary>
    private void LoadTranslateMode()
    {
        switch (MainWindow.CurrentSetting.translateMode)
        {
            case BGM.Setting.TranslateMode.LyricOnly:
                this.LyricOnlyRadio.IsChecked = true;
                break;
            case BGM.Setting.TranslateMode.SpaceJoin:
                this.SpaceJoinRadio.IsChecked = true;
                break;
            case BGM.Setting.TranslateMode.LineBreakJoin:
                this.LineBreakJoinRadio.IsChecked = true;
                break;
            default:
                this.LineBreakJoinRadio.IsChecked = true;
                break;
        }
    }

    /// <summary>
    /// Any value other than Show checks the hide button.
    /// </summary>
    private void LoadPlayProgress()
    {
        switch (MainWindow.CurrentSetting.playProgress)
        {
            case BGM.Setting.PlayProgress.Hide:
                this.HideProgressRadio.IsChecked = true;
                break;
            case BGM.Setting.PlayProgress.Show:
                this.ShowProgressRadio.IsChecked = true;
                break;
            default:
                this.HideProgressRadio.IsChecked = true;
                break;
        }
    }

    /// <summary>
    /// Each radio handler saves its choice at once; the pump reads translateMode on its next round.
    /// </summary>
    private void LyricOnlyRadio_Click(object sender, RoutedEventArgs e)
    {
        MainWindow.CurrentSetting.translateMode = BGM.Setting.TranslateMode.LyricOnly;
        MainWindow.CurrentSetting.SaveTranslateMode();
    }

    private void SpaceJoinRadio_Click(object sender, RoutedEventArgs e)
    {
        MainWindow.CurrentSetting.translateMode = BGM.Setting.TranslateMode.SpaceJoin;
        MainWindow.CurrentSetting.SaveTranslateMode();
    }

    private void LineBreakJoinRadio_Click(object sender, RoutedEventArgs e)
    {
        MainWindow.CurrentSetting.translateMode = BGM.Setting.TranslateMode.LineBreakJoin;
        MainWindow.CurrentSetting.SaveTranslateMode();
    }

    /// <summary>
    /// Opens the modal font dialog on CurrentSetting.titleFont, then republishes that font to the
    /// song font channel when the channel is open, even if nothing changed. If the JSON before and
    /// after differs, the preset box is reset to index 0, since the font no longer matches a
    /// preset.
    /// </summary>
    private void SongFontButton_Click(object sender, RoutedEventArgs e)
    {
        string before = MainWindow.CurrentSetting.titleFont.ToJson();
        FontSettingsDialog dialog = new FontSettingsDialog(GalriVia.Encrypt.TEXT("title"), MainWindow.CurrentSetting.titleFont, MainWindow.CurrentSetting.iniFile, false);
        dialog.Title = GalriVia.Encrypt.TEXT("字体设置-歌名");
        dialog.TitleTextBlock.Text = dialog.Title;
        dialog.ShowDialog();
        if (this.songFontChannel != null)
        {
            ChannelFactory.WriteFont(this.songFontChannel, new FontPayload(MainWindow.CurrentSetting.titleFont), true);
        }
        string after = MainWindow.CurrentSetting.titleFont.ToJson();
        if (before != after)
        {
            this.FontStyleComboBox.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Same flow as SongFontButton_Click, applied to the lyric font and the lyric font channel.
    /// </summary>
    private void LyricFontButton_Click(object sender, RoutedEventArgs e)
    {
        string before = MainWindow.CurrentSetting.lyricFont.ToJson();
        FontSettingsDialog dialog = new FontSettingsDialog(GalriVia.Encrypt.TEXT("lyric"), MainWindow.CurrentSetting.lyricFont, MainWindow.CurrentSetting.iniFile, false);
        dialog.Title = GalriVia.Encrypt.TEXT("字体设置-歌词");
        dialog.TitleTextBlock.Text = dialog.Title;
        dialog.ShowDialog();
        if (this.lyricFontChannel != null)
        {
            ChannelFactory.WriteFont(this.lyricFontChannel, new FontPayload(MainWindow.CurrentSetting.lyricFont), true);
        }
        string after = MainWindow.CurrentSetting.lyricFont.ToJson();
        if (before != after)
        {
            this.FontStyleComboBox.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Disables the link so it cannot start a second check. It is re-enabled by a result dialog's
    /// Closing handler or by the unknown-error path.
    /// </summary>
    private void UpdateText_MouseDown(object sender, MouseButtonEventArgs e)
    {
        this.UpdateCheckText.IsEnabled = false;
        BackgroundWorker updateWorker = new BackgroundWorker();
        updateWorker.DoWork += new DoWorkEventHandler(this.CheckUpdateManually);
        updateWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Runs on a background worker, so every UI change is queued on the dispatcher. The reply is
    /// split on '^'. Fewer than four fields leaves the code at 0, -1 means up to date, and a
    /// positive code means a newer version, with fields 1 to 3 as version, download link and notes.
    /// Example: "7^2.0^u^n" gives code 7 and an update for version 2.0.
    /// </summary>
    public void CheckForUpdate(bool showResult)
    {
        if (this.isUpdateDialogOpen)
        {
            return;
        }
        // A skipped check reports "up to date" on a manual request and does nothing on a silent
        // one.
        if (AgentSettings.SkipUpdateCheck)
        {
            if (showResult)
            {
                MainWindow.Instance.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(this.ShowNoUpdateDialog));
            }
            return;
        }
        // The new-version marker is hidden before each request, so an old notice does not stay
        // when the new reply differs.
        MainWindow.Instance.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(MainWindow.HideNewVersionText));
        string url = string.Format(GalriVia.Encrypt.TEXT("{0}?code={1}"), AgentSettings.UpdateUrl, AgentSettings.int_0);
        // Sends AgentSettings.int_0 as the code parameter. A reply without '^' yields one field
        // and therefore code 0.
        string response = GalriVia.Contact.HttpGetConnectToServer(url, Encoding.UTF8, "");
        string[] parts = response.Split(new char[]
        {
            '^'
        });
        int code = 0;
        if (parts.Length >= 4)
        {
            int.TryParse(parts[0], out code);
        }
        if (code == -1)
        {
            if (showResult)
            {
                MainWindow.Instance.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(this.ShowLatestVersionDialog));
            }
        }
        else if (code > 0)
        {
            if (showResult)
            {
                // The reply fields are copied into a presenter object because the queued
                // ThreadStart callback takes no arguments.
                UpdateInfoPresenter presenter = new UpdateInfoPresenter();
                presenter.Owner = this;
                presenter.Version = parts[1];
                presenter.DownloadUrl = parts[2];
                presenter.UpdateNotes = parts[3];
                MainWindow.Instance.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(presenter.ShowUpdateDialog));
            }
            else
            {
                MainWindow.Instance.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(MainWindow.ShowNewVersionText));
            }
        }
        else if (showResult)
        {
            MainWindow.Instance.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                GalriVia.Error.ShowError(GalriVia.Encrypt.TEXT("未知错误"));
                this.UpdateCheckText.IsEnabled = true;
            }));
        }
    }

    /// <summary>
    /// A plain Thread is a foreground thread by default, so it can keep the process alive until
    /// WatchParentProcess returns.
    /// </summary>
    private void StartParentWatch()
    {
        this.parentWatchThread = new Thread(new ParameterizedThreadStart(this.WatchParentProcess));
        this.parentWatchThread.Start(this.parentProcessId);
    }

    /// <summary>
    /// Polls every 3 seconds while parentProcessId is positive. Process.GetProcessById throws once
    /// no process has that id, and the catch then schedules exit.
    /// </summary>
    private void WatchParentProcess(object state)
    {
        if (!(this.parentProcessId > 0))
        {
            return;
        }
        try
        {
            while (this.parentProcessId > 0)
            {
                Process parentProcess = Process.GetProcessById(this.parentProcessId);
                if (parentProcess == null)
                {
                    this.ScheduleExit();
                    break;
                }
                Thread.Sleep(3000);
            }
        }
        catch (Exception)
        {
            this.ScheduleExit();
        }
    }

    /// <summary>
    /// Shows the about window on every mouse-down, whatever AppOptions.bool_0 is. The group entry
    /// falls back to AppOptions.QqGroup when Contact.qqNumber is empty.
    /// </summary>
    private void VersionButton_MouseDown(object sender, MouseButtonEventArgs e)
    {
        new AboutWindow().SetProduct(AppOptions.ProductName).SetDescription(AppOptions.Description).SetVersion(AgentSettings.Version).SetVersionDate(AgentSettings.VersionDate).SetCopyright(AppOptions.Copyright).SetSite(AppOptions.Website).SetQqGroup(string.IsNullOrEmpty(GalriVia.Contact.qqNumber) ? AppOptions.QqGroup : GalriVia.Contact.qqNumber)
            .Show();
    }

    /// <summary>
    /// Each link handler opens a fixed page in the default browser; if that throws, it shows error
    /// 1104 with the link so the user can open it by hand.
    /// </summary>
    private void ObsLinkText_MouseDown(object sender, MouseButtonEventArgs e)
    {
        string link = GalriVia.Encrypt.TEXT("http://www.songshow.example/article/1306.html");
        try
        {
            GalriVia.Network.OpenSiteByDefaultBrowser(link);
        }
        catch
        {
            new ErrorWindow(1104, GalriVia.Encrypt.TEXT("打开默认浏览器失败, 请手动打开链接") + link, null).Show();
        }
    }

    private void TutorialLinkText_MouseDown(object sender, MouseButtonEventArgs e)
    {
        string link = GalriVia.Encrypt.TEXT("http://www.songshow.example/skill/1357.html");
        try
        {
            GalriVia.Contact.OpenSiteByDefaultBrowser(link);
        }
        catch
        {
            new ErrorWindow(1104, GalriVia.Encrypt.TEXT("打开默认浏览器失败, 请手动打开链接") + link, null).Show();
        }
    }

    private void SkinLinkText_MouseDown(object sender, MouseButtonEventArgs e)
    {
        string link = GalriVia.Encrypt.TEXT("http://www.songshow.example/apps/bgmskin");
        try
        {
            GalriVia.Contact.OpenSiteByDefaultBrowser(link);
        }
        catch
        {
            new ErrorWindow(1104, GalriVia.Encrypt.TEXT("打开默认浏览器失败, 请手动打开链接") + link, null).Show();
        }
    }

    /// <summary>
    /// The progress choice is saved at once; FormatProgress reads playProgress on every call.
    /// </summary>
    private void ShowProgressRadio_Click(object sender, RoutedEventArgs e)
    {
        MainWindow.CurrentSetting.playProgress = BGM.Setting.PlayProgress.Show;
        MainWindow.CurrentSetting.SavePlayProgress();
    }

    private void HideProgressRadio_Click(object sender, RoutedEventArgs e)
    {
        MainWindow.CurrentSetting.playProgress = BGM.Setting.PlayProgress.Hide;
        MainWindow.CurrentSetting.SavePlayProgress();
    }

    /// <summary>
    /// Needs trayIcon from SetupTrayIcon, which Window_Loaded calls. Shows a two-second balloon,
    /// then hides the window.
    /// </summary>
    private void MinimizeToTray()
    {
        this.trayIcon.BalloonTipText = "云雀歌曲显示插件(Bilibili壁纸修改版) 已最小化。";
        this.trayIcon.ShowBalloonTip(2000);
        this.Hide();
    }

    /// <summary>
    /// Builds the tray icon from the embedded resource "BGM.logo.ico". A single click opens the
    /// tray menu and a double click restores the window. Any failure shows error 1108 with the
    /// message and stack trace.
    /// </summary>
    private void SetupTrayIcon()
    {
        try
        {
            this.trayIcon = new System.Windows.Forms.NotifyIcon();
            this.trayIcon.Text = BGM.Setting.TrayText();
            using (Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(GalriVia.Encrypt.TEXT("BGM.logo.ico")))
            {
                this.trayIcon.Icon = new System.Drawing.Icon(iconStream);
            }
            this.trayIcon.Visible = true;
            this.trayIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TrayIcon_MouseClick);
            this.trayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TrayIcon_MouseDoubleClick);
        }
        catch (Exception ex)
        {
            new ErrorWindow(1108, GalriVia.Encrypt.TEXT("托盘按钮显示错误") + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, null).Show();
        }
    }

    /// <summary>
    /// Makes the window visible and shows it in the taskbar again after MinimizeToTray hid it.
    /// </summary>
    private void RestoreFromTray(object sender, EventArgs e)
    {
        this.Visibility = Visibility.Visible;
        this.ShowInTaskbar = true;
        this.Activate();
    }

    private void TrayIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        MainWindow.ShowTrayMenu(true);
    }

    /// <summary>
    /// Places a new tray menu at the cursor. With aboveCursor, its bottom-right corner sits on the
    /// cursor. Otherwise its top-left corner does, flipping left or up when the menu would pass the
    /// right or bottom edge of the primary screen. The cursor position is in screen pixels, so the
    /// menu size is converted to pixels before the arithmetic and the result converted back.
    /// </summary>
    public static void ShowTrayMenu(bool aboveCursor)
    {
        try
        {
            TrayMenuWindow menu = new TrayMenuWindow();
            menu.WindowStartupLocation = WindowStartupLocation.Manual;
            System.Drawing.Point mousePosition = System.Windows.Forms.Control.MousePosition;
            menu.Topmost = true;
            if (aboveCursor)
            {
                menu.Left = GalriVia.BitmapBLL.ConvertPixelsToDIPixels(mousePosition.X - GalriVia.BitmapBLL.ConvertDIPixelsToPixels(menu.Width));
                menu.Top = GalriVia.BitmapBLL.ConvertPixelsToDIPixels(mousePosition.Y - GalriVia.BitmapBLL.ConvertDIPixelsToPixels(menu.Height));
            }
            else
            {
                menu.Left = GalriVia.BitmapBLL.ConvertPixelsToDIPixels(mousePosition.X);
                menu.Top = GalriVia.BitmapBLL.ConvertPixelsToDIPixels(mousePosition.Y);
                if (GalriVia.BitmapBLL.ConvertPixelsToDIPixels(mousePosition.X + GalriVia.BitmapBLL.ConvertDIPixelsToPixels(menu.Width)) >= GalriVia.BitmapBLL.ConvertPixelsToDIPixels(SystemParameters.PrimaryScreenWidth))
                {
                    menu.Left = GalriVia.BitmapBLL.ConvertPixelsToDIPixels(mousePosition.X - GalriVia.BitmapBLL.ConvertDIPixelsToPixels(menu.Width));
                }
                if (GalriVia.BitmapBLL.ConvertPixelsToDIPixels(mousePosition.Y + GalriVia.BitmapBLL.ConvertDIPixelsToPixels(menu.Height)) >= GalriVia.BitmapBLL.ConvertPixelsToDIPixels(SystemParameters.PrimaryScreenHeight))
                {
                    menu.Top = GalriVia.BitmapBLL.ConvertPixelsToDIPixels(mousePosition.Y - GalriVia.BitmapBLL.ConvertDIPixelsToPixels(menu.Height));
                }
            }
            menu.Show();
        }
        catch (Exception ex)
        {
            new ErrorWindow(1107, GalriVia.Encrypt.TEXT("托盘列表显示错误") + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, null).Show();
        }
    }

    /// <summary>
    /// Index 0 means no preset and only shows a prompt. The title font is applied without a message
    /// and the lyric font with one, so each click shows a single success dialog.
    /// </summary>
    private void ApplyFontStyleButton_Click(object sender, RoutedEventArgs e)
    {
        switch (this.FontStyleComboBox.SelectedIndex)
        {
            case 1:
                this.ApplyFontPreset(MainWindow.CurrentSetting.titleFont, MainWindow.FontPresetStyle.PinkRed, false);
                this.ApplyFontPreset(MainWindow.CurrentSetting.lyricFont, MainWindow.FontPresetStyle.PinkRed, true);
                break;
            case 2:
                this.ApplyFontPreset(MainWindow.CurrentSetting.titleFont, MainWindow.FontPresetStyle.WhiteBlack, false);
                this.ApplyFontPreset(MainWindow.CurrentSetting.lyricFont, MainWindow.FontPresetStyle.WhiteBlack, true);
                break;
            case 3:
                this.ApplyFontPreset(MainWindow.CurrentSetting.titleFont, MainWindow.FontPresetStyle.GreenOutline, false);
                this.ApplyFontPreset(MainWindow.CurrentSetting.lyricFont, MainWindow.FontPresetStyle.GreenOutline, true);
                break;
            case 4:
                this.ApplyFontPreset(MainWindow.CurrentSetting.titleFont, MainWindow.FontPresetStyle.BlueOutline, false);
                this.ApplyFontPreset(MainWindow.CurrentSetting.lyricFont, MainWindow.FontPresetStyle.BlueOutline, true);
                break;
            case 5:
                this.ApplyFontPreset(MainWindow.CurrentSetting.titleFont, MainWindow.FontPresetStyle.OrangeOutline, false);
                this.ApplyFontPreset(MainWindow.CurrentSetting.lyricFont, MainWindow.FontPresetStyle.OrangeOutline, true);
                break;
            default:
                new MessageDialog().SetTitle(GalriVia.Encrypt.TEXT("应用字体样式")).SetMessage(GalriVia.Encrypt.TEXT("请选择字体样式后重试"))
                    .ShowDialog();
                break;
        }
    }

    /// <summary>
    /// Overwrites every display field of fontSetting with a preset. All five presets share the
    /// layout values and differ only in text and outline colour. Each colour takes RGB values plus
    /// an integer holding the same colour with red in the lowest byte, e.g. 255,60,60 gives
    /// 0x3C3CFF = 3947775. A null font or an unknown preset shows error 12012 instead.
    /// </summary>
    private void ApplyFontPreset(FontSetting fontSetting, MainWindow.FontPresetStyle preset, bool showResult = true)
    {
        bool applied = false;
        if (fontSetting != null)
        {

            switch (preset)
            {
                case MainWindow.FontPresetStyle.PinkRed:
                    fontSetting.wpfFont.Family = new FontFamily(GalriVia.Encrypt.TEXT("Microsoft Yahei"));
                    fontSetting.wpfFont.Weight = FontWeights.Normal;
                    fontSetting.wpfFont.Style = FontStyles.Normal;
                    fontSetting.fontColor = new WpfColor(Color.FromRgb(255, 238, 238), 15658751);
                    fontSetting.textOpacity = 100;
                    fontSetting.underline = false;
                    fontSetting.vertical = false;
                    fontSetting.isBackgroundColor = false;
                    fontSetting.backgroundColor = new WpfColor(Color.FromRgb(192, 192, 192), 12632256);
                    fontSetting.backgroundOpacity = 100;
                    fontSetting.useOutline = true;
                    fontSetting.outlineColor = new WpfColor(Color.FromRgb(255, 60, 60), 3947775);
                    fontSetting.outlineSize = 2;
                    fontSetting.outlineOpacity = 100;
                    fontSetting.useTextExtents = false;
                    fontSetting.wrap = false;
                    fontSetting.scrollMode = false;
                    applied = true;
                    break;
                case MainWindow.FontPresetStyle.WhiteBlack:
                    fontSetting.wpfFont.Family = new FontFamily(GalriVia.Encrypt.TEXT("Microsoft Yahei"));
                    fontSetting.wpfFont.Weight = FontWeights.Normal;
                    fontSetting.wpfFont.Style = FontStyles.Normal;
                    fontSetting.fontColor = new WpfColor(Color.FromRgb(255, 255, 255), 16777215);
                    fontSetting.textOpacity = 100;
                    fontSetting.underline = false;
                    fontSetting.vertical = false;
                    fontSetting.isBackgroundColor = false;
                    fontSetting.backgroundColor = new WpfColor(Color.FromRgb(192, 192, 192), 12632256);
                    fontSetting.backgroundOpacity = 100;
                    fontSetting.useOutline = true;
                    fontSetting.outlineColor = new WpfColor(Color.FromRgb(40, 40, 40), 2631720);
                    fontSetting.outlineSize = 2;
                    fontSetting.outlineOpacity = 100;
                    fontSetting.useTextExtents = false;
                    fontSetting.wrap = false;
                    fontSetting.scrollMode = false;
                    applied = true;
                    break;
                case MainWindow.FontPresetStyle.GreenOutline:
                    fontSetting.wpfFont.Family = new FontFamily(GalriVia.Encrypt.TEXT("Microsoft Yahei"));
                    fontSetting.wpfFont.Weight = FontWeights.Normal;
                    fontSetting.wpfFont.Style = FontStyles.Normal;
                    fontSetting.fontColor = new WpfColor(Color.FromRgb(223, 255, 223), 14680031);
                    fontSetting.textOpacity = 100;
                    fontSetting.underline = false;
                    fontSetting.vertical = false;
                    fontSetting.isBackgroundColor = false;
                    fontSetting.backgroundColor = new WpfColor(Color.FromRgb(192, 192, 192), 12632256);
                    fontSetting.backgroundOpacity = 100;
                    fontSetting.useOutline = true;
                    fontSetting.outlineColor = new WpfColor(Color.FromRgb(0, 155, 0), 39680);
                    fontSetting.outlineSize = 2;
                    fontSetting.outlineOpacity = 100;
                    fontSetting.useTextExtents = false;
                    fontSetting.wrap = false;
                    fontSetting.scrollMode = false;
                    applied = true;
                    break;
                case MainWindow.FontPresetStyle.BlueOutline:
                    fontSetting.wpfFont.Family = new FontFamily(GalriVia.Encrypt.TEXT("Microsoft Yahei"));
                    fontSetting.wpfFont.Weight = FontWeights.Normal;
                    fontSetting.wpfFont.Style = FontStyles.Normal;
                    fontSetting.fontColor = new WpfColor(Color.FromRgb(225, 240, 255), 16773345);
                    fontSetting.textOpacity = 100;
                    fontSetting.underline = false;
                    fontSetting.vertical = false;
                    fontSetting.isBackgroundColor = false;
                    fontSetting.backgroundColor = new WpfColor(Color.FromRgb(192, 192, 192), 12632256);
                    fontSetting.backgroundOpacity = 100;
                    fontSetting.useOutline = true;
                    fontSetting.outlineColor = new WpfColor(Color.FromRgb(0, 103, 206), 13526784);
                    fontSetting.outlineSize = 2;
                    fontSetting.outlineOpacity = 100;
                    fontSetting.useTextExtents = false;
                    fontSetting.wrap = false;
                    fontSetting.scrollMode = false;
                    applied = true;
                    break;
                case MainWindow.FontPresetStyle.OrangeOutline:
                    fontSetting.wpfFont.Family = new FontFamily(GalriVia.Encrypt.TEXT("Microsoft Yahei"));
                    fontSetting.wpfFont.Weight = FontWeights.Normal;
                    fontSetting.wpfFont.Style = FontStyles.Normal;
                    fontSetting.fontColor = new WpfColor(Color.FromRgb(255, 240, 225), 14807295);
                    fontSetting.textOpacity = 100;
                    fontSetting.underline = false;
                    fontSetting.vertical = false;
                    fontSetting.isBackgroundColor = false;
                    fontSetting.backgroundColor = new WpfColor(Color.FromRgb(192, 192, 192), 12632256);
                    fontSetting.backgroundOpacity = 100;
                    fontSetting.useOutline = true;
                    fontSetting.outlineColor = new WpfColor(Color.FromRgb(202, 101, 0), 26058);
                    fontSetting.outlineSize = 2;
                    fontSetting.outlineOpacity = 100;
                    fontSetting.useTextExtents = false;
                    fontSetting.wrap = false;
                    fontSetting.scrollMode = false;
                    applied = true;
                    break;
            }
        }
        if (applied)
        {
            // Saved to the same ini file the font dialogs use, before being published.
            fontSetting.Save(MainWindow.CurrentSetting.iniFile);
            // Reference comparison: only the very object held in CurrentSetting.titleFont or
            // lyricFont is sent to a channel; any other FontSetting is saved but not published.
            if (fontSetting == MainWindow.CurrentSetting.titleFont && this.songFontChannel != null)
            {
                ChannelFactory.WriteFont(this.songFontChannel, new FontPayload(MainWindow.CurrentSetting.titleFont), true);
            }
            if (fontSetting == MainWindow.CurrentSetting.lyricFont && this.lyricFontChannel != null)
            {
                ChannelFactory.WriteFont(this.lyricFontChannel, new FontPayload(MainWindow.CurrentSetting.lyricFont), true);
            }
            if (showResult)
            {
                new MessageDialog().SetTitle(GalriVia.Encrypt.TEXT("应用字体样式")).SetMessage(GalriVia.Encrypt.TEXT("应用字体样式成功"))
                    .ShowDialog();
            }
        }
        else
        {
            new ErrorWindow(12012, GalriVia.Encrypt.TEXT("应用字体样式失败"), null).Show();
        }
    }

    /// <summary>
    /// Reacts only when AppOptions.bool_0 is not set; in that mode the constructor gave the button
    /// an arrow cursor.
    /// </summary>
    private void VersionButton_Click(object sender, RoutedEventArgs e)
    {
        if (!AppOptions.bool_0)
        {
            new AboutWindow().SetProduct(AppOptions.ProductName).SetDescription(AppOptions.Description).SetVersion(AgentSettings.Version).SetVersionDate(AgentSettings.VersionDate).SetCopyright(AppOptions.Copyright).SetSite(AppOptions.Website).SetQqGroup(string.IsNullOrEmpty(GalriVia.Contact.qqNumber) ? AppOptions.QqGroup : GalriVia.Contact.qqNumber)
                .Show();
        }
    }

    /// <summary>
    /// Opens Contact.qqLink in the default browser; on failure, error 1104 shows the link for
    /// manual use.
    /// </summary>
    private void QqGroupButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            GalriVia.Contact.OpenSiteByDefaultBrowser(GalriVia.Contact.qqLink);
        }
        catch
        {
            new ErrorWindow(1104, GalriVia.Encrypt.TEXT("自动打开QQ群失败，请手动添加群") + GalriVia.Contact.qqLink, null).Show();
        }
    }

    private void ReservedButton_Click(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// On first use, shows a usage tip, clearing and saving its flag before showing it. It then
    /// flips captureEnabled, saves it, updates the controls and writes the new state to the capture
    /// channel. The tip is modeless, so the toggle happens while it is still open.
    /// </summary>
    private void PluginToggleButton_Click(object sender, RoutedEventArgs e)
    {
        if (MainWindow.CurrentSetting.captureTipPending)
        {
            MainWindow.CurrentSetting.captureTipPending = false;
            MainWindow.CurrentSetting.SaveCaptureTip();
            string text = GalriVia.Encrypt.TEXT("1.请打开音乐播放器（支持网易、酷狗），并开启播放器的桌面歌词；") + Environment.NewLine;
            text += GalriVia.Encrypt.TEXT("2.请使用OBS Studio推流直播，在来源中添加“云雀桌面歌词显示”；") + Environment.NewLine;
            text += GalriVia.Encrypt.TEXT("3.在播放器开始播放音乐，即可直播；") + Environment.NewLine;
            text += GalriVia.Encrypt.TEXT("4.歌词样式请直接在音乐播放器上设置，插件会实时响应。");
            MessageDialog tipDialog = new MessageDialog().SetTitle(GalriVia.Encrypt.TEXT("提示")).SetMessage(text);
            tipDialog.Width = 400.0;
            tipDialog.Height = 195.0;
            tipDialog.Show();
        }
        MainWindow.CurrentSetting.captureEnabled = !MainWindow.CurrentSetting.captureEnabled;
        MainWindow.CurrentSetting.SaveCapture();
        this.UpdatePluginState();
        this.ToggleCapture();
    }

    /// <summary>
    /// FindResource throws if "ButtonStyle_on" or "ButtonStyle_off" is missing. The style,
    /// translate, progress and preset controls are enabled only while capture is off.
    /// </summary>
    private void UpdatePluginState()
    {
        this.PluginToggleButton.Style = this.FindResource(MainWindow.CurrentSetting.captureEnabled ? "ButtonStyle_on" : "ButtonStyle_off") as Style;
        this.StyleOptionsPanel.IsEnabled = !MainWindow.CurrentSetting.captureEnabled;
        this.TranslateModePanel.IsEnabled = !MainWindow.CurrentSetting.captureEnabled;
        this.PlayProgressPanel.IsEnabled = !MainWindow.CurrentSetting.captureEnabled;
        this.FontStyleComboBox.IsEnabled = !MainWindow.CurrentSetting.captureEnabled;
        this.ApplyFontStyleButton.IsEnabled = !MainWindow.CurrentSetting.captureEnabled;
    }

    /// <summary>
    /// Flips captureState between 0 and 1 and writes it to the capture channel: from 0, the
    /// increment gives 1 and 1 % 2 is 1; from 1, it gives 2 and 2 % 2 is 0.
    /// </summary>
    private void ToggleCapture()
    {
        this.captureState = ++this.captureState % 2;
        ChannelFactory.WriteState(this.captureChannel, this.captureState, true);
    }

    /// <summary>
    /// First-run notice; the flag is cleared and saved before the dialog opens, so the notice is
    /// not shown again.
    /// </summary>
    private void ShowFeatureTip()
    {
        if (MainWindow.CurrentSetting.featureTipPending)
        {
            MainWindow.CurrentSetting.featureTipPending = false;
            MainWindow.CurrentSetting.SaveFeatureTip();
            string text = GalriVia.Encrypt.TEXT("新增“桌面歌词模式”，可将网易、酷狗两款音乐播放器的桌面歌词直接显示到直播画面，美观又方便。") + Environment.NewLine;
            text += GalriVia.Encrypt.TEXT("使用方法如下：") + Environment.NewLine;
            text += GalriVia.Encrypt.TEXT("1.打开音乐播放器，并开启播放器的桌面歌词；") + Environment.NewLine;
            text += GalriVia.Encrypt.TEXT("2.请使用OBS Studio作为推流工具，并在来源中添加“云雀桌面歌词显示”；") + Environment.NewLine;
            text += GalriVia.Encrypt.TEXT("3.在插件控制台上把模式打开，切换为“ON”；") + Environment.NewLine;
            text += GalriVia.Encrypt.TEXT("4.在播放器中开始播放音乐。");
            MessageDialog tipDialog = new MessageDialog().SetTitle(GalriVia.Encrypt.TEXT("提示")).SetMessage(text);
            tipDialog.Width = 400.0;
            tipDialog.Height = 207.0;
            tipDialog.Show();
        }
    }

    /// <summary>
    /// Removes the system-menu items by index from the last one down, so each removal leaves the
    /// indexes still to be visited unchanged.
    /// </summary>
    private void RemoveSystemMenu(Window window)
    {
        IntPtr handle = new WindowInteropHelper(window).Handle;
        IntPtr menu = WindowCtrl.GetSystemMenu(handle, 0);
        int itemCount = WindowCtrl.GetMenuItemCount(menu);
        for (int i = itemCount - 1; i >= 0; i--)
        {
            WindowCtrl.RemoveMenu(menu, i, 1026);
        }
    }

    /// <summary>
    /// Writes the song placeholder as the first content of a newly opened channel, or empty text
    /// while capture is enabled, as the pump also does.
    /// </summary>
    private void SendSongPlaceholder(object sender, DoWorkEventArgs e)
    {
        string text = GalriVia.Encrypt.TEXT("这里将显示歌名");
        if (MainWindow.CurrentSetting.captureEnabled)
        {
            text = "";
        }
        ChannelFactory.WriteText(this.songTextChannel, text, true);
    }

    /// <summary>
    /// Sends the current title font once, right after the song font channel opens.
    /// </summary>
    private void SendSongFont(object sender, DoWorkEventArgs e)
    {
        ChannelFactory.WriteFont(this.songFontChannel, new FontPayload(MainWindow.CurrentSetting.titleFont), true);
    }

    /// <summary>
    /// Lyric counterpart of SendSongPlaceholder, writing to the lyric text channel.
    /// </summary>
    private void SendLyricPlaceholder(object sender, DoWorkEventArgs e)
    {
        string text = GalriVia.Encrypt.TEXT("这里将显示歌词");
        if (MainWindow.CurrentSetting.captureEnabled)
        {
            text = "";
        }
        ChannelFactory.WriteText(this.lyricTextChannel, text, true);
    }

    /// <summary>
    /// Sends the current lyric font once, right after the lyric font channel opens.
    /// </summary>
    private void SendLyricFont(object sender, DoWorkEventArgs e)
    {
        ChannelFactory.WriteFont(this.lyricFontChannel, new FontPayload(MainWindow.CurrentSetting.lyricFont), true);
    }

    /// <summary>
    /// Worker body for the start-up check; it shows nothing unless a newer version is found, and
    /// then only the new-version marker.
    /// </summary>
    private void CheckUpdateSilently(object sender, DoWorkEventArgs e)
    {
        CheckForUpdate(false);
    }

    /// <summary>
    /// Loops every 500 ms: it reads the player, formats a song line and a lyric line, and writes
    /// each to its channel when that channel is open. Song text becomes a prompt when nothing was
    /// read and no player name is known, or gains "(album/artist)" when both are known, e.g.
    /// "Title(01:06/03:35)(Album/Artist)". Both lines are written empty while capture is enabled.
    /// </summary>
    private void PumpPlayerText(object sender, DoWorkEventArgs e)
    {
        try
        {
            while (true)
            {
                string songText = "";
                string lyricText = "";
                string translatedText = "";
                this.ReadPlayerText(ref songText, ref lyricText, ref translatedText);
                if (this.songTextChannel != null)
                {
                    if (string.IsNullOrEmpty(songText) && this.Detector != null && string.IsNullOrEmpty(this.Detector.GetPlayerName()))
                    {
                        songText = GalriVia.Encrypt.TEXT("请打开支持的播放器, 这里将显示歌名");
                    }
                    else if (this.Detector != null && !string.IsNullOrEmpty(this.Detector.GetArtist()) && !string.IsNullOrEmpty(this.Detector.GetAlbum()))
                    {
                        songText = string.Format(GalriVia.Encrypt.TEXT("{0}({1}/{2})"), songText, this.Detector.GetAlbum(), this.Detector.GetArtist());
                    }
                    if (MainWindow.CurrentSetting.captureEnabled)
                    {
                        songText = "";
                    }
                    ChannelFactory.WriteText(this.songTextChannel, songText, true);
                }
                // Stays empty for a translate mode that none of the branches below match.
                string lyricOutput = "";
                if (MainWindow.CurrentSetting.translateMode == BGM.Setting.TranslateMode.LyricOnly)
                {
                    lyricOutput = lyricText;
                }
                else if (MainWindow.CurrentSetting.translateMode == BGM.Setting.TranslateMode.SpaceJoin)
                {
                    // With one side empty, the other is used alone; with both empty, the join
                    // gives a single space, which the Trim check below still treats as blank.
                    if (string.IsNullOrEmpty(lyricText) && !string.IsNullOrEmpty(translatedText))
                    {
                        lyricOutput = translatedText;
                    }
                    else if (!string.IsNullOrEmpty(lyricText) && string.IsNullOrEmpty(translatedText))
                    {
                        lyricOutput = lyricText;
                    }
                    else
                    {
                        lyricOutput = lyricText + " " + translatedText;
                    }
                }
                else if (MainWindow.CurrentSetting.translateMode == BGM.Setting.TranslateMode.LineBreakJoin)
                {
                    // Same rule joined with a line break; with both empty, this yields only
                    // Environment.NewLine, which the Trim below also treats as blank.
                    if (string.IsNullOrEmpty(lyricText) && !string.IsNullOrEmpty(translatedText))
                    {
                        lyricOutput = translatedText;
                    }
                    else if (!string.IsNullOrEmpty(lyricText) && string.IsNullOrEmpty(translatedText))
                    {
                        lyricOutput = lyricText;
                    }
                    else
                    {
                        lyricOutput = lyricText + Environment.NewLine + translatedText;
                    }
                }
                // The player prompt replaces the lyric only when the joined text is blank after
                // trimming and no player name is known.
                if (this.lyricTextChannel != null)
                {
                    if (string.IsNullOrEmpty(lyricOutput.Trim()) && this.Detector != null && string.IsNullOrEmpty(this.Detector.GetPlayerName()))
                    {
                        lyricOutput = GalriVia.Encrypt.TEXT("请打开支持的播放器, 这里将显示歌词");
                    }
                    if (MainWindow.CurrentSetting.captureEnabled)
                    {
                        lyricOutput = "";
                    }
                    ChannelFactory.WriteText(this.lyricTextChannel, lyricOutput, true);
                }
                // Channel fields are read afresh each round, so a scene switch made on the UI
                // thread takes effect on the next round.
                Thread.Sleep(500);
            }
        }
        catch (Exception)
        {
            // A failed round must not end the updates: the pump starts again after its pause.
            Thread.Sleep(500);
            this.StartTextPump();
        }
    }

    /// <summary>
    /// Turns capture off first when it is on, so the capture channel receives 0 before the process
    /// ends. It then hides the tray icon and kills the process; the catch still kills the process
    /// after showing error 1106.
    /// </summary>
    private void ExitApplication()
    {
        try
        {
            if (MainWindow.CurrentSetting.captureEnabled)
            {
                this.ToggleCapture();
            }
            this.trayIcon.Visible = false;
            GalriVia.SysCtrl.Taskkill();
        }
        catch (Exception ex)
        {
            new ErrorWindow(1106, GalriVia.Encrypt.TEXT("退出系统功能失效") + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, null).Show();
            GalriVia.SysCtrl.Taskkill();
        }
    }

    /// <summary>
    /// Worker body for the manual check started by clicking the update text.
    /// </summary>
    private void CheckUpdateManually(object sender, DoWorkEventArgs e)
    {
        CheckForUpdate(true);
    }

    /// <summary>
    /// Runs on the UI thread through the dispatcher, and ShowDialog blocks here until the dialog
    /// closes. The Closing handler clears isUpdateDialogOpen and re-enables the update text.
    /// </summary>
    private void ShowNoUpdateDialog()
    {
        this.isUpdateDialogOpen = true;
        MessageDialog dialog = new MessageDialog();
        dialog.SetTitle(GalriVia.Encrypt.TEXT("检查更新")).SetMessage(GalriVia.Encrypt.TEXT("恭喜您, 当前已是最新版本"));
        dialog.Closing += delegate (object closingSender, CancelEventArgs closingArgs)
        {
            this.isUpdateDialogOpen = false;
            this.UpdateCheckText.IsEnabled = true;
        };
        dialog.ShowDialog();
    }

    /// <summary>
    /// Static so it can be queued as a ThreadStart; it reaches the window through Instance and does
    /// nothing before Instance is set.
    /// </summary>
    private static void HideNewVersionText()
    {
        if (MainWindow.Instance != null)
        {
            MainWindow.Instance.NewVersionText.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Same dialog as ShowNoUpdateDialog, used when the server answers -1.
    /// </summary>
    private void ShowLatestVersionDialog()
    {
        this.isUpdateDialogOpen = true;
        MessageDialog dialog = new MessageDialog();
        dialog.SetTitle(GalriVia.Encrypt.TEXT("检查更新")).SetMessage(GalriVia.Encrypt.TEXT("恭喜您, 当前已是最新版本"));
        dialog.Closing += delegate (object closingSender, CancelEventArgs closingArgs)
        {
            this.isUpdateDialogOpen = false;
            this.UpdateCheckText.IsEnabled = true;
        };
        dialog.ShowDialog();
    }

    /// <summary>
    /// Counterpart of HideNewVersionText, queued when a silent check finds a newer version.
    /// </summary>
    private static void ShowNewVersionText()
    {
        if (MainWindow.Instance != null)
        {
            MainWindow.Instance.NewVersionText.Visibility = Visibility.Visible;
        }
    }

    private void TrayIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        this.RestoreFromTray(sender, e);
    }

    /// <summary>
    /// Holds the version, link and notes from a server reply so the dialog can be shown later on
    /// the UI thread; Owner gives access to the window's dialog flag and update text.
    /// </summary>
    private sealed class UpdateInfoPresenter
    {
        public string Version;

        public string DownloadUrl;

        public string UpdateNotes;

        public MainWindow Owner;

        /// <summary>
        /// Shows the update dialog modally, then acts on its result: Download launches the default
        /// http handler with the link, Exit schedules application exit, and any other result does
        /// nothing.
        /// </summary>
        public void ShowUpdateDialog()
        {
            this.Owner.isUpdateDialogOpen = true;
            UpdateDialog dialog = new UpdateDialog().SetTitle(GalriVia.Encrypt.TEXT("发现新版本")).SetMessage(this.UpdateNotes + Environment.NewLine + GalriVia.Encrypt.TEXT("版本号:") + this.Version + Environment.NewLine + GalriVia.Encrypt.TEXT("下载地址:") + this.DownloadUrl + Environment.NewLine).SetDownloadUrl(this.DownloadUrl);
            dialog.Closing += delegate (object closingSender, CancelEventArgs closingArgs)
            {
                this.Owner.isUpdateDialogOpen = false;
                this.Owner.UpdateCheckText.IsEnabled = true;
            };
            dialog.ShowDialog();
            if (dialog.GetResult() == UpdateDialog.UpdateDialogResult.Download)
            {
                // Reads the default command for the http scheme and takes the program path out of
                // it. A command starting with a quote keeps everything up to ".exe" plus the
                // closing quote (index + 5), e.g. a quoted C:\B\b.exe followed by arguments gives
                // the quoted path. An unquoted C:\B\b.exe %1 gives C:\B\b.exe (index + 4).
                RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(GalriVia.Encrypt.TEXT("http\\shell\\open\\command\\"));
                string command = registryKey.GetValue("").ToString();
                // Double quotes in the link become %22 and the whole link is wrapped in quotes, so
                // it reaches the browser as one argument.
                string arguments = "\"" + this.DownloadUrl.Replace("\"", "%22") + "\"";
                string fileName = command.Substring(0, command.ToLower().IndexOf(GalriVia.Encrypt.TEXT(".exe")) + 4);
                if (command.StartsWith(GalriVia.Encrypt.TEXT("\"")))
                {
                    fileName = command.Substring(0, command.ToLower().IndexOf(GalriVia.Encrypt.TEXT(".exe")) + 5);
                }
                Process.Start(fileName, arguments);
                return;
            }
            if (dialog.GetResult() == UpdateDialog.UpdateDialogResult.Exit)
            {
                MainWindow.Instance.ScheduleExit();
            }
        }
    }
}
