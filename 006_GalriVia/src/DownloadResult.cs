using System.IO;
using Microsoft.Win32;
using System.ServiceProcess;

namespace GalriVia
{
    /// <summary>
    /// Zero means success, negative values are failures, and the only positive value is the
    /// not-yet-started state.
    /// </summary>
    public enum DownloadResult
    {
        WaitStart = 1,
        /// <summary>
        /// 下载成功,File Sha1 Match
        /// </summary>
        Success = 0,
        /// <summary>
        /// 未知错误.
        /// </summary>
        UnknownError = -1,
        /// <summary>
        /// The values from -11 down are distinct failure codes; keep them stable if they are stored
        /// or compared as numbers.
        /// </summary>
        UrlError = -11,
        /// <summary>
        /// Network is not OK. may be network error or stopped.
        /// </summary>
        NetworkError = -12,
        /// <summary>
        /// File Length Match, But Hash is Not Match, 
        /// please try again.
        /// </summary>
        HashError = -13,
        /// <summary>
        /// File name is not match.
        /// </summary>
        FilePathError = -14
    }
}
