/*
 * Declares the fixed byte layouts exchanged with the native agent library: startup parameters, the
 * header of an incoming command and a statistics record. Pack = 1 removes padding between fields,
 * and CharSet.Ansi makes each ByValArray char take one byte. STATS_PLUGIN therefore occupies 300
 * bytes: two 4-byte ints, a 16-char and four 64-char slots, a 4-byte time and 16 reserved.
 */
using System.Runtime.InteropServices;



namespace GalriVia.Agent
{
    /// <summary>
    /// Agent需要的数据结构
    /// </summary>
    public class AgentStruct
    {
        //初始化dll参数
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct AGENT_PARAM
        {
            /// <summary>
            /// Fixed 32-char slot; InitAgentDll pads the values it puts here to exactly 32 chars
            /// with NULs so the slot is filled.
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

        /// <summary>
        /// Takes 12 bytes of ints followed by a 64-byte guid, 76 bytes in all. CalabashAgent
        /// declares a nested CMD_HEADER with the same layout, and its callback signatures bind to
        /// that copy.
        /// </summary>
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

        /// <summary>
        /// Field order and sizes fix the offsets that SendStatsPluginData2Agent writes by hand: 0,
        /// 4, 8, 24, 88, 152, 216, 280 and 284. Reordering or resizing a field here also requires
        /// changing those numbers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct STATS_PLUGIN
        {
            [MarshalAs(UnmanagedType.I4)]
            public int plat_id;
            [MarshalAs(UnmanagedType.I4)]
            public int plugin_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] plugin_version;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] room_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] param1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] param2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] param3;
            [MarshalAs(UnmanagedType.I4)]
            public int time;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] reserved;
        }
    }
}
