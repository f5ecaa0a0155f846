using System.IO;
using System.Text;

namespace GalriVia
{
    /// <summary>
    /// 文件读写（纯文本，UTF-8）
    /// </summary>
    public class FileIO
    {
        public static bool ExistFile(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// 程序所在目录
        /// </summary>
        public static string GetBaseFolder()
        {
            return DirectoryBLL.CurrentDirectory;
        }

        /// <summary>
        /// 读取文件，文件不存在时返回空串
        /// </summary>
        public static string ReadFromFile(string path, bool encrypted)
        {
            // A missing file reads as an empty string, so callers cannot tell it from an empty
            // file.
            return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : "";
        }

        /// <summary>
        /// 覆盖写入，目录不存在时创建
        /// </summary>
        public static void Write2File(string path, string text, bool encrypted)
        {
            // WriteAllText throws when the parent folder is missing, hence creating it first.
            CreateFolder(path);
            File.WriteAllText(path, text, Encoding.UTF8);
        }

        public static void Write2FileAppend(string path, string text)
        {
            CreateFolder(path);
            File.AppendAllText(path, text, Encoding.UTF8);
        }

        private static void CreateFolder(string path)
        {
            // GetFullPath first, so a bare file name resolves to the current directory's folder.
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
        }
    }
}
