namespace CalabashServiceModel.Face
{
    /// <summary>
    /// 表情项目
    /// </summary>
    public class FaceItem
    {
        /// <summary>
        /// 转译后的文本
        /// </summary>
        public string translatedText;
        /// <summary>
        /// 表情对应的图片路径
        /// </summary>
        public string imageLocation;
        /// <summary>
        /// 原始文本
        /// </summary>
        public string oriText;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="oriText">原始文本</param>
        /// <param name="translatedText">表情对应的文本,从第一个到最后一个，用逗号隔开，这个逗号如果出现在正文，则必须转义。</param>
        /// <param name="imageLocation">表情展示对应的图片，可以是本地的任意图片任意路径，也可以是网络图片，还可以是内嵌的特殊图片，不指定图片使用替代文字展示。</param>
        public FaceItem(string oriText, string translatedText, string imageLocation = "")
        {
            this.translatedText = translatedText;
            this.imageLocation = imageLocation;
            this.oriText = oriText;
        }
    }
}
