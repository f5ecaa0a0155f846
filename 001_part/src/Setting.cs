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
            const_0, // 仅显示歌词
            const_1, // 翻译同行显示
            const_2  // 翻译换行显示
        }

        public enum PlayProgress
        {
            const_0, // 隐藏播放进度
            const_1  // 显示播放进度
        }

        public static readonly string IniPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Encrypt.TEXT("GalriVia"), Encrypt.TEXT("bgm.ini"));
        private static readonly string section = Encrypt.TEXT("console");

        public IniFile iniFile_0;
        public TranslateMode translateMode_0;
        public PlayProgress playProgress_0;
        public bool bool_0; // 新功能提示未显示
        public bool bool_1; // 桌面歌词模式提示未显示
        public bool bool_2; // 桌面歌词模式开启
        public FontSetting fontSetting_0;
        public FontSetting fontSetting_1;
        public List<SceneRegistry> list_0 = new List<SceneRegistry>();

        public Setting()
        {
            this.iniFile_0 = new IniFile(IniPath);
            this.translateMode_0 = (TranslateMode)this.iniFile_0.ReadInteger(section, Encrypt.TEXT("translateMode"), (int)TranslateMode.const_2, "UTF-8");
            this.playProgress_0 = (PlayProgress)this.iniFile_0.ReadInteger(section, Encrypt.TEXT("playProgress"), (int)PlayProgress.const_0, "UTF-8");
            this.bool_0 = this.iniFile_0.ReadBool(section, Encrypt.TEXT("featureTip"), true, "UTF-8");
            this.bool_1 = this.iniFile_0.ReadBool(section, Encrypt.TEXT("captureTip"), true, "UTF-8");
            this.bool_2 = this.iniFile_0.ReadBool(section, Encrypt.TEXT("capture"), false, "UTF-8");
            this.fontSetting_0 = new FontSetting(Encrypt.TEXT("title"), null);
            this.fontSetting_0.Load(this.iniFile_0);
            this.fontSetting_1 = new FontSetting(Encrypt.TEXT("lyric"), null);
            this.fontSetting_1.Load(this.iniFile_0);
        }

        public void method_3()
        {
            this.iniFile_0.WriteInteger(section, Encrypt.TEXT("translateMode"), (int)this.translateMode_0, "UTF-8");
        }

        public void method_5()
        {
            this.iniFile_0.WriteInteger(section, Encrypt.TEXT("playProgress"), (int)this.playProgress_0, "UTF-8");
        }

        public void method_12()
        {
            this.iniFile_0.WriteBool(section, Encrypt.TEXT("featureTip"), this.bool_0, "UTF-8");
        }

        public void method_13()
        {
            this.iniFile_0.WriteBool(section, Encrypt.TEXT("captureTip"), this.bool_1, "UTF-8");
        }

        public void method_14()
        {
            this.iniFile_0.WriteBool(section, Encrypt.TEXT("capture"), this.bool_2, "UTF-8");
        }

        /// <summary>
        /// 托盘图标的提示文字
        /// </summary>
        public static string smethod_0()
        {
            return AppOptions.string_0;
        }
    }
}
