using System.Text;
using System.Windows.Controls;

namespace GalriVia
{
    /// <summary>
    /// 联系方式；网络调用交给 Network
    /// </summary>
    public class Contact
    {
        /// <summary>
        /// 交流群号
        /// </summary>
        public static string qqNumber = "";

        /// <summary>
        /// 交流群链接
        /// </summary>
        public static string qqLink = "";

        public static string HttpGetConnectToServer(string url, Encoding encoding, string cookie)
        {
            return Network.HttpGetConnectToServer(url, cookie, 15000);
        }

        public static void OpenSiteByDefaultBrowser(string url)
        {
            Network.OpenSiteByDefaultBrowser(url);
        }

        /// <summary>
        /// 按钮上显示前缀和群号
        /// </summary>
        public static void UpdateQQNumber(Button button, string prefix)
        {
            // An empty qqNumber leaves just the prefix on the button.
            button.Content = prefix + qqNumber;
        }
    }
}
