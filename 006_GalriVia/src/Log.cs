/*
 * Appends timestamped text lines to one log file per day, kept in a folder under the user's
 * personal folder and named after the running process's main module with ".exe" removed. Write
 * always records Error, Fatal and SignIn entries and records other types only while isDebug is
 * true; Write2 applies the same filter without the SignIn case. The Exception overloads join the
 * message and stack trace and hand the result to the string overloads. WriteRepath writes untagged
 * lines to a caller-given directory, only in debug mode. Any failure while logging is caught and
 * discarded, so logging never throws to the caller.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace GalriVia
{
    /// <summary>
    /// 日志
    /// </summary>
    public class Log
    {
        /// <summary>
        /// 是否启用Debug
        /// </summary>
        public static bool isDebug = false;

        /// <summary>
        /// 日志文件路径
        /// </summary>
        public static string basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Encrypt.TEXT("Calabash"), Encrypt.TEXT("log"), Process.GetCurrentProcess().MainModule.ModuleName.Replace(".exe", ""));

        /// <summary>
        /// The type picks the tag written before each message; Unknown and JSON have no tag case in
        /// either Write method, so their lines carry an empty tag.
        /// </summary>
        public enum LogType
        {
            Debug,
            Error,
            Info,
            Warning,
            Fatal,
            Unknown,
            SignIn,
            JSON
        }

        /// <summary>
        /// 日志
        /// </summary>
        public static void Write(string message, LogType type = LogType.Unknown)
        {
            try
            {
                // Error, Fatal and SignIn pass the filter whatever isDebug is; every other type,
                // including the Unknown default, is dropped unless debug mode is on.
                if (isDebug || type == LogType.Error || type == LogType.Fatal || type == LogType.SignIn)
                {
                    string typeMsg;
                    // The folder is created on demand before the first write, so a missing log
                    // directory does not cause the write to fail.
                    if (!Directory.Exists(basePath))
                    {
                        Directory.CreateDirectory(basePath);
                    }
                    // The file name comes from today's date, so entries roll into a new file each
                    // day, and AppendText opens it in append mode, creating it if absent.
                    var log = File.AppendText(Path.Combine(basePath, DateTime.Now.ToString(Encrypt.TEXT("yyyyMMdd")) + Encrypt.TEXT(".Log")));
                    typeMsg = "";
                    switch (type)
                    {
                        case LogType.Debug:
                            typeMsg = Encrypt.TEXT("[Debug] ");
                            break;
                        case LogType.Error:
                            typeMsg = Encrypt.TEXT("[Error] ");
                            break;
                        case LogType.Info:
                            typeMsg = Encrypt.TEXT("[Info] ");
                            break;
                        case LogType.Warning:
                            typeMsg = Encrypt.TEXT("[Warning] ");
                            break;
                         case LogType.Fatal:
                            typeMsg = Encrypt.TEXT("[Fatal] ");
                            break;
                         case LogType.SignIn:
                            typeMsg = Encrypt.TEXT("[SignIn] ");
                            break;
                     }
                    // A line looks like the timestamp, then the tag, then the message, for example
                    // "2020-01-02 03:04:05: [Error] text".
                    log.WriteLine(DateTime.Now.ToString(Encrypt.TEXT("yyyy-MM-dd HH:mm:ss: ")) + typeMsg + message);
                    // Closing after every line releases the file straight away, so each call
                    // reopens the file.
                    log.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 日志
        /// </summary>
        public static void Write2(string message, LogType type = LogType.Unknown)
        {
            try
            {
                // Unlike Write, SignIn is not exempt here: it is written only in debug mode, and
                // then with no tag.
                if (isDebug || type == LogType.Error || type == LogType.Fatal)
                {
                    string typeMsg;
                    if (!Directory.Exists(basePath))
                    {
                        Directory.CreateDirectory(basePath);
                    }
                    var log = File.AppendText(Path.Combine(basePath, DateTime.Now.ToString(Encrypt.TEXT("yyyyMMdd")) + Encrypt.TEXT(".Log")));
                    typeMsg = "";
                    switch (type)
                    {
                        case LogType.Debug:
                            typeMsg = Encrypt.TEXT("[Debug] ");
                            break;
                        case LogType.Error:
                            typeMsg = Encrypt.TEXT("[Error] ");
                            break;
                        case LogType.Info:
                            typeMsg = Encrypt.TEXT("[Info] ");
                            break;
                        case LogType.Warning:
                            typeMsg = Encrypt.TEXT("[Warning] ");
                            break;
                        case LogType.Fatal:
                            typeMsg = Encrypt.TEXT("[Fatal] ");
                            break;
                    }
                    log.WriteLine(DateTime.Now.ToString(Encrypt.TEXT("yyyy-MM-dd HH:mm:ss: ")) + typeMsg + message);
                    log.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 日志
        /// </summary>
        public static void Write(Exception exception, LogType type = LogType.Unknown)
        {
            // Message and stack trace are split by a newline, so one exception takes several lines
            // in the file.
            Write(exception.Message + Environment.NewLine + exception.StackTrace, type);
        }

        /// <summary>
        /// 指定目录写入日志
        /// </summary>
        public static void WriteRepath(string path, string message)
        {
            try
            {
                // Nothing is written here unless isDebug is true, whatever the message.
                if (isDebug)
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    var log = File.AppendText(Path.Combine(path, DateTime.Now.ToString("yyyyMMdd") + Encrypt.TEXT(".Log")));
                    log.WriteLine(DateTime.Now.ToString(Encrypt.TEXT("yyyy-MM-dd HH:mm:ss:  ")) + message);
                    log.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 指定目录写入日志
        /// </summary>
        public static void WriteRepath(string path, Exception exception)
        {
            WriteRepath(path, string.Format(Encrypt.TEXT("{0}{1}{2}"), exception.Message, Environment.NewLine, exception.StackTrace));
        }
    }
}
