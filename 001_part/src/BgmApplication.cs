/*
 * Starts the WPF app as a single console instance. On startup it takes a named mutex and looks for
 * a window that is already open with the shared caption. If one exists, it writes arguments 1 to 3
 * into a randomly numbered shared memory block, sends that number to the running window and exits.
 * Otherwise it opens MainWindow and starts the agent.
 */
using GalriVia;
using GalriVia.Agent;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

public class BgmApplication : Application
{
    /// <summary>
    /// Held only while OnStartup runs; the finally block releases it and sets it back to null.
    /// </summary>
    private static System.Threading.Mutex mutex;

    /// <summary>
    /// 控制台窗口的标题：MainWindow 用它作标题，再次启动时按它查找已运行的窗口
    /// </summary>
    public static readonly string Caption = Encrypt.TEXT("小葫芦BGM插件控制台");

    private bool contentLoaded;

    [DllImport("User32.dll", EntryPoint = "SendMessage")]
    private static extern int SendMessage(int hWnd, int msg, int wParam, int lParam);

    [DllImport("User32.dll", EntryPoint = "FindWindow")]
    private static extern int FindWindow(string lpClassName, string lpWindowName);

    public BgmApplication()
    {
        // Registered in the constructor, so exceptions on the UI thread are caught from startup
        // onward.
        Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(OnDispatcherUnhandledException);
    }

    private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        Log.Write($"{e.Exception.Message}{Environment.NewLine}{e.Exception.StackTrace}", Log.LogType.Error);
        // Marking the exception handled keeps the application running after it has been logged.
        e.Handled = true;
    }

    protected override void OnStartup(StartupEventArgs e)
    {
        bool createdNew = false;
        try
        {
            // createdNew is false when another process already owns a mutex with this name; this
            // copy then kills itself in the else branch.
            mutex = new System.Threading.Mutex(true, "Calabash.BGM", out createdNew);
            if (createdNew)
            {
                Random random = new Random();

                // 检查是否重复启动
                int runningWindow = FindWindow(null, Caption);
                // A handoff needs both a window with the caption and a running process named BGM.
                if (runningWindow > 0 && SysCtrl.IsProcessRunning("BGM"))
                {
                    string text = "";
                    int blockNumber = random.Next(int.MaxValue);
                    // Args[0] is not forwarded. For example, arguments a,b,c,d send "b,c,d". With
                    // fewer than four arguments nothing is sent, but this copy still exits.
                    if (e.Args.Count() >= 4)
                    {
                        text = $"{e.Args[1]},{e.Args[2]},{e.Args[3]}";
                        ShareMemory channel = new ShareMemory();
                        // The block name embeds the random number, for example 42 gives BGM42, and
                        // SendMessage below passes that same number as lParam.
                        channel.Init($"BGM{blockNumber}", 1024L, "");
                        byte[] bytes = System.Text.Encoding.Default.GetBytes(text + Encrypt.TEXT("\0"));
                        channel.Write(bytes, 0, bytes.Length);
                        SendMessage(runningWindow, 1040, 0, blockNumber);
                    }
                    Current.Shutdown();
                    Environment.Exit(0);
                    return;
                }

                MainWindow window = new MainWindow(e.Args);
                MainWindow = window;
                window.Show();
                // The agent starts only after the window is shown.
                AgentBLL.StartAgent("0", 11, Encrypt.TEXT("BGM"), "null", AgentSettings.Version);
            }
            else
            {
                SysCtrl.KillSelf();
            }
        }
        catch (Exception ex)
        {
            // Startup errors are shown in a message box instead of being written to the log.
            MessageBox.Show(ex.ToString());
        }
        finally
        {
            // The mutex is released only when this copy created and owns it, because ReleaseMutex
            // throws otherwise. It is released and closed once startup finishes, so it guards only
            // the startup step and a later start can create it again and hand off.
            if (mutex != null && createdNew)
            {
                mutex.ReleaseMutex();
                mutex.Close();
                mutex = null;
            }
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
        if (contentLoaded)
        {
            return;
        }
        contentLoaded = true;
        Uri resourceLocator = new Uri("/BGM;component/app.xaml", UriKind.Relative);
        LoadComponent(this, resourceLocator);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [global::System.STAThread]
    public static void Main()
    {
        // InitializeComponent loads app.xaml before Run starts the dispatcher, which then calls
        // OnStartup.
        BgmApplication app = new BgmApplication();
        app.InitializeComponent();
        app.Run();
    }
}
