/*
 * Launches agent_update.exe from the agent folder beside the program on a background worker,
 * passing the room and plugin details as one quoted command line, then starts a Check2 check of
 * type shagent. StartAgent runs Startup, which returns as soon as the worker is queued, and then
 * calls CheckToService, so the check can begin before the helper process exists. When the launch
 * worker finishes, a second worker sleeps for fifteen minutes and then kills the agent_update and
 * agent_update.vshost processes by name.
 */
using System;

using System.Linq;
using System.ComponentModel;
using System.Threading;


namespace GalriVia.Agent
{
    /// <summary>
    /// 点击图标启动直播间需要的agent服务
    /// </summary>
    public class AgentBLL
    {
        

        /// <summary>
        /// 启动agent的入口
        /// </summary>
        /// <param name="platformIndex">平台序号</param>
        /// <param name="pluginId">插件ID</param>
        /// <param name="pluginName">插件名称</param>
        /// <param name="roomName">房间名称</param>
        /// <param name="pluginVersion">插件版本</param>
        /// 
        public static void StartAgent(string platformIndex,int pluginId, string pluginName, string roomName, string pluginVersion)
        {
       
            Startup(platformIndex, pluginId, pluginName, roomName, pluginVersion);
            
            CheckToService();
        }

        private static void Startup(string platformIndex, int pluginId, string pluginName, string roomName, string pluginVersion)
        {
            //传进来的操作
            var bw = new BackgroundWorker();

            bw.DoWork += (sender, e) => 
            { 
                Network.MyAddressIP();

                int time = DateTimeBLL.CurrentSecondStamp();
                // An empty or null room name is sent as the literal text null, so the helper
                // always receives nine positional arguments.
                roomName = string.IsNullOrEmpty(roomName) ? "null" : roomName;

                string executePath = System.IO.Path.Combine(DirectoryBLL.CurrentDirectory, "agent", "agent_update.exe");
                string executeDir = System.IO.Path.Combine(DirectoryBLL.CurrentDirectory, "agent");

                // If the helper is absent nothing is launched, but RunWorkerCompleted still fires,
                // so the kill timer below is armed either way.
                if (FileIO.ExistFile(executePath))
                {
                    // The order is platform, plugin id, version, room, plugin name, two null
                    // placeholders, the second timestamp, and one more null; only the caller's
                    // strings are quoted.
                    string args = string.Join(" ", QuoteArgument(platformIndex), pluginId.ToString(), QuoteArgument(pluginVersion),
                        QuoteArgument(roomName), QuoteArgument(pluginName),
                        "null", "null", time.ToString(), "null");
                    SysCtrl.StartAppUseShellExecute(executeDir, "agent_update.exe", args);
                }
            };
            bw.RunWorkerCompleted += (sender, e) => 
            {

               BackgroundWorker bgTaskkill = new BackgroundWorker();
                bgTaskkill.DoWork += (o, dw) => 
                {
                    // 900000 ms is 15 minutes; when it elapses the agent processes are killed
                    // whether or not they have finished.
                    Thread.Sleep(900000);
                };
                bgTaskkill.RunWorkerCompleted += (o, rct) => 
                {
                    SysCtrl.TaskkillByProcessName("agent_update");
                    SysCtrl.TaskkillByProcessName("agent_update.vshost");

                    
                };
                bgTaskkill.RunWorkerAsync();
                
            
            };
            bw.RunWorkerAsync();
            


        }

        /// <summary>
        /// Wraps a value in double quotes for a Windows command line. For example, a"b becomes
        /// "a\"b", C:\dir\ becomes "C:\dir\\", and null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // Backslashes before a quote or the closing quote are doubled, so each stays literal.
            string escaped = System.Text.RegularExpressions.Regex.Replace(value ?? "", @"(\\*)""", "$1$1\\\"");
            escaped = System.Text.RegularExpressions.Regex.Replace(escaped, @"(\\+)\z", "$1$1");
            return "\"" + escaped + "\"";
        }

        private static void CheckToService()
        {
            var check = new Check2();
            check.start(0, Check2.Type.shagent, 1, "", "", "", "");
        }

    }
}
