/*
 * Catalogue of the program's modules as ModuleBlock records, with two lookups. Each property
 * getter builds a new ModuleBlock on every read, so callers can change what they receive without
 * affecting later reads, and two reads compare equal only through ModuleBlock.Equals, which
 * matches on Id. GetModuleBlockByModuleName covers all fifteen blocks. GetModuleBlockByProcessName
 * covers only the eight whose ProcessName holds a non-empty name. Both fall back to Daemon for
 * anything unmatched, so neither returns null.
 */
namespace GalriVia.Model.Protocol
{
    public class ModuleMapping
    {
        //模块属性
        //模块中枢
        public ModuleBlock UpdateController
        {
            get
            {
                // Name and ProcessName differ here, so this block is found by "UpdateController"
                // in one lookup and by "LanlerixServiceUpdate" in the other.
                ModuleBlock block = new ModuleBlock();
                block.Id = 100;
                block.Name = "UpdateController";
                block.Alias = "模块中枢";
                block.ProcessName = "LanlerixServiceUpdate";
                return block;
            }
        }
        //守护进程
        public ModuleBlock Watch
        {
            get
            {
                // Found by "Watch" or by process name "LanlerixWatchService"; Id 101 is the only
                // value Equals and GetHashCode look at.
                ModuleBlock block = new ModuleBlock();
                block.Id = 101;
                block.Name = "Watch";
                block.Alias = "模块守护进程";
                block.ProcessName = "LanlerixWatchService";
                return block;
            }
        }
        //弹幕协议模块
        public ModuleBlock Daemon
        {
            get
            {
                // Both lookups also return this block for any unmatched input, so a Daemon result
                // alone does not prove the input named this module.
                ModuleBlock block = new ModuleBlock();
                block.Id = 110;
                block.Name = "Daemon";
                block.Alias = "弹幕协议模块";
                block.ProcessName = "Lanlerix.Daemon";
                return block;
            }
        }
        //全屏弹幕协议模块
        public ModuleBlock GameCapture
        {
            get
            {
                // The process name keeps its dot, and the process-name switch must match it
                // exactly, case included.
                ModuleBlock block = new ModuleBlock();
                block.Id = 111;
                block.Name = "GameCapture";
                block.Alias = "全屏弹幕协议模块";
                block.ProcessName = "Lanlerix.GameCapture";
                return block;
            }
        }
        //热键中枢
        public ModuleBlock Hot
        {
            get
            {
                // Name and process name are the same string, so either lookup finds this block
                // with "Hot".
                ModuleBlock block = new ModuleBlock();
                block.Id = 112;
                block.Name = "Hot";
                block.Alias = "热键中枢模块";
                block.ProcessName = "Hot";
                return block;
            }
        }
        //WEB积分中枢
        public ModuleBlock AccountFramework
        {
            get
            {
                // As with Hot, one string serves both lookups.
                ModuleBlock block = new ModuleBlock();
                block.Id = 113;
                block.Name = "AccountFramework";
                block.Alias = "积分管理中枢模块";
                block.ProcessName = "AccountFramework";
                return block;
            }
        }
        //CEF47 源解决方案
        public ModuleBlock CEF47
        {
            get
            {
                // This block and the next six have an empty ProcessName and no case in
                // GetModuleBlockByProcessName, so only the module-name lookup reaches them.
                ModuleBlock block = new ModuleBlock();
                block.Id = 114;
                block.Name = "CEF47";
                block.Alias = "CEF浏览器模块";
                block.ProcessName = "";
                return block;
            }
        }
        //BrowserClassic
        public ModuleBlock BrowserClassic
        {
            get
            {
                // Reachable only through GetModuleBlockByModuleName("BrowserClassic").
                ModuleBlock block = new ModuleBlock();
                block.Id = 115;
                block.Name = "BrowserClassic";
                block.Alias = "OBSC浏览器源";
                block.ProcessName = "";
                return block;
            }
        }

        //BrowserStudio
        public ModuleBlock BrowserStudio
        {
            get
            {
                ModuleBlock block = new ModuleBlock();
                block.Id = 116;
                block.Name = "BrowserStudio";
                block.Alias = "OBSS浏览器源";
                block.ProcessName = "";
                return block;
            }
        }

        //中间件
        public ModuleBlock ViewMiddleware
        {
            get
            {
                // One of the eight blocks that both lookups can find, under the same string.
                ModuleBlock block = new ModuleBlock();
                block.Id = 117;
                block.Name = "ViewMiddleware";
                block.Alias = "显示控制中间件";
                block.ProcessName = "ViewMiddleware";
                return block;
            }
        }

        //显示设置插件
        public ModuleBlock ViewProHostPlugin
        {
            get
            {
                // Differs from ViewProHostPlugin_Studio only by name and by Id 118 versus 119;
                // Equals looks at the Id alone.
                ModuleBlock block = new ModuleBlock();
                block.Id = 118;
                block.Name = "ViewProHostPlugin";
                block.Alias = "显示控制插件-Classic";
                block.ProcessName = "";
                return block;
            }
        }

        //显示设置插件
        public ModuleBlock ViewProHostPlugin_Studio
        {
            get
            {
                ModuleBlock block = new ModuleBlock();
                block.Id = 119;
                block.Name = "ViewProHostPlugin_Studio";
                block.Alias = "显示控制插件-Studio";
                block.ProcessName = "";
                return block;
            }
        }

        //显示设置插件环境
        public ModuleBlock ViewProHostEnvir_Classic
        {
            get
            {
                ModuleBlock block = new ModuleBlock();
                block.Id = 120;
                block.Name = "ViewProHostEnvir_Classic";
                block.Alias = "ViewProHost的OBS_Classic环境";
                block.ProcessName = "";
                return block;
            }
        }

        //显示设置插件环境
        public ModuleBlock ViewProHostEnvir_Studio
        {
            get
            {
                ModuleBlock block = new ModuleBlock();
                block.Id = 121;
                block.Name = "ViewProHostEnvir_Studio";
                block.Alias = "ViewProHost的OBS_Studio环境";
                block.ProcessName = "";
                return block;
            }
        }

        //PluginStarter
        public ModuleBlock PluginStarter
        {
            get
            {
                // Last of the fifteen blocks, with the highest Id, 122; its name and process name
                // match.
                ModuleBlock block = new ModuleBlock();
                block.Id = 122;
                block.Name = "PluginStarter";
                block.Alias = "插件启动器";
                block.ProcessName = "PluginStarter";
                return block;
            }
        }

        //根据模块名称获得模块枚举
        public ModuleBlock GetModuleBlockByModuleName(string moduleName) 
        {
            // Every branch, default included, assigns block, so this null is never returned.
            ModuleBlock block = null;

            // The string switch is exact and case-sensitive. Example: "Watch" gives Id 101, while
            // "watch" or null matches no case and takes the default.
            switch (moduleName)
            {
                case "UpdateController":
                    block = UpdateController;
                    break;
                case "Watch":
                    block = Watch;
                    break;
                case "Daemon":
                    block = Daemon;
                    break;
                case "GameCapture":
                    block = GameCapture;
                    break;
                case "Hot":
                    block = Hot;
                    break;
                case "AccountFramework":
                    block = AccountFramework;
                    break;
                case "CEF47":
                    block = CEF47;
                    break;
                case "BrowserClassic":
                    block = BrowserClassic;
                    break;
                case "BrowserStudio":
                    block = BrowserStudio;
                    break;
                case "ViewMiddleware":
                    block = ViewMiddleware;
                    break;
                case "ViewProHostPlugin":
                    block = ViewProHostPlugin;
                    break;
                case "ViewProHostPlugin_Studio":
                    block = ViewProHostPlugin_Studio;
                    break;
                case "ViewProHostEnvir_Classic":
                    block = ViewProHostEnvir_Classic;
                    break;
                case "ViewProHostEnvir_Studio":
                    block = ViewProHostEnvir_Studio;
                    break;
                case "PluginStarter":
                    block = PluginStarter;
                    break;
                // Unknown names fall back to Daemon rather than null, so callers need no null
                // check but cannot tell a miss from a real Daemon.
                default:
                    block = Daemon;
                    break;
            }
            return block;
        }


        //根据进程名称获得模块枚举
        public ModuleBlock GetModuleBlockByProcessName(string processName)
        {
            ModuleBlock block = null;

            // Round-trip example: the ProcessName of GetModuleBlockByModuleName("Watch") is
            // "LanlerixWatchService", which maps back to Id 101 here. The seven blocks without a
            // case here come back as Daemon, Id 110.
            switch (processName)
            {
                case "LanlerixServiceUpdate":
                    block = UpdateController;
                    break;
                case "LanlerixWatchService":
                    block = Watch;
                    break;
                case "Lanlerix.Daemon":
                    block = Daemon;
                    break;
                case "Lanlerix.GameCapture":
                    block = GameCapture;
                    break;
                case "Hot":
                    block = Hot;
                    break;
                case "AccountFramework":
                    block = AccountFramework;
                    break;
                case "ViewMiddleware":
                    block = ViewMiddleware;
                    break;
                case "PluginStarter":
                    block = PluginStarter;
                    break;
                // This is the same Daemon fallback as the module-name lookup, and a null input
                // takes it too.
                default:
                    block = Daemon;
                    break;
            }
            return block;
        }
    }
}
