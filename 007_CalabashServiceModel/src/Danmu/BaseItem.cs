/*
 * Common base for every event shown in the danmu stream: timestamps, a provisional color, the
 * origin string, client device, the acting audience, titles and display-style data. Subclasses
 * fill these fields in their own constructors. Each subclass supplies Output, which turns the item
 * into one line of text. Device names come from a static switch that maps each enum member to a
 * fixed string.
 */
using GalriVia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CalabashServiceModel.Danmu
{
    //弹幕信息
    public abstract class BaseItem
    {
        /// <summary>
        /// 发送的时间戳，可能是负数
        /// </summary>
        public long sendTimestamp;
        /// <summary>
        /// 接受的时间戳，可能是负数
        /// </summary>
        public long recvTimestamp;
        /// <summary>
        /// 定义的主体颜色
        /// 这个颜色是不可以直接用于界面展示的，
        /// 因为还有其他颜色索引可以获取到，
        /// 这个主体颜色其实是个临时保存颜色用的，
        /// 真正需要展示的时候要读取settings的颜色索引
        /// </summary>
        public Color baseColor;
        /// <summary>
        /// 信息来源，一般来自websocket链接的url地址
        /// 惯用格式：
        /// wss://
        /// </summary>
        public string origin;
        /// <summary>
        /// 设备类型
        /// </summary>
        public ClientDevice device;
        /// <summary>
        /// 操作者
        /// </summary>
        public Audience audience;
        /// <summary>
        /// 头衔列表
        /// </summary>
        public List<DanmuTitle> danmuTitles;
        /// <summary>
        /// 格式
        /// </summary>
        public string showStyleFormat;
        /// <summary>
        /// 显示样式的元素项目列表
        /// </summary>
        public List<ShowStyleItem> showStyleItems;

        /// <summary>
        /// 客户端设备
        /// </summary>
        public enum ClientDevice
        {
            /// <summary>
            /// 未知
            /// </summary>
            未知 = 0,
            /// <summary>
            /// PCWeb
            /// </summary>
            PCWeb = 1,
            /// <summary>
            /// PC客户端
            /// </summary>
            PC客户端 = 2,
            /// <summary>
            /// 安卓
            /// </summary>
            安卓 = 11,
            /// <summary>
            /// iOS
            /// </summary>
            iOS = 12,
            /// <summary>
            /// 手机
            /// </summary>
            手机 = 13,
            /// <summary>
            /// 其他
            /// </summary>
            其他 = 21
        }

        /// <summary>
        /// 用于直接输出弹幕
        /// </summary>
        public abstract string Output();

        /// <summary>
        /// 读取格式
        /// </summary>
        public Queue<ShowStyleItem> GetShowStyleQueue()
        {
            // Returns null when there is no format string or no style items, including when
            // showStyleItems was never set, since the constructor leaves it null.
            if (string.IsNullOrEmpty(this.showStyleFormat) || this.showStyleItems == null || this.showStyleItems.Count() == 0)
            {
                return null;
            }
            return new Queue<ShowStyleItem>();
        }

        public BaseItem()
        {
            // -1 marks a timestamp as not yet set; the subclass constructors treat any value of 0
            // or below the same way and replace it with the current stamp.
            this.sendTimestamp = -1;
            this.recvTimestamp = -1;
            this.baseColor = Color.Empty;
            this.origin = "";
            this.device = ClientDevice.未知;
            this.audience = null;
            // Titles start empty rather than null, so the Output loops in subclasses can iterate
            // without a null check; showStyleItems gets no such default and stays null.
            this.danmuTitles = new List<DanmuTitle>();
            this.showStyleFormat = "";
        }

        public static string GetClientDeviceName(ClientDevice device)
        {
            switch (device)
            {
                case ClientDevice.其他:
                    return Encrypt.TEXT("其他");
                case ClientDevice.安卓:
                    return Encrypt.TEXT("安卓");
                case ClientDevice.iOS:
                    return Encrypt.TEXT("iOS");
                case ClientDevice.手机:
                    return Encrypt.TEXT("手机");
                case ClientDevice.未知:
                    return Encrypt.TEXT("未知");
                case ClientDevice.PCWeb:
                    return Encrypt.TEXT("PCWeb");
                case ClientDevice.PC客户端:
                    return Encrypt.TEXT("PC客户端");
            }
            // Reached only for values outside the declared members, for example (ClientDevice)3,
            // which then reads the same as 未知.
            return Encrypt.TEXT("未知");
        }
    }
}
