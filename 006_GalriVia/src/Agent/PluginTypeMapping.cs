/*
 * Turns a pair of numeric ids into the entity id used when the native agent is initialized;
 * InitAgentDll passes plugin_type as the first argument and plat_id as the second. The switch
 * picks on the first id. Some cases return one fixed id whatever the platform, others look the
 * platform up in a table built for that case, and the rest return 0. Table cases throw
 * KeyNotFoundException when the platform is not a key, so a new platform must be added to each
 * table it can meet. Tables are rebuilt on every call, and nothing is kept between calls.
 */
using System.Collections.Generic;

namespace GalriVia.Agent
{
    public class PluginTypeMapping
    {
        public static int MappingPluginToTypeId(int pluginId, int platformId)
        {
            // Stays 0 for every case that does not assign it, including 1020, 4, 6, 9, 10, 15,
            // 1004 and any value without a case; the caller then sends 0 as entityId.
            int post_typeid = 0;
            switch (pluginId)
            {
                #region 逆向
                // Fixed id with platformId ignored: 1101 with any platform gives 1229, and 1021
                // and 1011 below work the same way.
                case 1101:
                    post_typeid = 1229;
                    break;
                // Full table of 16 platforms (1 to 10, 14, 15, 16, 28, 57 and 501); for example,
                // platform 57 gives 1197.
                case 1019:
                    Dictionary<int, int> dicY = new Dictionary<int, int> 
                {
                    {1, 1183},
                    {2, 1195},
                    {3, 1184},
                    {4, 1185},
                    {5, 1186},
                    {6, 1187},
                    {7, 1188},
                    {8, 1189},
                    {9, 1190},
                    {10, 1191},
                    {14, 1192},
                    {15, 1193},
                    {16, 1194},
                    {28, 1198},
                    {57, 1197},
                    {501, 1196}
                };
                    // Uses the indexer, not TryGetValue, so a platform outside the table throws
                    // instead of falling back to 0.
                    post_typeid = dicY[platformId];
                    break;
                case 1021:
                    post_typeid = 1200;
                    break;
                case 1011:
                    post_typeid = 1087;
                    break;
                // These cases only break, so they share the 0 result with default.
                case 1020:
                    break;
                #endregion

                #region 活动
                case 4:
                    break;
                case 6:
                    break;
                case 9:
                    break;
                case 10:
                    break;
                case 15:
                    break;
                #endregion

                #region 触控
                case 1004:
                    break;
                #endregion

                #region 境外
                // Another fixed id: 1001 maps to 1112 for any platform.
                case 1001:
                    post_typeid = 1112;
                    break;
                #endregion

                #region 水月
                // Same 16 platform keys as the 1019 table, listed out of numeric order; platform 2
                // gives 1152.
                case 1002:
                    Dictionary<int, int> dicS = new Dictionary<int, int> 
                {
                    {1, 1089},
                    {3, 1090},
                    {4, 1091},
                    {5, 1092},
                    {6, 1093},
                    {7, 1094},
                    {8, 1095},
                    {9, 1096},
                    {10, 1097},
                    {14, 1098},
                    {15, 1099},
                    {16, 1100},
                    {2, 1152},
                    {28, 1156},
                    {57, 1155},
                    {501, 1154}
                };
                    post_typeid = dicS[platformId];
                    break;
                #endregion

                #region 工具
                // 16 keys; for example, platform 16 gives 1212 and platform 2 gives 1213.
                case 1003:
                    Dictionary<int, int> dicG = new Dictionary<int, int> 
                {
                    {1, 1201},
                    {3, 1202},
                    {4, 1203},
                    {5, 1204},
                    {6, 1205},
                    {7, 1206},
                    {8, 1207},
                    {9, 1208},
                    {10, 1209},
                    {14, 1210},
                    {15, 1211},
                    {2, 1213},
                    {16, 1212},
                    {28, 1216},
                    {57, 1215},
                    {501, 1214}
                };
                    post_typeid = dicG[platformId];
                    break;
                #endregion

                #region 比价
                // 14 keys with platforms 9 and 10 absent, so 1005 with platform 9 throws; platform
                // 16 gives 1142.
                case 1005:
                    Dictionary<int, int> dicC = new Dictionary<int, int> 
                {
                    {1, 1101},
                    {3, 1102},
                    {4, 1103},
                    {5, 1104},
                    {6, 1105},
                    {7, 1106},
                    {8, 1107},
                    {14, 1110},
                    {15, 1111},
                    {16, 1142},
                    {2, 1143},
                    {28, 1146},
                    {57, 1145},
                    {501, 1144}
                };
                    post_typeid = dicC[platformId];
                    break;
                #endregion

                #region 服务端
                // 101 maps to 1228 and, below, 1 maps to 1003, whatever the platform.
                case 101:
                    post_typeid = 1228;
                    break;
                #endregion

                #region Xmame
                case 1:
                    post_typeid = 1003;
                    break;
                #endregion

                #region Xposed
                // Full 16-key table; for example, platform 6 gives 1086 and platform 501 gives
                // 1149.
                case 2:
                    Dictionary<int, int> dicX = new Dictionary<int, int> 
                {
                    {1, 1078},
                    {3, 1042},
                    {4, 1037},
                    {5, 1012},
                    {6, 1086},
                    {7, 1059},
                    {8, 1006},
                    {9, 1082},
                    {10, 1016},
                    {14, 1061},
                    {15, 1045},
                    {16, 1147},
                    {2, 1148},
                    {28, 1151},
                    {57, 1150},
                    {501, 1149}
                };
                    post_typeid = dicX[platformId];
                    break;
                #endregion

                #region Xmos
                // Full 16-key table; platform 14 gives 1008.
                case 3:
                    Dictionary<int, int> dicXm = new Dictionary<int, int> 
                {
                    {1, 1040},
                    {3, 1023},
                    {4, 1067},
                    {5, 1025},
                    {6, 1038},
                    {7, 1036},
                    {8, 1018},
                    {9, 1013},
                    {10, 1049},
                    {14, 1008},
                    {15, 1022},
                    {16, 1132},
                    {2, 1133},
                    {28, 1136},
                    {57, 1135},
                    {501, 1134}
                };
                    post_typeid = dicXm[platformId];
                    break;
                #endregion

                #region Xposed苹果
                // 14 keys lacking 9 and 10; platform 7 gives 1011, while platform 9 throws.
                case 5:
                    Dictionary<int, int> dicXp = new Dictionary<int, int> 
                {
                    {1, 1064},
                    {3, 1009},
                    {4, 1032},
                    {5, 1029},
                    {6, 1024},
                    {7, 1011},
                    {8, 1010},
                    {14, 1060},
                    {15, 1056},
                    {16, 1137},
                    {2, 1138},
                    {28, 1141},
                    {57, 1140},
                    {501, 1139}
                };
                    post_typeid = dicXp[platformId];
                    break;
                #endregion

                #region Xmos苹果
                // Full 16-key table written in numeric order; platform 9 gives 1000.
                case 7:
                    Dictionary<int, int> dicXmp = new Dictionary<int, int> 
                {
                    {1, 1034},
                    {2, 1126},
                    {3, 1074},
                    {4, 1014},
                    {5, 1062},
                    {6, 1035},
                    {7, 1007},
                    {8, 1057},
                    {9, 1000},
                    {10, 1015},
                    {14, 1031},
                    {15, 1005},
                    {16, 1125},
                    {28, 1124},
                    {57, 1128},
                    {501, 1130}
                };
                    post_typeid = dicXmp[platformId];
                    break;
                #endregion

                #region cydia
                // 11 keys (1, 3 to 10, 14 and 15); platforms 2, 16, 28, 57 and 501 throw, while
                // platform 8 gives 1021.
                case 8:
                    Dictionary<int, int> dicCy = new Dictionary<int, int> 
                {
                    {1, 1073},
                    {3, 1071},
                    {4, 1077},
                    {5, 1083},
                    {6, 1076},
                    {7, 1028},
                    {8, 1021},
                    {9, 1020},
                    {10, 1084},
                    {14, 1068},
                    {15, 1054}
                };
                    post_typeid = dicCy[platformId];
                    break;
                #endregion

                #region XmosAppStore
                // 11 maps to 1027 whatever the platform.
                case 11:
                    post_typeid = 1027;
                    break;
                #endregion

                #region XmapAppStore
                // 9 keys (1, 3 to 8, 14 and 501); 501 gives 1130, and platform 2 or 9 throws.
                case 12:
                    Dictionary<int, int> dicXa = new Dictionary<int, int> 
                {
                    {1, 1063},
                    {3, 1033},
                    {4, 1052},
                    {5, 1002},
                    {6, 1069},
                    {7, 1019},
                    {8, 1075},
                    {14, 1066},
                    {501, 1130}
                };
                    post_typeid = dicXa[platformId];
                    break;
                #endregion

                #region XvaAppStore
                // Smallest table, with 7 keys (1 and 3 to 8); platform 8 gives 1081, and any other
                // platform throws.
                case 13:
                    Dictionary<int, int> dicXv = new Dictionary<int, int> 
                {
                    {1, 1001},
                    {3, 1046},
                    {4, 1044},
                    {5, 1026},
                    {6, 1058},
                    {7, 1072},
                    {8, 1081}
                };
                    post_typeid = dicXv[platformId];
                    break;
                #endregion

                #region 企业桌面
                // Fixed ids: 14 gives 1199, and below, 16 gives 1041 and 18 gives 1088.
                case 14:
                    post_typeid = 1199;
                    break;
                #endregion

                #region 整机
                case 16:
                    post_typeid = 1041;
                    break;
                #endregion

                #region zpf
                // 15 keys covering the full platform set except 10, so platform 10 throws;
                // platform 9 gives 1157.
                case 17:
                    Dictionary<int, int> dicZ = new Dictionary<int, int> 
                {
                    {1, 1030},
                    {2, 1121},
                    {3, 1070},
                    {4, 1051},
                    {5, 1079},
                    {6, 1047},
                    {7, 1043},
                    {8, 1065},
                    {9, 1157},
                    {14, 1158},
                    {15, 1039},
                    {16, 1120},
                    {28, 1124},
                    {57, 1123},
                    {501, 1127}
                };
                    post_typeid = dicZ[platformId];
                    break;
                #endregion

                #region 金银城
                case 18:
                    post_typeid = 1088;
                    break;
                #endregion

                #region 导航
                // Full 16-key table; platform 16 gives 1178.
                case 19:
                    Dictionary<int, int> dicD = new Dictionary<int, int> 
                {
                    {1, 1159},
                    {2, 1179},
                    {3, 1160},
                    {4, 1161},
                    {5, 1170},
                    {6, 1171},
                    {7, 1172},
                    {8, 1173},
                    {9, 1174},
                    {10, 1175},
                    {14, 1176},
                    {15, 1177},
                    {16, 1178},
                    {28, 1182},
                    {57, 1181},
                    {501, 1180}
                };
                    post_typeid = dicD[platformId];
                    break;
                #endregion

                // First ids without a case fall here and also return 0.
                default:
                    break;
            }

            return post_typeid;
        }
    }
}
