namespace CalabashServiceModel.Grade
{
    /// <summary>
    /// 等级项目
    /// </summary>
    public class GradeItem
    {
        /// <summary>
        /// 转译后的文本
        /// </summary>
        public string text;
        /// <summary>
        /// 对应的图片
        /// </summary>
        public string imageLocation;
        /// <summary>
        /// 原始文本
        /// </summary>
        public string oriText;
        /// <summary>
        /// 最低等级，闭区间
        /// </summary>
        public int minLevel;
        /// <summary>
        /// 最高等级，闭区间
        /// </summary>
        public int maxLevel;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="text">表情对应的文本,从第一个到最后一个，用逗号隔开，这个逗号如果出现在正文，则必须转义。</param>
        /// <param name="oriText">使用&&&代表上面的text代表的含义</param>
        /// <param name="minLevel">最小代表等级，闭区间</param>
        /// <param name="maxLevel">最大代表等级，闭区间</param>
        public GradeItem(string text, string imageLocation, string oriText, int minLevel = 0, int maxLevel = int.MaxValue)
        {
            this.text = text;
            this.imageLocation = imageLocation;
            this.oriText = oriText;
            this.minLevel = minLevel;
            this.maxLevel = maxLevel;
        }
    }
}
