using System;
using System.Collections.Generic;
using System.IO;
using CalabashFont;
using CalabashIni;
using CalabashPlatformsModel;
using GalriVia;

namespace BGM
{
    /// <summary>
    /// 控制台设置：存于用户应用数据目录下的 INI 文件，构造时读取，各方法保存控制台改动的项
    /// </summary>
    public class Setting
    {
        public enum TranslateMode
        {
            LyricOnly,     // 仅显示歌词
            SpaceJoin,     // 翻译同行显示
            LineBreakJoin  // 翻译换行显示
        }

        public enum PlayProgress
        {
            Hide, // 隐藏播放进度
            Show  // 显示播放进度
        }

        /// <summary>
        /// Per-user path under ApplicationData. AgentSettings reads its [update] section from this
        /// same file.
        /// </summary>
        public static readonly string IniPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Encrypt.TEXT("GalriVia"), Encrypt.TEXT("bgm.ini"));
        private static readonly string section = Encrypt.TEXT("console");

        public IniFile iniFile;
        public TranslateMode translateMode;
        public PlayProgress playProgress;
        public bool featureTipPending; // 新功能提示未显示
        public bool captureTipPending; // 桌面歌词模式提示未显示
        public bool captureEnabled; // 桌面歌词模式开启
        public FontSetting titleFont;
        public FontSetting lyricFont;
        /// <summary>
        /// Not loaded by the constructor, so it starts empty.
        /// </summary>
        public List<SceneRegistry> scenes = new List<SceneRegistry>();

        public Setting()
        {
            this.iniFile = new IniFile(IniPath);
            // Text that does not parse gives LineBreakJoin. An out-of-range number is cast without
            // a check, e.g. 7 becomes an undefined TranslateMode.
            this.translateMode = (TranslateMode)this.iniFile.ReadInteger(section, Encrypt.TEXT("translateMode"), (int)TranslateMode.LineBreakJoin, "UTF-8");
            // Text that does not parse gives Hide. The cast is not checked, as with translateMode.
            this.playProgress = (PlayProgress)this.iniFile.ReadInteger(section, Encrypt.TEXT("playProgress"), (int)PlayProgress.Hide, "UTF-8");
            // Both tips count as pending when the file holds no parsable value.
            this.featureTipPending = this.iniFile.ReadBool(section, Encrypt.TEXT("featureTip"), true, "UTF-8");
            this.captureTipPending = this.iniFile.ReadBool(section, Encrypt.TEXT("captureTip"), true, "UTF-8");
            this.captureEnabled = this.iniFile.ReadBool(section, Encrypt.TEXT("capture"), false, "UTF-8");
            this.titleFont = new FontSetting(Encrypt.TEXT("title"), null);
            this.titleFont.Load(this.iniFile);
            this.lyricFont = new FontSetting(Encrypt.TEXT("lyric"), null);
            this.lyricFont.Load(this.iniFile);
        }

        /// <summary>
        /// Each Save method writes one key, and IniFile rewrites the whole file on every write.
        /// </summary>
        public void SaveTranslateMode()
        {
            this.iniFile.WriteInteger(section, Encrypt.TEXT("translateMode"), (int)this.translateMode, "UTF-8");
        }

        public void SavePlayProgress()
        {
            this.iniFile.WriteInteger(section, Encrypt.TEXT("playProgress"), (int)this.playProgress, "UTF-8");
        }

        public void SaveFeatureTip()
        {
            this.iniFile.WriteBool(section, Encrypt.TEXT("featureTip"), this.featureTipPending, "UTF-8");
        }

        public void SaveCaptureTip()
        {
            this.iniFile.WriteBool(section, Encrypt.TEXT("captureTip"), this.captureTipPending, "UTF-8");
        }

        public void SaveCapture()
        {
            this.iniFile.WriteBool(section, Encrypt.TEXT("capture"), this.captureEnabled, "UTF-8");
        }

        /// <summary>
        /// 托盘图标的提示文字
        /// </summary>
        public static string TrayText()
        {
            return AppOptions.ProductName;
        }
    }
}
