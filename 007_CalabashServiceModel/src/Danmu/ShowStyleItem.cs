using System;
using System.Drawing;

namespace CalabashServiceModel.Danmu
{
    public class ShowStyleItem
    {
        /// <summary>
        /// 数据
        /// </summary>
        public string data;
        /// <summary>
        /// 数据类型
        /// </summary>
        public DataType dataType;
        /// <summary>
        /// 组件类型
        /// </summary>
        public ComponentType componentType;
        /// <summary>
        /// 颜色
        /// </summary>
        public Color color;
        /// <summary>
        /// 长度限制
        /// </summary>
        public int limitLength;

        /// <summary>
        /// A limitLength of -1 is the default.
        /// </summary>
        public ShowStyleItem(string data, DataType dataType, ComponentType componentType, Color color, int limitLength = -1)
        {
            this.data = data;
            this.dataType = dataType;
            this.componentType = componentType;
            this.color = color;
            this.limitLength = limitLength;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public enum DataType
        {
            /// <summary>
            /// 字符
            /// </summary>
            String = 1,
            /// <summary>
            /// 图片文件路径
            /// </summary>
            ImagePath = 11,
            /// <summary>
            /// 图片url（网址）
            /// </summary>
            ImageUrl = 12,
        }

        /// <summary>
        /// 组件类型
        /// </summary>
        public enum ComponentType
        {
            /// <summary>
            /// 未知参数
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// 观众名称
            /// </summary>
            AudienceName = 1,
            /// <summary>
            /// 观众等级
            /// </summary>
            AudienceLevel = 2,
            /// <summary>
            /// 观众头衔
            /// </summary>
            AudienceTitle = 3,
            /// <summary>
            /// 观众身份
            /// </summary>
            AudienceRole = 4,
            /// <summary>
            /// 观众设备
            /// </summary>
            AudienceDevice = 5,

            /// <summary>
            /// 弹幕内容
            /// </summary>
            DanmuContent = 11,

            /// <summary>
            /// 礼物名称
            /// </summary>
            GiftName = 21,
            /// <summary>
            /// 礼物数量
            /// </summary>
            GiftNumber = 22,
            /// <summary>
            /// 礼物连击数
            /// </summary>
            GiftCombo = 23,

            /// <summary>
            /// 进入房间的动作
            /// </summary>
            JoinRoomAction = 31,
            /// <summary>
            /// 交通风格
            /// </summary>
            JoinRoomTransport = 32,

            /// <summary>
            /// 关注动作
            /// </summary>
            FollowAction = 41
        }
    }
}
