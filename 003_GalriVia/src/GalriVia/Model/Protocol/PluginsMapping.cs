/*
 * Defines the known plugins as static PluginCell properties, each built fresh on every read with a
 * numeric Id, a Name and a display Alias. Unlike the platform mapping, this class has no lookup
 * method, so callers reach entries only by property. PluginCell equality compares Id alone, so two
 * reads of the same property give distinct objects that still compare equal. GiftShow and
 * GiftShow2 share Name and Alias but differ in Id, and so they are unequal.
 */
namespace GalriVia.Model.Protocol
{
    /// <summary>
    /// Ids fall into bands: 1 to 3, then 1000 and 1001, then from 2001 upward, mostly in steps of
    /// ten ending in 1. Within the last band, 2141 is unused, while 2222 and 2232 sit off the step.
    /// </summary>
    public class PluginsMapping
    {
        /// <summary>
        /// Each property builds a new PluginCell on every get. Equals and GetHashCode use only Id,
        /// so these cells work as dictionary keys or set members by Id, and the Id, not the Name,
        /// is what keeps entries apart.
        /// </summary>
        public static PluginCell OBSTools
        {
            get
            {
                PluginCell Obj = new PluginCell();
                // Ids 1, 2 and 3 are the lowest values and sit below every other band.
                Obj.Id = 1;
                Obj.Name = "OBSTools";
                Obj.Alias = "星火管家";
                return Obj;
            }
        }

        public static PluginCell UpdateController
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2;
                Obj.Name = "UpdateController";
                Obj.Alias = "星火模块下发中枢";
                return Obj;
            }
        }

        public static PluginCell Agent
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 3;
                Obj.Name = "Agent";
                Obj.Alias = "星火Agent（上海）";
                return Obj;
            }
        }

        public static PluginCell OBSDanmu
        {
            get
            {
                PluginCell Obj = new PluginCell();
                // OBSDanmu and DanmuPro take 1000 and 1001, a band of their own between the first
                // three entries and the 2000s.
                Obj.Id = 1000;
                Obj.Name = "OBSDanmu";
                Obj.Alias = "星火弹幕助手";
                return Obj;
            }
        }

        public static PluginCell DanmuPro
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 1001;
                Obj.Name = "DanmuPro";
                Obj.Alias = "星火弹幕助手5.0";
                return Obj;
            }
        }

        public static PluginCell BGM
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2001;
                Obj.Name = "BGM";
                Obj.Alias = "星火歌曲显示插件";
                return Obj;
            }
        }

        public static PluginCell Music
        {
            get
            {
                PluginCell Obj = new PluginCell();
                // Music is the second step of the 2000s band: 2001, then 2011, then 2021 for
                // GiftShow.
                Obj.Id = 2011;
                Obj.Name = "Music";
                Obj.Alias = "星火点歌插件";
                return Obj;
            }
        }

        public static PluginCell GiftShow
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2021;
                Obj.Name = "GiftShow";
                Obj.Alias = "星火礼物秀插件";
                return Obj;
            }
        }

        /// <summary>
        /// Copies GiftShow's Name and Alias under a different Id. A search by Name therefore finds
        /// two entries, while any Id-based comparison keeps them apart.
        /// </summary>
        public static PluginCell GiftShow2
        {
            get
            {
                PluginCell Obj = new PluginCell();
                // 2222 ends in 2, not 1, and falls between EmojiGame's 2221 and Replay's 2232; it
                // collides with no other Id here.
                Obj.Id = 2222;
                Obj.Name = "GiftShow";
                Obj.Alias = "星火礼物秀插件";
                return Obj;
            }
        }

        public static PluginCell EffectPro
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2031;
                Obj.Name = "EffectPro";
                Obj.Alias = "星火特效插件";
                return Obj;
            }
        }

        public static PluginCell LotteryPro
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2041;
                Obj.Name = "LotteryPro";
                Obj.Alias = "星火抽奖插件";
                return Obj;
            }
        }

        public static PluginCell ThanksPro
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2051;
                Obj.Name = "ThanksPro";
                Obj.Alias = "星火答谢水友插件";
                return Obj;
            }
        }

        public static PluginCell RandomDanmuPro
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2061;
                Obj.Name = "RandomDanmuPro";
                Obj.Alias = "星火随机弹幕插件";
                return Obj;
            }
        }

        public static PluginCell BoardShow
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2071;
                Obj.Name = "BoardShow";
                Obj.Alias = "星火按键插件";
                return Obj;
            }
        }

        public static PluginCell ImagePro
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2081;
                Obj.Name = "ImagePro";
                Obj.Alias = "星火超级图片源插件";
                return Obj;
            }
        }

        public static PluginCell Clock
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2091;
                Obj.Name = "Clock";
                Obj.Alias = "星火时间插件";
                return Obj;
            }
        }

        public static PluginCell Zimu
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2101;
                Obj.Name = "Zimu";
                Obj.Alias = "星火实时字幕插件";
                return Obj;
            }
        }

        public static PluginCell Timertext
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2111;
                Obj.Name = "Timertext";
                Obj.Alias = "星火文字轮播插件";
                return Obj;
            }
        }

        public static PluginCell Antifreeze
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2121;
                Obj.Name = "Antifreeze";
                Obj.Alias = "星火防卡死游戏源插件";
                return Obj;
            }
        }

        public static PluginCell Donatepot
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2131;
                Obj.Name = "Donatepot";
                Obj.Alias = "星火礼物任务插件";
                return Obj;
            }
        }

        public static PluginCell SignIn
        {
            get
            {
                PluginCell Obj = new PluginCell();
                // SignIn follows Donatepot's 2131 at 2151, leaving 2141 unassigned in this class.
                Obj.Id = 2151;
                Obj.Name = "SignIn";
                Obj.Alias = "星火签到插件";
                return Obj;
            }
        }

        public static PluginCell Vote
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2161;
                Obj.Name = "Vote";
                Obj.Alias = "星火投票插件";
                return Obj;
            }
        }

        public static PluginCell Streamstable
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2171;
                Obj.Name = "Streamstable";
                Obj.Alias = "星火自动串流插件";
                return Obj;
            }
        }

        public static PluginCell Chipmunktxt
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2181;
                Obj.Name = "Chipmunktxt";
                Obj.Alias = "星火中文字体文字源";
                return Obj;
            }
        }

        public static PluginCell Ssbfq
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2191;
                Obj.Name = "Ssbfq";
                Obj.Alias = "星火OBS内置播放器";
                return Obj;
            }
        }

        public static PluginCell Pandarecorder
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2201;
                Obj.Name = "Pandarecorder";
                Obj.Alias = "星火熊猫直播录制助手";
                return Obj;
            }
        }

        public static PluginCell Airplay
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2211;
                Obj.Name = "Airplay";
                Obj.Alias = "星火AirPlayer专用源";
                return Obj;
            }
        }

        public static PluginCell EmojiGame
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2221;
                Obj.Name = "EmojiGame";
                Obj.Alias = "星火斗图神器";
                return Obj;
            }
        }

        public static PluginCell Replay
        {
            get
            {
                PluginCell Obj = new PluginCell();
                // Ends in 2 rather than 1 like its neighbours 2221 and 2241; equality uses only
                // the number, so the exact value is what identifies this entry.
                Obj.Id = 2232;
                Obj.Name = "Replay";
                Obj.Alias = "星火回放插件";
                return Obj;
            }
        }

        public static PluginCell Avatar
        {
            get
            {
                PluginCell Obj = new PluginCell();
                Obj.Id = 2241;
                Obj.Name = "Avatar";
                Obj.Alias = "星火阿凡达";
                return Obj;
            }
        }

        public static PluginCell TaobaoLiveTools
        {
            get
            {
                PluginCell Obj = new PluginCell();
                // At 2251 this is the highest plugin Id here, and its Alias, unlike the others,
                // does not share their common leading text.
                Obj.Id = 2251;
                Obj.Name = "TaobaoLiveTools";
                Obj.Alias = "淘宝直播码提取工具";
                return Obj;
            }
        }
    }
}
