/*
 * Describes one gift a platform offers: identity strings, a price, a free flag and a list of
 * images, each tagged with a device and an image kind. PlatformInfo stores these items in its
 * giftList and rejects duplicates by id, name or nickname.
 */
using System.Collections.Generic;

namespace CalabashServiceModel.Platform
{
    /// <summary>
    /// 礼物列表项
    /// </summary>
    public class GiftListItem
    {
        /// <summary>
        /// 礼物设备类型
        /// </summary>
        public enum DeviceType
        {
            /// <summary>
            /// Device codes start at 11, and zero is kept for Unknown, which is what an unset field
            /// holds.
            /// </summary>
            Unknown = 0, // 未知
            Android = 11, // 安卓
            iOS = 12, // iOS
            PC = 13, // PC 端
        }

        /// <summary>
        /// 礼物图片类型
        /// </summary>
        public enum ImageType
        {
            /// <summary>
            /// Unknown is 0, so a GiftImageInfo whose type is never set reads as Unknown.
            /// </summary>
            Unknown = 0, // 未知
            Small = 1, // 小图
            Mid = 2, // 中图
            Big = 3, // 大图
            Gif = 4, // gif
            Background = 5, // 背景
            Preview = 6, // 预览
            Icon = 7, // icon
        }

        /// <summary>
        /// 礼物图片信息
        /// </summary>
        public class GiftImageInfo
        {
            public DeviceType device;
            public ImageType type;
            public string url;

            public GiftImageInfo(string url, DeviceType device, ImageType type)
            {
                this.url = url;
                this.device = device;
                this.type = type;
            }
        }

        public string id;
        public string name;
        public string nickname;
        public double price;
        public bool isFree;
        public List<GiftImageInfo> giftImages;

        public GiftListItem(string id, string name, string nickname, double price, bool isFree)
        {
            this.id = id;
            this.name = name;
            this.nickname = nickname;
            this.price = price;
            this.isFree = isFree;
            // giftImages always starts as an empty list, not null, so callers can add
            // GiftImageInfo entries right after construction.
            this.giftImages = new List<GiftImageInfo>();
        }
    }
}
