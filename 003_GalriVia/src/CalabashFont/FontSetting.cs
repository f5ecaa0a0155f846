/*
 * Holds one text-style profile (font, colours, opacity, scrolling, random colour, underline,
 * vertical, background, outline and the "extend" box options) and moves it to and from one INI
 * section. Class-wide static defaults seed every new instance through field initializers, are the
 * fallbacks in Load, and are the target of Reverse. SetDefault, also called by the constructor
 * when given a template, overwrites those statics for the whole process. Save and Load use the
 * same section, the result of Encrypt.TEXT("font") followed by suffix, and each key name goes
 * through Encrypt.TEXT as well. Colours and the font are stored as JSON strings, and the other
 * values as INI integers or booleans.
 */
using CalabashIni;
using GalriVia;
using Newtonsoft.Json;
using System;
using System.Windows.Media;

namespace CalabashFont
{
    public class FontSetting
    {
        #region settingV
        /// <summary>
        /// Static defaults shared by every instance; since they are mutable, any SetDefault call
        /// changes what later instances, Load fallbacks and Reverse produce.
        /// </summary>
        public static WpfFont.WpfFontStyle defaultWpfFont;
        public static WpfColor defaultFontColor;
        public static int defaultTextOpacity;
        public static int defaultScrollSpeed;
        public static int defaultUserScrollSpeed;
        public static Boolean defaultIsRandomColor;
        public static int defaultRandomColorStyle;
        public static int defaultRandomColorFrequence;
        public static Boolean defaultUnderline;
        public static Boolean defaultVertical;
        public static Boolean defaultIsBackgroundColor;
        public static WpfColor defaultBackgroundColor;
        public static int defaultBackgroundAlpha;
        public static Boolean defaultUseOutline;
        public static WpfColor defaultOuterColor;
        public static int defaultOutlineSize;
        public static int defaultOutlineOpacity;
        public static Boolean defaultUseTextExtents;
        public static int defaultExtendWidth;
        public static int defaultExtendHeight;
        public static Boolean defaultWrap;
        public static Boolean defaultScrollMode;
        public static int defaultAlign;

        /// <summary>
        /// Seeds the defaults before the first instance exists, so the first object's field
        /// initializers see these values unless SetDefault has run in between.
        /// </summary>
        static FontSetting()
        {
            // The default font comes from generateWpfFontStyle, so it has size 15 and normal
            // weight.
            defaultWpfFont = FontSetting.generateWpfFontStyle(Encrypt.TEXT("Microsoft YaHei"));
            // Each colour default is its own WpfColor: opaque black with a one-slot custom-colour
            // array holding 0. WpfColor is a class, so instances that take a default refer to that
            // same object.
            defaultFontColor = new WpfColor(System.Windows.Media.Color.FromRgb(0, 0, 0), new int[1]);
            defaultTextOpacity = 100;
            defaultScrollSpeed = 0;
            defaultUserScrollSpeed = 50;
            defaultIsRandomColor = false;
            defaultRandomColorStyle = 0;
            defaultRandomColorFrequence = 0;
            defaultUnderline = false;
            defaultVertical = false;
            defaultIsBackgroundColor = false;
            defaultBackgroundColor = new WpfColor(System.Windows.Media.Color.FromRgb(0, 0, 0), new int[1]);
            defaultBackgroundAlpha = 100;
            defaultUseOutline = false;
            defaultOuterColor = new WpfColor(System.Windows.Media.Color.FromRgb(0, 0, 0), new int[1]);
            defaultOutlineSize = 0;
            defaultOutlineOpacity = 100;
            defaultUseTextExtents = false;
            defaultExtendWidth = 30;
            defaultExtendHeight = 30;
            defaultWrap = false;
            defaultScrollMode = false;
            defaultAlign = 0;
        }

        /// <summary>
        /// Appended to the section name so several profiles can live side by side in one INI file,
        /// each under a different suffix.
        /// </summary>
        public String suffix = "";

        /// <summary>
        /// Field initializers run before this body, so this instance starts with the defaults as
        /// they were before the call. SetDefault then copies defaultFontSetting's values into the
        /// statics, which changes later instances, Load fallbacks and Reverse, but not this object.
        /// For example, if defaultTextOpacity is 100 and the template has textOpacity 60, this
        /// instance keeps 100 while the next new instance gets 60.
        /// </summary>
        public FontSetting(String suffix, FontSetting defaultFontSetting)
        {
            this.suffix = suffix;
            if (defaultFontSetting != null)
            {
                SetDefault(defaultFontSetting);
            }
        }

        /// <summary>
        /// Writes every property as a key under the suffixed section. The font and the three
        /// colours go through their ToSaveJsonString helpers, and the other values are written as
        /// integers or booleans. Returns false for a null file, or after logging any exception with
        /// LogType.JSON; keys written before the failure stay in the file.
        /// </summary>
        public Boolean Save(IniFile iniFile)
        {
            try
            {
                if (iniFile == null) return false;
                iniFile.WriteString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("wpfFont"), WpfFont.ToSaveJsonString(this.wpfFont), "UTF-8");
                iniFile.WriteString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("fontColor"), WpfColor.ToSaveJsonString(this.fontColor), "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("textOpacity"), this.textOpacity, "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("scrollSpeed"), this.scrollSpeed, "UTF-8");
                iniFile.WriteBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("isRandomColor"), this.isRandomColor, "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("randomColorStyle"), this.randomColorStyle, "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("randomColorFrequence"), this.randomColorFrequence, "UTF-8");
                iniFile.WriteBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("underline"), this.underline, "UTF-8");
                iniFile.WriteBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("vertical"), this.vertical, "UTF-8");
                iniFile.WriteBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("isBackgroundColor"), this.isBackgroundColor, "UTF-8");
                iniFile.WriteString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("backgroundColor"), WpfColor.ToSaveJsonString(this.backgroundColor), "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("backgroundOpacity"), this.backgroundOpacity, "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("scrollSpeed"), this.scrollSpeed, "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("userScrollSpeed"), this.userScrollSpeed, "UTF-8");
                iniFile.WriteBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("useOutline"), this.useOutline, "UTF-8");
                iniFile.WriteString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("outlineColor"), WpfColor.ToSaveJsonString(this.outlineColor), "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("outlineSize"), this.outlineSize, "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("outlineOpacity"), this.outlineOpacity, "UTF-8");
                iniFile.WriteBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("useTextExtents"), this.useTextExtents, "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("extendWidth"), this.extendWidth, "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("extendHeight"), this.extendHeight, "UTF-8");
                iniFile.WriteBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("wrap"), this.wrap, "UTF-8");
                iniFile.WriteBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("scrollMode"), this.scrollMode, "UTF-8");
                iniFile.WriteInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("align"), this.align, "UTF-8");
            }
            catch (Exception ex)
            {
                Log.Write(ex, GalriVia.Log.LogType.JSON);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads each key back into the matching property. String keys (the font and the three
        /// colours) are tested for emptiness and replaced by the current static default when empty.
        /// Integer and boolean keys pass the current static default as the fallback argument, so
        /// what a missing key becomes depends on any earlier SetDefault call.
        /// </summary>
        public Boolean Load(IniFile iniFile)
        {
            try
            {
                if (iniFile == null) return false;

                // A non-empty font string goes to WpfFont.LoadJsonString; an empty or absent key
                // yields defaultWpfFont itself.
                String defaultFontJson = iniFile.ReadString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("wpfFont"), "", "UTF-8");
                if (String.IsNullOrEmpty(defaultFontJson) == true) this.wpfFont = defaultWpfFont;
                else this.wpfFont = WpfFont.LoadJsonString(defaultFontJson);

                // The key is read once for the emptiness test and again for parsing.
                // WpfColor.LoadJsonString returns a new white WpfColor when parsing throws, so
                // malformed text gives white, not the black default.
                if (String.IsNullOrEmpty(iniFile.ReadString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("fontColor"), "", "UTF-8")) == true) this.fontColor = defaultFontColor;
                else this.fontColor = WpfColor.LoadJsonString(iniFile.ReadString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("fontColor"), "", "UTF-8"));

                this.textOpacity = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("textOpacity"), defaultTextOpacity, "UTF-8");
                this.scrollSpeed = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("scrollSpeed"), defaultScrollSpeed, "UTF-8");
                this.isRandomColor = iniFile.ReadBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("isRandomColor"), defaultIsRandomColor, "UTF-8");
                this.randomColorStyle = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("randomColorStyle"), defaultRandomColorStyle, "UTF-8");
                this.randomColorFrequence = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("randomColorFrequence"), defaultRandomColorFrequence, "UTF-8");
                this.underline = iniFile.ReadBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("underline"), defaultUnderline, "UTF-8");
                this.vertical = iniFile.ReadBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("vertical"), defaultVertical, "UTF-8");
                this.isBackgroundColor = iniFile.ReadBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("isBackgroundColor"), defaultIsBackgroundColor, "UTF-8");

                if (String.IsNullOrEmpty(iniFile.ReadString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("backgroundColor"), "", "UTF-8")) == true) this.backgroundColor = defaultBackgroundColor;
                else this.backgroundColor = WpfColor.LoadJsonString(iniFile.ReadString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("backgroundColor"), "", "UTF-8"));

                // The INI key is backgroundOpacity, while its fallback comes from
                // defaultBackgroundAlpha; both names refer to the same setting.
                this.backgroundOpacity = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("backgroundOpacity"), defaultBackgroundAlpha, "UTF-8");
                this.scrollSpeed = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("scrollSpeed"), defaultScrollSpeed, "UTF-8");
                this.userScrollSpeed = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("userScrollSpeed"), defaultUserScrollSpeed, "UTF-8");
                this.useOutline = iniFile.ReadBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("useOutline"), defaultUseOutline, "UTF-8");

                // The outline colour's fallback is held in defaultOuterColor, under a different
                // name from the outlineColor property and key.
                if (String.IsNullOrEmpty(iniFile.ReadString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("outlineColor"), "", "UTF-8")) == true) this.outlineColor = defaultOuterColor;
                else this.outlineColor = WpfColor.LoadJsonString(iniFile.ReadString(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("outlineColor"), "", "UTF-8"));

                this.outlineSize = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("outlineSize"), defaultOutlineSize, "UTF-8");
                this.outlineOpacity = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("outlineOpacity"), defaultOutlineOpacity, "UTF-8");
                this.useTextExtents = iniFile.ReadBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("useTextExtents"), defaultUseTextExtents, "UTF-8");
                this.extendWidth = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("extendWidth"), defaultExtendWidth, "UTF-8");
                this.extendHeight = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("extendHeight"), defaultExtendHeight, "UTF-8");
                this.wrap = iniFile.ReadBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("wrap"), defaultWrap, "UTF-8");
                this.scrollMode = iniFile.ReadBool(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("scrollMode"), defaultScrollMode, "UTF-8");
                this.align = iniFile.ReadInteger(Encrypt.TEXT("font") + suffix, Encrypt.TEXT("align"), defaultAlign, "UTF-8");
            }
            catch(Exception ex)
            {
                // Properties assigned before the exception keep their new values, and the later
                // ones keep their old values, so a false result can leave a partly loaded profile.
                Log.Write(ex, Log.LogType.JSON);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resets every property to the current static defaults, which are the static-constructor
        /// values only if SetDefault has not run since. Afterwards the colour properties refer to
        /// the same WpfColor objects as the defaults, so editing fontColor.color in place also
        /// changes defaultFontColor.
        /// </summary>
        public Boolean Reverse()
        {
            try
            {
                wpfFont = FontSetting.defaultWpfFont;
                fontColor = FontSetting.defaultFontColor;
                textOpacity = FontSetting.defaultTextOpacity;
                scrollSpeed = FontSetting.defaultScrollSpeed;
                isRandomColor = FontSetting.defaultIsRandomColor;
                randomColorStyle = FontSetting.defaultRandomColorStyle;
                randomColorFrequence = FontSetting.defaultRandomColorFrequence;
                underline = FontSetting.defaultUnderline;
                vertical = FontSetting.defaultVertical;
                isBackgroundColor = FontSetting.defaultIsBackgroundColor;
                backgroundColor = FontSetting.defaultBackgroundColor;
                backgroundOpacity = FontSetting.defaultBackgroundAlpha;
                scrollSpeed = FontSetting.defaultScrollSpeed;
                userScrollSpeed = FontSetting.defaultUserScrollSpeed;
                useOutline = FontSetting.defaultUseOutline;
                outlineColor = FontSetting.defaultOuterColor;
                outlineSize = FontSetting.defaultOutlineSize;
                outlineOpacity = FontSetting.defaultOutlineOpacity;
                useTextExtents = FontSetting.defaultUseTextExtents;
                extendWidth = FontSetting.defaultExtendWidth;
                extendHeight = FontSetting.defaultExtendHeight;
                wrap = FontSetting.defaultWrap;
                scrollMode = FontSetting.defaultScrollMode;
                align = FontSetting.defaultAlign;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the given profile into the static defaults and changes nothing on this instance.
        /// Colours are copied by reference, so later in-place edits to fontSetting's colours carry
        /// into the defaults. A null argument throws on the first assignment, before any static
        /// changes; the exception is caught and false is returned.
        /// </summary>
        public Boolean SetDefault(FontSetting fontSetting)
        {
            try
            {
                FontSetting.defaultWpfFont = fontSetting.wpfFont;
                FontSetting.defaultFontColor = fontSetting.fontColor;
                FontSetting.defaultTextOpacity = fontSetting.textOpacity;
                FontSetting.defaultScrollSpeed = fontSetting.scrollSpeed;
                FontSetting.defaultIsRandomColor = fontSetting.isRandomColor;
                FontSetting.defaultRandomColorStyle = fontSetting.randomColorStyle;
                FontSetting.defaultRandomColorFrequence = fontSetting.randomColorFrequence;
                FontSetting.defaultUnderline = fontSetting.underline;
                FontSetting.defaultVertical = fontSetting.vertical;
                FontSetting.defaultIsBackgroundColor = fontSetting.isBackgroundColor;
                FontSetting.defaultBackgroundColor = fontSetting.backgroundColor;
                FontSetting.defaultBackgroundAlpha = fontSetting.backgroundOpacity;
                FontSetting.defaultScrollSpeed = fontSetting.scrollSpeed;
                FontSetting.defaultUserScrollSpeed = fontSetting.userScrollSpeed;
                FontSetting.defaultUseOutline = fontSetting.useOutline;
                FontSetting.defaultOuterColor = fontSetting.outlineColor;
                FontSetting.defaultOutlineSize = fontSetting.outlineSize;
                FontSetting.defaultOutlineOpacity = fontSetting.outlineOpacity;
                FontSetting.defaultUseTextExtents = fontSetting.useTextExtents;
                FontSetting.defaultExtendWidth = fontSetting.extendWidth;
                FontSetting.defaultExtendHeight = fontSetting.extendHeight;
                FontSetting.defaultWrap = fontSetting.wrap;
                FontSetting.defaultScrollMode = fontSetting.scrollMode;
                FontSetting.defaultAlign = fontSetting.align;
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region static method

        /// <summary>
        /// Builds a style with the given family name, size 15 and normal weight; the static
        /// constructor uses it for the default font.
        /// </summary>
        public static WpfFont.WpfFontStyle generateWpfFontStyle(String fontName)
        {
            WpfFont.WpfFontStyle style = new WpfFont.WpfFontStyle();
            style.Family = new System.Windows.Media.FontFamily(fontName);
            style.fontSize = 15;
            style.Weight = System.Windows.FontWeights.Normal;
            return style;
        }

    #endregion

    #region private variables

        /// <summary>
        /// Backing fields are initialised from the statics when each instance is created. Several
        /// names differ from their properties: _fontAlpha backs textOpacity, _fontScroll backs
        /// scrollSpeed, _isOuterColor backs useOutline, _outerSize backs outlineSize, _isExtend
        /// backs useTextExtents, and _isExtendWrap, _isExtendScroll and _extendAlign back wrap,
        /// scrollMode and align.
        /// </summary>
        private WpfFont.WpfFontStyle _wpfFont = defaultWpfFont;
        private WpfColor _fontColor = defaultFontColor;
        private int _fontAlpha = defaultTextOpacity;
        private int _fontScroll = defaultScrollSpeed;
        private int _userScrollSpeed = defaultUserScrollSpeed;
        private Boolean _isRandomColor = defaultIsRandomColor;
        private int _randomColorStyle = defaultRandomColorStyle;
        private int _randomColorFrequence = defaultRandomColorFrequence;
        private Boolean _underline = defaultUnderline;
        private Boolean _isVertical = defaultVertical;

        private Boolean _isBackgroundColor = defaultIsBackgroundColor;
        private WpfColor _backgroundColor = defaultBackgroundColor;
        private int _backgroundAlpha = defaultBackgroundAlpha;

        private Boolean _isOuterColor = FontSetting.defaultUseOutline;
        private WpfColor _outerColor = FontSetting.defaultOuterColor;
        private int _outerSize = FontSetting.defaultOutlineSize;
        private int _outerAlpha = FontSetting.defaultOutlineOpacity;

        private Boolean _isExtend = defaultUseTextExtents;
        private int _extendWidth = defaultExtendWidth;
        private int _extendHeight = defaultExtendHeight;
        private Boolean _isExtendWrap = defaultWrap;
        private Boolean _isExtendScroll = defaultScrollMode;
        private int _extendAlign = defaultAlign;
    #endregion


        /// <summary>
        /// Newtonsoft serializes the public members, meaning suffix and the public properties; the
        /// private backing fields and the static defaults are not included by default.
        /// </summary>
        public String ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

    #region property
        /// <summary>
        /// Every property below is a plain get/set with no validation or clamping, so out-of-range
        /// values such as a negative opacity are stored and saved as given.
        /// </summary>
        public WpfFont.WpfFontStyle wpfFont
        {
            get
            {
                return this._wpfFont;
            }
            set
            {
                this._wpfFont = value;
            }
        }

        public WpfColor fontColor
        {
            get
            {
                return this._fontColor;
            }
            set
            {
                this._fontColor = value;
            }
        }

        /// <summary>
        /// Stored under the INI key textOpacity; the default is 100.
        /// </summary>
        public int textOpacity
        {
            get
            {
                return this._fontAlpha;
            }
            set
            {
                this._fontAlpha = value;
            }
        }

        /// <summary>
        /// scrollSpeed (default 0) and userScrollSpeed (default 50) are separate values with
        /// separate INI keys and are never derived from each other here.
        /// </summary>
        public int scrollSpeed
        {
            get
            {
                return this._fontScroll;
            }
            set
            {
                this._fontScroll = value;
            }
        }

        public int userScrollSpeed
        {
            get
            {
                return this._userScrollSpeed;
            }
            set
            {
                this._userScrollSpeed = value;
            }
        }

        public Boolean isRandomColor
        {
            get
            {
                return this._isRandomColor;
            }
            set
            {
                this._isRandomColor = value;
            }
        }

        /// <summary>
        /// randomColorStyle and randomColorFrequence are plain integers that default to 0; this
        /// class does not interpret them.
        /// </summary>
        public int randomColorStyle
        {
            get
            {
                return this._randomColorStyle;
            }
            set
            {
                this._randomColorStyle = value;
            }
        }

        public int randomColorFrequence
        {
            get
            {
                return this._randomColorFrequence;
            }
            set
            {
                this._randomColorFrequence = value;
            }
        }

        public Boolean underline
        {
            get
            {
                return this._underline;
            }
            set
            {
                this._underline = value;
            }
        }

        public Boolean vertical
        {
            get
            {
                return this._isVertical;
            }
            set
            {
                this._isVertical = value;
            }
        }

        public Boolean isBackgroundColor
        {
            get
            {
                return this._isBackgroundColor;
            }
            set
            {
                this._isBackgroundColor = value;
            }
        }

        public WpfColor backgroundColor
        {
            get
            {
                return this._backgroundColor;
            }
            set
            {
                this._backgroundColor = value;
            }
        }

        /// <summary>
        /// Default 100, taken from defaultBackgroundAlpha; saved under the key backgroundOpacity.
        /// </summary>
        public int backgroundOpacity
        {
            get
            {
                return this._backgroundAlpha;
            }
            set
            {
                this._backgroundAlpha = value;
            }
        }

        /// <summary>
        /// Backed by _isOuterColor and saved as useOutline. It works together with outlineColor,
        /// outlineSize (default 0) and outlineOpacity (default 100).
        /// </summary>
        public Boolean useOutline
        {
            get
            {
                return this._isOuterColor;
            }
            set
            {
                this._isOuterColor = value;
            }
        }

        public WpfColor outlineColor
        {
            get
            {
                return this._outerColor;
            }
            set
            {
                this._outerColor = value;
            }
        }

        public int outlineSize
        {
            get
            {
                return this._outerSize;
            }
            set
            {
                this._outerSize = value;
            }
        }

        public int outlineOpacity
        {
            get
            {
                return this._outerAlpha;
            }
            set
            {
                this._outerAlpha = value;
            }
        }

        public Boolean useTextExtents
        {
            get
            {
                return this._isExtend;
            }
            set
            {
                this._isExtend = value;
            }
        }

        /// <summary>
        /// extendWidth and extendHeight both default to 30 and are saved as integers under their
        /// own keys.
        /// </summary>
        public int extendWidth
        {
            get
            {
                return this._extendWidth;
            }
            set
            {
                this._extendWidth = value;
            }
        }

        public int extendHeight
        {
            get
            {
                return this._extendHeight;
            }
            set
            {
                this._extendHeight = value;
            }
        }

        public Boolean wrap
        {
            get
            {
                return this._isExtendWrap;
            }
            set
            {
                this._isExtendWrap = value;
            }
        }

        public Boolean scrollMode
        {
            get
            {
                return this._isExtendScroll;
            }
            set
            {
                this._isExtendScroll = value;
            }
        }

        /// <summary>
        /// Alignment is stored as a bare integer that defaults to 0; this class gives no meaning to
        /// its values.
        /// </summary>
        public int align
        {
            get
            {
                return this._extendAlign;
            }
            set
            {
                this._extendAlign = value;
            }
        }

    #endregion
    }
}
