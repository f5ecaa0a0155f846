using CalabashFont;

namespace CalabashShareMemory
{
    /// <summary>
    /// 字体块的内容：FontSetting 的各项取成普通值（颜色为 #AARRGGBB 文本），
    /// 不带 WPF 对象，工作线程也可以写出它的 JSON
    /// </summary>
    public class FontPayload
    {
        public string fontFamily;
        public double fontSize;
        public int fontWeight;
        public string fontStyle;
        public string fontColor;
        public int textOpacity;
        public int scrollSpeed;
        public int userScrollSpeed;
        public bool isRandomColor;
        public int randomColorStyle;
        public int randomColorFrequence;
        public bool underline;
        public bool vertical;
        public bool isBackgroundColor;
        public string backgroundColor;
        public int backgroundOpacity;
        public bool useOutline;
        public string outlineColor;
        public int outlineSize;
        public int outlineOpacity;
        public bool useTextExtents;
        public int extendWidth;
        public int extendHeight;
        public bool wrap;
        public bool scrollMode;
        public int align;

        /// <summary>
        /// Copies plain values out of setting, so later changes to setting do not reach this
        /// payload.
        /// </summary>
        public FontPayload(FontSetting setting)
        {
            WpfFont.WpfFontStyle font = setting.wpfFont;
            // Family may be null. "" keeps the JSON field a string.
            this.fontFamily = font.Family == null ? "" : font.Family.Source;
            this.fontSize = font.fontSize;
            // OpenType weight number, e.g. Normal gives 400 and Bold gives 700.
            this.fontWeight = font.Weight.ToOpenTypeWeight();
            // Style name, such as "Normal" or "Italic".
            this.fontStyle = font.Style.ToString();
            // Color.ToString gives #AARRGGBB, e.g. opaque red is "#FFFF0000". Background and
            // outline colors follow the same form.
            this.fontColor = setting.fontColor.color.ToString();
            this.textOpacity = setting.textOpacity;
            this.scrollSpeed = setting.scrollSpeed;
            this.userScrollSpeed = setting.userScrollSpeed;
            this.isRandomColor = setting.isRandomColor;
            this.randomColorStyle = setting.randomColorStyle;
            this.randomColorFrequence = setting.randomColorFrequence;
            this.underline = setting.underline;
            this.vertical = setting.vertical;
            this.isBackgroundColor = setting.isBackgroundColor;
            this.backgroundColor = setting.backgroundColor.color.ToString();
            this.backgroundOpacity = setting.backgroundOpacity;
            this.useOutline = setting.useOutline;
            this.outlineColor = setting.outlineColor.color.ToString();
            this.outlineSize = setting.outlineSize;
            this.outlineOpacity = setting.outlineOpacity;
            this.useTextExtents = setting.useTextExtents;
            this.extendWidth = setting.extendWidth;
            this.extendHeight = setting.extendHeight;
            this.wrap = setting.wrap;
            this.scrollMode = setting.scrollMode;
            this.align = setting.align;
        }
    }
}
