/*
 * Maps platform identifiers to PlatformCell records that carry a numeric Id, a Name used as a text
 * key and a display Alias. Each static property builds a new PlatformCell on every read, so
 * nothing is cached or shared between callers. GetPlatformCell resolves a number through a switch,
 * and GetPlatformCellByPlatformID resolves a text by comparing it with each property's Name; both
 * return null when nothing matches. The Ids in the switch agree case by case with the Ids set
 * inside the properties, so a cell found by number carries that same number.
 */
using System;

namespace GalriVia.Model.Protocol
{
    /// <summary>
    /// Holds 33 platform entries. Neither lookup walks the properties on its own, so adding a
    /// platform takes three edits: a new property, a case in GetPlatformCell and a branch in
    /// GetPlatformCellByPlatformID.
    /// </summary>
    public class PlatformsMapping
    {
        /// <summary>
        /// Returns the cell whose Id equals platformIndex; for example, 501 gives PandaXy with Id
        /// 501 and 102 gives YiliaoV. The numbers are sparse, so 17, 19, 22 to 27, 33 to 55 and
        /// everything above 59 except 101, 102, 103, 501 and 801 fall to default, as do zero and
        /// negative values.
        /// </summary>
        public static PlatformCell GetPlatformCell(int platformIndex)
        {
            switch (platformIndex)
            {
                case 1:
                    return Douyu;
                case 2:
                    return Huya;
                case 3:
                    return Longzhu;
                case 4:
                    return Zhanqi;
                case 5:
                    return Panda;
                case 6:
                    return Bilibili;
                case 7:
                    return Quanmin;
                case 8:
                    return Huomao;
                case 9:
                    return Qie;
                case 10:
                    return Zhangyu;
                case 11:
                    return Wanmei173;
                case 12:
                    return CC;
                case 13:
                    return KK;
                case 14:
                    return Momo;
                case 15:
                    return Chushou;
                case 16:
                    return QieES;
                case 18:
                    return Shiliulianmeng;
                case 20:
                    return Yingke;
                case 21:
                    return Huajiao;
                case 28:
                    return Laifeng;
                case 29:
                    return Dawang;
                case 30:
                    return Feiyun;
                case 31:
                    return MomoClient;
                case 32:
                    return Now;

                case 56:
                    return IQiyi;
                case 57:
                    return YY;
                case 58:
                    return Shihou;
                case 59:
                    return Meipai;

                case 101:
                    return DouyuSea;
                case 102:
                    return YiliaoV;
                case 103:
                    return Yizhibo;
                case 501:
                    return PandaXy;
                case 801:
                    return Twitch;

                // An unknown number yields null rather than an exception, so callers must check
                // the result before reading Id, Name or Alias.
                default:
                    return null;
             }
         }

        /// <summary>
        /// Finds the cell whose Name equals platformId using string.Equals, which is ordinal and
        /// case-sensitive: Douyu matches, but douyu returns null. The key is the Name text and not
        /// the property name, so IQiyi must be looked up as Iqiyi and PandaXy as PandaXingyan. A
        /// null platformId throws NullReferenceException at the first comparison, while an empty or
        /// unmatched text returns null.
        /// </summary>
        public static PlatformCell GetPlatformCellByPlatformID(string platformId)
        {
            // Every test reads a property and so builds a throwaway PlatformCell; an unmatched
            // text builds all 33 before returning null. The 33 Names are all distinct, so the
            // order of these branches does not change which cell is returned.
            if (platformId.Equals(Douyu.Name))
            {
                // Reads Douyu again, so the object returned is a new instance and not the one
                // whose Name was just compared.
                return Douyu;
            }
            else if (platformId.Equals(Huya.Name))
            {

                return Huya;
            }
            else if (platformId.Equals(Longzhu.Name))
            {

                return Longzhu;
            }
            else if (platformId.Equals(Zhanqi.Name))
            {

                return Zhanqi;
            }
            else if (platformId.Equals(Panda.Name))
            {

                return Panda;
            }
            else if (platformId.Equals(Bilibili.Name))
            {

                return Bilibili;
            }
            else if (platformId.Equals(Quanmin.Name))
            {

                return Quanmin;
            }
            else if (platformId.Equals(Huomao.Name))
            {

                return Huomao;
            }
            else if (platformId.Equals(Qie.Name))
            {

                // Reached only for the exact Name set in the Qie property, which is not the text
                // Qie itself.
                return Qie;
            }
            else if (platformId.Equals(Zhangyu.Name))
            {

                return Zhangyu;
            }
            else if (platformId.Equals(Wanmei173.Name))
            {

                return Wanmei173;
            }
            else if (platformId.Equals(CC.Name))
            {

                return CC;
            }
            else if (platformId.Equals(KK.Name))
            {
                return KK;
            }
            else if (platformId.Equals(Momo.Name))
            {
                return Momo;
            }
            else if (platformId.Equals(Chushou.Name))
            {
                return Chushou;
            }
            else if (platformId.Equals(QieES.Name))
            {
                // QieES has its own Name, distinct from Qie's, so under exact comparison neither
                // branch can catch the other's text.
                return QieES;
            }
            else if (platformId.Equals(Shiliulianmeng.Name))
            {
                return Shiliulianmeng;
            }
            else if (platformId.Equals(Yingke.Name))
            {
                return Yingke;
            }
            else if (platformId.Equals(Huajiao.Name))
            {
                return Huajiao;
            }
            else if (platformId.Equals(Laifeng.Name))
            {
                return Laifeng;
            }
            else if (platformId.Equals(Dawang.Name))
            {
                return Dawang;
            }
            else if (platformId.Equals(Feiyun.Name))
            {
                return Feiyun;
            }
            else if (platformId.Equals(IQiyi.Name))
            {
                return IQiyi;
            }
            else if (platformId.Equals(YY.Name))
            {
                return YY;
            }
            else if (platformId.Equals(Shihou.Name))
            {
                return Shihou;
            }
            else if (platformId.Equals(Meipai.Name))
            {
                return Meipai;
            }
            else if (platformId.Equals(YiliaoV.Name))
            {
                return YiliaoV;
            }
            else if (platformId.Equals(Yizhibo.Name))
            {
                return Yizhibo;
            }
            else if (platformId.Equals(PandaXy.Name))
            {
                return PandaXy;
            }
            else if (platformId.Equals(DouyuSea.Name))
            {
                return DouyuSea;
            }
            else if (platformId.Equals(Twitch.Name))
            {
                return Twitch;
            }
            else if (platformId.Equals(MomoClient.Name))
            {
                return MomoClient;
            }
            else if (platformId.Equals(Now.Name))
            {
                return Now;
            }

            // Reached only when none of the 33 Names equals platformId, which includes the empty
            // text.
            return null;
        }

        /// <summary>
        /// Every platform property follows this pattern: a getter that builds and returns a new
        /// PlatformCell with fixed Id, Name and Alias. Two reads therefore give two distinct
        /// objects, and changing a returned cell leaves later reads unaffected.
        /// </summary>
        public static PlatformCell Douyu
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 1;
                cell.Name = "Douyu";
                cell.Alias = "斗鱼";
                return cell;
            }
        }

        public static PlatformCell DouyuSea
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                // GetPlatformCell maps 101 to this cell through its own case; no arithmetic links
                // it to Douyu's Id of 1.
                cell.Id = 101;
                cell.Name = "DouyuSea";
                cell.Alias = "斗鱼海外";
                return cell;
            }
        }

        public static PlatformCell Huya
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 2;
                cell.Name = "Huya";
                cell.Alias = "虎牙";
                return cell;
            }
        }

        public static PlatformCell Longzhu
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 3;
                cell.Name = "Longzhu";
                cell.Alias = "龙珠";
                return cell;
            }
        }

        public static PlatformCell Zhanqi
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 4;
                cell.Name = "Zhanqi";
                cell.Alias = "战旗";
                return cell;
            }
        }

        public static PlatformCell Panda
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 5;
                cell.Name = "Panda";
                cell.Alias = "熊猫";
                return cell;
            }
        }

        public static PlatformCell Bilibili
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 6;
                cell.Name = "Bilibili";
                cell.Alias = "B站";
                return cell;
            }
        }

        public static PlatformCell Quanmin
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 7;
                cell.Name = "Quanmin";
                cell.Alias = "全民";
                return cell;
            }
        }

        public static PlatformCell Huomao
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 8;
                cell.Name = "Huomao";
                cell.Alias = "火猫";
                return cell;
            }
        }

        public static PlatformCell Qie
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 9;
                // The Name differs from the property name, so GetPlatformCellByPlatformID finds
                // this cell only by this exact text.
                cell.Name = "QQ.Live";
                cell.Alias = "企鹅直播";
                return cell;
            }
        }

        public static PlatformCell Zhangyu
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 10;
                cell.Name = "Zhangyu";
                cell.Alias = "章鱼";
                return cell;
            }
        }

        public static PlatformCell Wanmei173
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 11;
                // The Name is a digit text rather than Wanmei173, and text lookups must use it
                // exactly as written here.
                cell.Name = "173";
                cell.Alias = "妖气山";
                return cell;
            }
        }

        public static PlatformCell CC
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 12;
                cell.Name = "CC";
                cell.Alias = "CC";
                return cell;
            }
        }

        public static PlatformCell KK
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 13;
                cell.Name = "KK";
                cell.Alias = "KK";
                return cell;
            }
        }

        public static PlatformCell Momo
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 14;
                cell.Name = "Momo";
                cell.Alias = "陌陌";
                return cell;
            }
        }

        public static PlatformCell Chushou
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 15;
                cell.Name = "Chushou";
                cell.Alias = "触手";
                return cell;
            }
        }

        public static PlatformCell QieES
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 16;
                // Like Qie, this cell's Name differs from its property name, so a text lookup
                // needs this exact value.
                cell.Name = "QQ.EGame";
                cell.Alias = "企鹅电竞";
                return cell;
            }
        }

        public static PlatformCell Shiliulianmeng
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 18;
                cell.Name = "Shiliulianmeng";
                cell.Alias = "石榴联盟";
                return cell;
            }
        }

        public static PlatformCell Yingke
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 20;
                cell.Name = "Yingke";
                cell.Alias = "映客";
                return cell;
            }
        }

        public static PlatformCell Huajiao
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 21;
                cell.Name = "Huajiao";
                cell.Alias = "花椒";
                return cell;
            }
        }

        public static PlatformCell Laifeng
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 28;
                cell.Name = "Laifeng";
                cell.Alias = "来疯";
                return cell;
            }
        }

        public static PlatformCell Dawang
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 29;
                cell.Name = "Dawang";
                cell.Alias = "大王";
                return cell;
            }
        }

        public static PlatformCell Feiyun
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 30;
                cell.Name = "Feiyun";
                cell.Alias = "飞云";
                return cell;
            }
        }

        public static PlatformCell IQiyi
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 56;
                // The casing differs from the property name IQiyi; because the comparison is
                // case-sensitive, the text IQiyi returns null.
                cell.Name = "Iqiyi";
                cell.Alias = "爱奇艺";
                return cell;
            }
        }

        public static PlatformCell YY
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 57;
                cell.Name = "YY";
                cell.Alias = "YY";
                return cell;
            }
        }

        public static PlatformCell Shihou
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 58;
                cell.Name = "Shihou";
                cell.Alias = "狮吼";
                return cell;
            }
        }

        public static PlatformCell Meipai
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 59;
                cell.Name = "Meipai";
                cell.Alias = "美拍";
                return cell;
            }
        }

        public static PlatformCell YiliaoV
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 102;
                cell.Name = "YiliaoV";
                cell.Alias = "医疗V";
                return cell;
            }
        }

        public static PlatformCell Yizhibo
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 103;
                cell.Name = "Yizhibo";
                cell.Alias = "一直播";
                return cell;
            }
        }

        public static PlatformCell PandaXy
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                cell.Id = 501;
                // The Name is PandaXingyan, not PandaXy; the text Panda matches the Panda cell
                // with Id 5 instead.
                cell.Name = "PandaXingyan";
                cell.Alias = "熊猫星颜";
                return cell;
            }
        }

        public static PlatformCell Twitch
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                // At 801 this is the highest platform Id, and GetPlatformCell returns this cell
                // only for exactly that number.
                cell.Id = 801;
                cell.Name = "Twitch";
                cell.Alias = "Twitch";
                return cell;
            }
        }

        public static PlatformCell MomoClient
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                // Although it is declared after Twitch, its Id of 31 sits in the low run, right
                // after Feiyun's 30 in GetPlatformCell.
                cell.Id = 31;
                cell.Name = "MomoClient";
                cell.Alias = "陌陌开播器版";
                return cell;
            }
        }

        public static PlatformCell Now
        {
            get
            {
                PlatformCell cell = new PlatformCell();
                // Id 32 ends the low run; GetPlatformCell maps 33 through 55 to nothing.
                cell.Id = 32;
                cell.Name = "Now";
                cell.Alias = "Now直播";
                return cell;
            }
        }
     }
}
