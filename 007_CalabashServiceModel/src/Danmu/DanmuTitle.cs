namespace CalabashServiceModel.Danmu
{
    /// <summary>
    /// Holds one title badge. The level is shown only when there is no title text and the level is
    /// above 0.
    /// </summary>
    public class DanmuTitle
    {
        /// <summary>
        /// 头衔
        /// </summary>
        public string title;
        /// <summary>
        /// 等级
        /// </summary>
        public string grade;
        /// <summary>
        /// 数字、数值
        /// </summary>
        public int level;

        /// <summary>
        /// 图片
        /// </summary>
        public string imageUrl;
        /// <summary>
        /// 背景色
        /// </summary>
        public string backgroundUrl;
        /// <summary>
        /// 词条所拥有的优先级
        /// </summary>
        public int weight;

        /// <summary>
        /// 头衔来源类型
        /// </summary>
        public enum DanmuTitles
        {
            /// <summary>
            /// The values are not bit flags; 0x3 equals 0x1 | 0x2.
            /// </summary>
            平台头衔 = 0x1, 房间头衔 = 0x2, 土豪头衔 = 0x3, 其他头衔 = 0x4,
            酬勤头衔 = 0xB
        }

        /// <summary>
        /// 当前构造方法
        /// </summary>
        /// <param name="title">头衔</param>
        /// <param name="grade">等级</param>
        /// <param name="weight">优先级</param>
        /// <param name="level">数字/数值</param>
        public DanmuTitle(string title, string grade, int weight, int level = -1, string imageUrl = "", string backgroundUrl = "")
        {
            this.title = title;
            this.grade = grade;
            this.weight = weight;
            this.level = level;
            this.imageUrl = imageUrl;
            this.backgroundUrl = backgroundUrl;
        }
    }
}
