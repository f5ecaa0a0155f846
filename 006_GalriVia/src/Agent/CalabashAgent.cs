/*
 * Bridges this program to a native agent library through P/Invoke and reports one statistics
 * record to it. Build creates a single shared instance that holds the STATS_PLUGIN data.
 * InitAgentDll then turns that data into an AGENT_PARAM and passes it to InitializeAgentDll
 * together with the init and command delegates. When the library reports initialization through
 * Init with error code 0, SendStatsPluginData2Agent packs the record into a 300-byte buffer and
 * hands it to SendStats2Agent. Its completion arrives in SendStats2AgentCallBack, and both the
 * send result and the completion are written to the console and appended to a log file.
 */
using System;
using System.Linq;
using System.Text;

using System.Runtime.InteropServices;


using GalriVia;


namespace GalriVia.Agent
{
    /// <summary>
    /// Instances come only from Build, since the constructor is private.
    /// </summary>
    public class CalabashAgent
    {
        //c# 封装dll相关回调函数
        //dll初始化回调函数定义
        public delegate void IAgentDllCallBack_init(int error_code, System.IntPtr plugin_id, int start_id, System.IntPtr enity_name);
        //dll收到用户/态客户端发来的命令回调函数定义
        public delegate void IAgentDllCallBack_cmd(ref CMD_HEADER cmdHeader, System.IntPtr cmdBody);
        //dll查询kv回调函数定义
        public delegate void IAgentDllcallback_queryKeyValue(int error_code, int kv_flag, String key, String value);
        //dll启动程序回调函数定义
        public delegate void IAgentDllCallBack_startProcess(int error_code, int entity_id, string param);
        //agent查询状态回调函数定义
        public delegate void IAgentDllCallBack_entityState(int error_code, int entity_id, int entity_state, string param1, int param2);

        /// <summary>
        /// agent发送数据后的回调
        /// </summary>
        /// <param name="stats_seq_id">stats_seq_id</param>
        /// <param name="entity_id">entity_id</param>
        /// <param name="entity_ip">entity_ip</param>
        public delegate void IAgentDllCallBack_SendStats2Agent(int stats_seq_id, int entity_id, int entity_ip);

        /// <summary>
        /// The delegates live in instance fields rather than as temporaries, so the function
        /// pointers handed to native code keep a managed target the garbage collector cannot
        /// reclaim while the instance is referenced.
        /// </summary>
        private IAgentDllCallBack_init _callbackInit;
        private IAgentDllCallBack_cmd _callbackCmd;
        private IAgentDllCallBack_SendStats2Agent _callbackSendStats;

        /// <summary>
        /// Shared instance returned by Build; being held in a static field, it and its delegates
        /// stay referenced for the life of the process.
        /// </summary>
        private static CalabashAgent agent = null;
        /// <summary>
        /// Record supplied at construction. InitAgentDll reads plat_id, plugin_type and param1 from
        /// it, and SendStatsPluginData2Agent serializes it into bytes.
        /// </summary>
        private AgentStruct.STATS_PLUGIN _sp;

        /// <summary>
        /// Every entry point uses the same relative library path and the Cdecl convention; the path
        /// is resolved by the normal Windows DLL search when the first of them is called.
        /// </summary>
        [DllImport("agent_version\\xhl_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int add(int left, int right);

        [DllImport("agent_version\\xhl_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr version();

        /// <summary>
        /// Takes the parameters by reference and receives the two delegates as callbacks;
        /// InitAgentDll returns its int result unchanged.
        /// </summary>
        [DllImport("agent_version\\xhl_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitializeAgentDll(ref AGENT_PARAM agent_param, IAgentDllCallBack_init initCallback, IAgentDllCallBack_cmd cmdCallback);

        [DllImport("agent_version\\xhl_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AckMsgCmd(ref CMD_HEADER cmdHeader, int result, String cmdBody);

        [DllImport("agent_version\\xhl_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int QueryKeyValue(int kv_flag, String key, String param, IAgentDllcallback_queryKeyValue queryKeyValueCallback);

        [DllImport("agent_version\\xhl_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StartProcess(int entity_id, string bin_path, string args, IAgentDllCallBack_startProcess startProcessCallback);

        [DllImport("agent_version\\xhl_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendData2Client(int toId, int msg_id, String data, int data_len);

        [DllImport("agent_version\\xhl_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int QueryEntityState(int entityId, IAgentDllCallBack_entityState entityStateCallback);

        /// <summary>
        /// seq_id is passed by reference so the library can write a value back; the buffer and its
        /// length come from SendStatsPluginData2Agent.
        /// </summary>
        [DllImport("agent_version\\xhl_agent_dll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendStats2Agent(String key, Byte[] data, int data_len, ref int seq_id, IAgentDllCallBack_SendStats2Agent sendStatsCallback);


        /// <summary>
        /// Returns the existing instance once one has been built, so statsPlugin is used only on
        /// the first call and later arguments are ignored.
        /// </summary>
        public static CalabashAgent Build(AgentStruct.STATS_PLUGIN statsPlugin)
        {
            if (agent == null)
            {
                agent = new CalabashAgent(statsPlugin);
            }

            return agent;
        }

        /// <summary>
        /// Wraps Init, Cmd and SendStats2AgentCallBack in delegates before anything reaches the
        /// library, so the fields are set when InitAgentDll and the send use them.
        /// </summary>
        private CalabashAgent(AgentStruct.STATS_PLUGIN statsPlugin)
        {
            this._sp = statsPlugin;
            if (this._callbackInit == null)
            {
                this._callbackInit = new IAgentDllCallBack_init(this.Init);
            }
            if (this._callbackCmd == null)
            {
                this._callbackCmd = new IAgentDllCallBack_cmd(this.Cmd);
            }

            if (this._callbackSendStats == null)
            {
                this._callbackSendStats = new IAgentDllCallBack_SendStats2Agent(SendStats2AgentCallBack);
            }
        }

        /// <summary>
        /// Called by the library after InitializeAgentDll. Any non-zero errorCode stops here and
        /// nothing is sent, while 0 triggers the statistics send.
        /// </summary>
        void Init(int errorCode, System.IntPtr pluginId, int startId, System.IntPtr enityName)
        {
            Int32 i_error_code = (Int32)errorCode;
            if (i_error_code != 0)
            {
                return;
            }
            else
            {
                SendStatsPluginData2Agent();
            }

           
        }

        /// <summary>
        /// Builds the native record byte by byte instead of marshaling the struct. Ints are written
        /// with BitConverter in the machine's byte order and char arrays as UTF-8 bytes at fixed
        /// offsets; bytes a field leaves unfilled stay 0 from the new array.
        /// </summary>
        public void SendStatsPluginData2Agent()
        {
            #region 用数据流变换的方式转换

            #region 将struct转换为[]byte
            // Marshal.SizeOf gives 300 for the packed layout, which is also the length reported to
            // the library.
            Int32 i_size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(AgentStruct.STATS_PLUGIN));
            Byte[] byteArray = new Byte[i_size];
            BytesCopy(ref byteArray, System.BitConverter.GetBytes(_sp.plat_id), 0);
            BytesCopy(ref byteArray, System.BitConverter.GetBytes(_sp.plugin_type), 4);
            // Each UTF-8 encoding must fit its slot: 16 bytes here, 64 for room_id and the three
            // params, and 16 for reserved. ASCII takes one byte per char, other chars take more.
            // For example, plugin_version "1.0.2" fills offsets 8 to 12 and leaves 13 to 23 zero.
            BytesCopy(ref byteArray, System.Text.Encoding.UTF8.GetBytes(_sp.plugin_version), 8);
            BytesCopy(ref byteArray, System.Text.Encoding.UTF8.GetBytes(_sp.room_id), 24);
            BytesCopy(ref byteArray, System.Text.Encoding.UTF8.GetBytes(_sp.param1), 88);
            BytesCopy(ref byteArray, System.Text.Encoding.UTF8.GetBytes(_sp.param2), 152);
            BytesCopy(ref byteArray, System.Text.Encoding.UTF8.GetBytes(_sp.param3), 216);
            // The time slot gets the current second stamp at send time, not the time value stored
            // in _sp.
            BytesCopy(ref byteArray, System.BitConverter.GetBytes(DateTimeBLL.CurrentSecondStamp()), 280);
            BytesCopy(ref byteArray, System.Text.Encoding.UTF8.GetBytes(_sp.reserved), 284);
            #endregion

            Int32 i_seq_id = -1;
            // ret is the library's immediate return value; the completion comes back separately
            // through _callbackSendStats.
            Int32 ret = SendStats2Agent(AgentConfig.SEND_AGENT_KEY, byteArray, i_size, ref i_seq_id, _callbackSendStats);
            string msg = string.Format("[INFO] 数据发送状态： stats = {0}{1}", ret, System.Environment.NewLine);
            Console.WriteLine(msg);
            // The log path is the base folder plus a log subfolder and a file name built from the
            // current stamp; the message is appended, not overwritten.
            FileIO.Write2FileAppend(FileIO.GetBaseFolder() + "\\log\\" + DateTimeBLL.Format2Date(DateTimeBLL.CurrentSecondStamp()) + ".log", msg);
            #endregion
            
     
        }
        void Cmd(ref CMD_HEADER cmdHeader, System.IntPtr cmdBod)
        {
        }

        /// <summary>
        /// Must run after Build; it fills AGENT_PARAM from the stored record and starts the
        /// library, which then reports back through Init.
        /// </summary>
        public int InitAgentDll()
        {
            AGENT_PARAM agent_param = new AGENT_PARAM();
            // plugin_id holds plat_id as decimal text padded with NULs to 32 chars; for example,
            // plat_id 3 gives "3" followed by 31 NULs. client_type is not set and stays 0.
            agent_param.plugin_id = _sp.plat_id.ToString().PadRight(32, '\x0').ToCharArray();
            agent_param.type_id = _sp.plugin_type;
            // plugin_type is passed as the mapping's first argument and plat_id as its second. For
            // example, plugin_type 1002 with plat_id 3 gives 1090, while an unmapped pair gives 0
            // or throws KeyNotFoundException.
            agent_param.entityId = PluginTypeMapping.MappingPluginToTypeId(_sp.plugin_type, _sp.plat_id);
            agent_param.start_id = 0;
            // entity_name is param1's chars joined into a string and NUL-padded; PadRight only
            // lengthens, so a longer param1 keeps its full length.
            agent_param.entity_name = string.Concat<char>(_sp.param1).PadRight(32, '\x0').ToCharArray();
            return InitializeAgentDll(ref agent_param, this._callbackInit, this._callbackCmd);
        }


        /// <summary>
        /// Completion callback for SendStats2Agent; it logs the three values it receives to the
        /// console and to the same log file as the send.
        /// </summary>
        private void SendStats2AgentCallBack(int stats_seq_id, int entity_id, int entity_ip)
        {
            string msg = string.Format("[INFO] 回调返回值： stats_seq_id = {0}, entity_id = {1}, entity_ip = {2}{3}", stats_seq_id, entity_id, entity_ip, System.Environment.NewLine);
            Console.WriteLine(msg);
            FileIO.Write2FileAppend(FileIO.GetBaseFolder() + "\\log\\" + DateTimeBLL.Format2Date(DateTimeBLL.CurrentSecondStamp()) + ".log", msg);
        }

        /// <summary>
        /// Copies source into data from index start onward with no check against slot boundaries;
        /// writing past the end of data throws IndexOutOfRangeException.
        /// </summary>
        public void BytesCopy(ref byte[] data, byte[] source, int start)
        {
            for (int i = 0; i < source.Length; i++)
            {
                data[start + i] = source[i];
            }
        }

        #region 结构
        //初始化dll参数
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct AGENT_PARAM
        {
            /// <summary>
            /// Same 80-byte layout as AgentStruct.AGENT_PARAM; this nested copy is the one the
            /// InitializeAgentDll declaration binds to, so the two must change together.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] plugin_id;                    // 自己插件id，字符串，32byte
            [MarshalAs(UnmanagedType.I4)]
            public int type_id;                // 自己的类型id
            [MarshalAs(UnmanagedType.I4)]
            public int entityId;                       // 自己的实体id
            [MarshalAs(UnmanagedType.I4)]
            public int client_type;
            [MarshalAs(UnmanagedType.I4)]
            public int start_id;                       // 实体启动id
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] entity_name;                  // 实体名称
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct CMD_HEADER
        {
            [MarshalAs(UnmanagedType.I4)]
            public int msg_id;
            [MarshalAs(UnmanagedType.I4)]
            public int user_id;
            [MarshalAs(UnmanagedType.I4)]
            public int entity_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] guid;
        }
        #endregion

        #region 内部类
        /// <summary>
        /// Plain kernel32 declarations for loading a library, looking up an export and unloading
        /// it, with the module handle typed as int.
        /// </summary>
        public static class NativeMethod
        {
            [DllImport("kernel32.dll")]
            public static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)]string lpLibFileName);
            [DllImport("kernel32.dll")]
            public static extern IntPtr GetProcAddress(int hModule, [MarshalAs(UnmanagedType.LPStr)]string lpProcName);
            [DllImport("kernel32.dll")]
            public static extern bool FreeLibrary(int hModule);
        }
        #endregion
    }
}
