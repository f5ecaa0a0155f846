using System.Diagnostics;
using System.Linq;

namespace GalriVia
{
    /// <summary>
    /// 进程控制
    /// </summary>
    public class SysCtrl
    {
        /// <summary>
        /// 是否有另一个同名进程在运行（不含本进程）
        /// </summary>
        public static bool IsProcessRunning(string name)
        {
            int self = Process.GetCurrentProcess().Id;
            // Our own id is excluded, so a lone instance checking its own name gets false.
            return Process.GetProcessesByName(name).Any(p => p.Id != self);
        }

        public static void KillSelf()
        {
            Process.GetCurrentProcess().Kill();
        }

        public static void Taskkill()
        {
            KillSelf();
        }

        public static void TaskkillByProcessName(string name)
        {
            foreach (Process process in Process.GetProcessesByName(name))
            {
                try
                {
                    // A process that exited or refuses access is skipped so the rest still get
                    // killed.
                    process.Kill();
                }
                catch
                {
                }
            }
        }

        public static void StartAppUseShellExecute(string folder, string file, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(System.IO.Path.Combine(folder, file), args);
            // Relative paths of the started app resolve against its own folder.
            info.WorkingDirectory = folder;
            info.UseShellExecute = true;
            Process.Start(info);
        }
    }
}
