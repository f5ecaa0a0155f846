using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using IniParser;
using IniParser.Model;

namespace CalabashIni
{
    /// <summary>
    /// INI 文件：读写都按给定编码，每次写入立即保存
    /// </summary>
    public class IniFile
    {
        private readonly string path;

        /// <summary>
        /// Code pages such as gb2312 (INI files, the player's KuGou.ini), which .NET reaches only
        /// through this provider, for the whole program from its start.
        /// </summary>
        [ModuleInitializer]
        internal static void RegisterCodePages()
        {
            // Without this, Encoding.GetEncoding("gb2312") throws on .NET Core. A module
            // initializer runs before any other code in this assembly.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public IniFile(string path)
        {
            this.path = path;
        }

        public string ReadString(string section, string key, string defaultValue, string encodingName)
        {
            // The whole file is parsed on every read. encodingName must be a name
            // Encoding.GetEncoding knows, e.g. "UTF-8".
            string value = Load(encodingName)[section][key];
            // The parser gives null for an absent key, so defaultValue is used.
            return value ?? defaultValue;
        }

        public int ReadInteger(string section, string key, int defaultValue, string encodingName)
        {
            // "" or text that does not parse gives defaultValue, e.g. "abc" gives the default and
            // "12" gives 12.
            return int.TryParse(ReadString(section, key, "", encodingName), out int value) ? value : defaultValue;
        }

        public bool ReadBool(string section, string key, bool defaultValue, string encodingName)
        {
            // Only "true"/"false" are accepted, in any case, so "1" or "yes" gives the default.
            return bool.TryParse(ReadString(section, key, "", encodingName), out bool value) ? value : defaultValue;
        }

        public void WriteString(string section, string key, string value, string encodingName)
        {
            // Re-reads before changing one key, so keys written since the last read are kept in
            // the rewritten file.
            IniData data = Load(encodingName);
            data[section][key] = value;
            string folder = Path.GetDirectoryName(Path.GetFullPath(this.path));
            // Creates the folder on the first save. It does nothing if the folder already exists.
            Directory.CreateDirectory(folder);
            new FileIniDataParser().WriteFile(this.path, data, Encoding.GetEncoding(encodingName));
        }

        public void WriteInteger(string section, string key, int value, string encodingName)
        {
            WriteString(section, key, value.ToString(), encodingName);
        }

        public void WriteBool(string section, string key, bool value, string encodingName)
        {
            // Written as "True"/"False", which ReadBool parses back.
            WriteString(section, key, value.ToString(), encodingName);
        }

        private IniData Load(string encodingName)
        {
            // A missing file reads as empty data, and the next write creates it.
            if (!File.Exists(this.path))
            {
                return new IniData();
            }
            return new FileIniDataParser().ReadFile(this.path, Encoding.GetEncoding(encodingName));
        }
    }
}
