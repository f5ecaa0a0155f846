using System;

namespace GalriVia
{
    /// <summary>
    /// 目录
    /// </summary>
    public class DirectoryBLL
    {
        /// <summary>
        /// 程序所在目录
        /// </summary>
        public static string CurrentDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}
