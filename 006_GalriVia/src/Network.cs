using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace GalriVia
{
    /// <summary>
    /// Static helpers for HTTP requests, browser cookies, ping, port checks and local IPv4 lookup;
    /// none of them keep state between calls.
    /// </summary>
    public class Network
    {
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InternetGetCookieEx(string pchURL, string pchCookieName, StringBuilder pchCookieData, ref uint pcchCookieData, int dwFlags, IntPtr lpReserved);

        public static string GetLocalCookies(string url)
        {
            // A file named mutli.txt in the working directory overrides the browser store and is
            // returned trimmed for any url.
            string cookieFile = "mutli.txt";
            if (File.Exists(cookieFile))
            {
                return File.ReadAllText(cookieFile).Trim();
            }
            // Size is a character count that WinINet updates in place, so a failed first call
            // leaves the needed size for the retry.
            uint size = 2048;
            System.Text.StringBuilder cookieData = new StringBuilder(2048);
            // Flag 8192 is passed to InternetGetCookieEx on every call here; a second failure
            // returns null rather than an empty string.
            if (!InternetGetCookieEx(url, null, cookieData, ref size, 8192, IntPtr.Zero))
            {
                // The buffer is rebuilt with the size reported by the first call, then the call is
                // tried once more.
                cookieData = new StringBuilder((int)size);
                if (!InternetGetCookieEx(url, null, cookieData, ref size, 8192, IntPtr.Zero))
                {
                    return null;
                }
            }
            return cookieData.ToString();
        }

        /// <summary>
        /// Same as GetLocalCookies but with a first buffer of 1024 characters, so larger cookie
        /// sets always take the retry path.
        /// </summary>
        public static string GetCookies(string url)
        {
            string cookieFile = "mutli.txt";
            if (File.Exists(cookieFile))
            {
                return File.ReadAllText(cookieFile).Trim();
            }

            uint size = 1024;
            System.Text.StringBuilder cookieData = new StringBuilder(1024);
            if (!InternetGetCookieEx(url, null, cookieData, ref size, 8192, IntPtr.Zero))
            {
                cookieData = new StringBuilder((int)size);
                if (!InternetGetCookieEx(url, null, cookieData, ref size, 8192, IntPtr.Zero))
                {
                    return null;
                }
            }
            return cookieData.ToString();
        }

        /// <summary>
        /// Checks TCP listeners only; UDP listeners and established connections on the port are not
        /// counted, unlike IsUsedIPEndPoint.
        /// </summary>
        public static bool IsPortInUse(int port)
        {
            bool isInUse = false;
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();

            IPEndPoint[] ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();

            foreach (IPEndPoint endPoint in ipEndPoints)
            {
                if (endPoint.Port == port)
                {
                    isInUse = true;
                    break;
                }
            }
            return isInUse;
        }

        /// <summary>
        /// Returns the last IPv4 address the host resolves to, or null when it has none.
        /// </summary>
        public static IPAddress GetAddressIP()
        {
            IPAddress result = null;
            // The loop never breaks, so on a multi-homed host a later address overwrites an
            // earlier one.
            foreach (IPAddress address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (address.AddressFamily.ToString() == "InterNetwork")
                {
                    result = address;
                }
            }
            return result;
        }

        /// <summary>
        /// 根据URL下载并保存网络图片
        /// </summary>
        /// <param name="imageFilename">保存文件路径</param>
        /// <returns></returns>
        public static bool DownloadImage(string imageUrl, string imageFilename)
        {
            // Any failure, such as a bad url or an unwritable path, is printed to the console and
            // reported as false.
            try
            {
                WebClient wc = new WebClient();
                wc.DownloadFile(imageUrl, imageFilename);
                return true;
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee);
                return false;
            }
        }

        /// <summary>
        /// Request a website data
        /// </summary>
        /// <param name="paramData">looks like: user=name&amp;pass=password</param>
        public static string PostWebRequest(string postUrl, string paramData, Encoding dataEncode, int timeout = 10000)
        {
            // The encoding turns the form text into bytes, so the server sees exactly these bytes;
            // the text is not URL-encoded here.
            byte[] byteArray = dataEncode.GetBytes(paramData);
            return PostWebRequest(postUrl, byteArray, timeout);
        }

        /// <summary>
        /// post 请求:有超时时间
        /// </summary>
        /// <param name="postUrl">post url.</param>
        /// <param name="byteArray">A parameter data.</param>
        /// <param name="timeout">Timeout.</param>
        /// <returns></returns>
        public static string PostWebRequest(string postUrl, byte[] byteArray, int timeout = 10000)
        {
            // Stays empty when a non-web exception occurs or a WebException carries no 400
            // response.
            string returnValue = string.Empty;
            try
            {
                //new request.
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
                webRequest.Method = "POST";
                webRequest.ContentType = "text";
                webRequest.Timeout = timeout;
                // ContentLength must be set before the request stream is opened, or the write is
                // rejected.
                webRequest.ContentLength = byteArray.Length;

                //request data convert to stream.
                Stream newStream = webRequest.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();

                //get data from server.
                WebResponse response = webRequest.GetResponse();
                HttpWebResponse webResponse = response as HttpWebResponse;

                //return data convert to string.
                StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.Default);
                returnValue = reader.ReadToEnd();

                //close stream.
                reader.Close();
                webResponse.Close();
                // The request stream is already closed above, so this second close has no further
                // effect.
                newStream.Close();
            }
            catch (WebException ex)
            {
                Log.Write(ex, Log.LogType.Unknown);
                HttpWebResponse errResp = ex.Response as HttpWebResponse;
                if (errResp != null)
                {
                    // Only a 400 response body is handed back to the caller; other error statuses
                    // fall through to the empty result.
                    if (errResp.StatusCode == HttpStatusCode.BadRequest)
                    {
                        using (Stream respStream = errResp.GetResponseStream())
                        {
                            using (StreamReader sr = new StreamReader(respStream))
                            {
                                return sr.ReadToEnd();
                            }
                        }
                    }
                    // Left open, the error response would hold its connection.
                    errResp.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return returnValue;
        }

        /// <summary>
        /// post请求
        /// PostWebRequest.
        /// </summary>
        /// <param name="url">Url.</param>
        /// <param name="dict">Dict.</param>
        public static string PostWebRequest(string url, Dictionary<string, string> dict)
        {
            try
            {
                string result = "";
                HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                StringBuilder stringBuilder = new StringBuilder();
                int num = 0;
                foreach (KeyValuePair<string, string> keyValuePair in dict)
                {
                    // The counter puts the & separator only between pairs; an empty dictionary
                    // sends a zero-length body.
                    if (num > 0)
                    {
                        stringBuilder.Append("&");
                    }
                    stringBuilder.AppendFormat("{0}={1}", WebUtility.UrlEncode(keyValuePair.Key), WebUtility.UrlEncode(keyValuePair.Value));
                    num++;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(stringBuilder.ToString());
                httpWebRequest.ContentLength = bytes.Length;
                using (Stream requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }
                HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    result = streamReader.ReadToEnd();
                }
                return result;
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                // Every failure, including a null dictionary or a non-200 status, comes back as an
                // empty string.
                return "";
            }
        }

        /// <summary>
        /// post请求
        /// </summary>
        /// <param name="url">Url.</param>
        /// <param name="dict">Dict.</param>
        public static string PostWebRequest(string url, IDictionary<string, string> dict)
        {
            try
            {
                string result = "";
                HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                StringBuilder stringBuilder = new StringBuilder();
                int num = 0;
                foreach (KeyValuePair<string, string> keyValuePair in dict)
                {
                    if (num > 0)
                    {
                        stringBuilder.Append("&");
                    }
                    stringBuilder.AppendFormat("{0}={1}", WebUtility.UrlEncode(keyValuePair.Key), WebUtility.UrlEncode(keyValuePair.Value));
                    num++;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(stringBuilder.ToString());
                httpWebRequest.ContentLength = bytes.Length;
                using (Stream requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }
                HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    result = streamReader.ReadToEnd();
                }
                return result;
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                return "";
            }
        }

        /// <summary>
        /// 局域网 ping成功 返回正常状态
        /// </summary>
        /// <returns></returns>
        public static bool NetworkPing(string ipAddress)
        {
            bool pingSuccess = false;
            Ping pingSender = new Ping();
            PingOptions pingOptions = new PingOptions();
            pingOptions.DontFragment = true;
            //构建ping时的显示的字符串
            string data = "";
            // An empty payload gives a zero-byte echo request.
            byte[] buffer = Encoding.UTF8.GetBytes(data);
            //超时时间 整数
            int timeout = 120;
            try
            {
                PingReply reply = pingSender.Send(ipAddress, timeout, buffer, pingOptions);
                string pingResultMsg = "";
                pingResultMsg = reply.Status.ToString();
                pingSuccess = pingResultMsg.Equals("Success");
            }
            catch
            {
                pingSuccess = false;
            }

            return pingSuccess;
        }

        /// <summary>
        /// ping局域网时间, 返回有数值说明ping成功
        /// </summary>
        public static long PingForDelayMs(string ipAddress)
        {
            long time = -1;
            Ping pingSender = new Ping();
            PingOptions pingOptions = new PingOptions();
            pingOptions.DontFragment = true;
            //构建ping时的显示的字符串
            string data = "";
            byte[] buffer = Encoding.UTF8.GetBytes(data);
            int timeout = 200; //超时时间 整数
            try
            {
                PingReply reply = pingSender.Send(ipAddress, timeout, buffer, pingOptions);
                string pingResultMsg = "";
                pingResultMsg = reply.Status.ToString();
                if (pingResultMsg.Equals("Success"))
                {
                    time = reply.RoundtripTime;
                }
            }
            catch
            {
                return time;
            }
            return time;
        }

        /// <summary>
        /// 类似curl的get 请求
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="timeout">timeout 时间 时间亲测有用</param>
        /// <returns></returns>
        public static string HttpGetConnectToServer(string serverUrl, int timeout = 15000)
        {
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(serverUrl) as HttpWebRequest;
                webRequest.ContentType = "application/json";
                webRequest.Method = "GET";
                webRequest.Timeout = timeout;
                // NoCacheNoStore makes every call go to the server instead of answering from the
                // local cache.
                webRequest.CachePolicy = new System.Net.Cache.RequestCachePolicy(
                        System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                // Turning off Expect 100-continue avoids the extra round trip some servers do not
                // answer.
                webRequest.ServicePoint.Expect100Continue = false;

                HttpWebResponse response = webRequest.GetResponse() as HttpWebResponse;
                Stream stream = response.GetResponseStream();
                // If the remote file was encoded, decode it before processing.
                if ((response.ContentEncoding).ToLower().Contains("gzip"))
                {
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }

                StreamReader reader = new StreamReader(stream, Encoding.UTF8);//if 这个地方出错，检查网上和json有关的接口方式
                string returnValue = reader.ReadToEnd();
                response.Close();
                reader.Close();
                return returnValue;
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                // Timeouts, HTTP error statuses and decode errors all yield an empty string, which
                // callers cannot tell apart from an empty body.
                return string.Empty;
            }
        }

        [Obsolete]
        public static string HttpGetConnectToServer(string serverUrl, string cookie)
        {
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(serverUrl) as HttpWebRequest;
                webRequest.ContentType = "application/json";
                webRequest.Method = "GET";
                webRequest.Timeout = 15000;
                // The value is sent as a cookie header in the form token=value.
                webRequest.Headers.Add("cookie", string.Format("token={0}", cookie));
                webRequest.ServicePoint.Expect100Continue = false;

                HttpWebResponse response = webRequest.GetResponse() as HttpWebResponse;
                Stream stream = response.GetResponseStream();
                // If the remote file was encoded, decode it before processing.
                if ((response.ContentEncoding).ToLower().Contains("gzip"))
                {
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }

                StreamReader reader = new StreamReader(stream, Encoding.UTF8);//if 这个地方出错，检查网上和json有关的接口方式
                string returnValue = reader.ReadToEnd();
                response.Close();
                reader.Close();
                return returnValue;
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                return string.Empty;
            }
        }

        /// <summary>
        /// 带超时时间的get请求
        /// Http get connect to server.
        /// </summary>
        /// <param name="serverUrl">Server URL.</param>
        /// <returns></returns>
        public static string HttpGetConnectToServer(string serverUrl, string cookie, int timeout = 15000)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)(WebRequest.Create(serverUrl));
                webRequest.ContentType = "application/json";
                webRequest.Method = "GET";
                webRequest.Timeout = timeout;
                // Same as the obsolete overload but with a caller-chosen timeout in milliseconds.
                webRequest.Headers.Add("cookie", string.Format("token={0}", cookie));
                webRequest.ServicePoint.Expect100Continue = false;

                HttpWebResponse response = (HttpWebResponse)(webRequest.GetResponse());
                Stream stream = response.GetResponseStream();
                // If the remote file was encoded, decode it before processing.
                if ((response.ContentEncoding).ToLower().Contains("gzip"))
                {
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }

                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string returnValue = reader.ReadToEnd();
                response.Close();
                reader.Close();
                return returnValue;
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                return string.Empty;
            }
        }

        public static string HttpGetConnectToServerForPanda(string serverUrl)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)(WebRequest.Create(serverUrl));
                webRequest.ContentType = "application/json";
                webRequest.Method = "GET";
                webRequest.Timeout = 15000;
                // A fixed browser user agent is sent with no cookie, and the cache is bypassed as
                // in the first GET.
                webRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64; rv:49.0) Gecko/20100101 Firefox/49.0";
                webRequest.CachePolicy = new System.Net.Cache.RequestCachePolicy(
                            System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                webRequest.ServicePoint.Expect100Continue = false;

                HttpWebResponse response = (HttpWebResponse)(webRequest.GetResponse());
                Stream stream = response.GetResponseStream();
                // If the remote file was encoded, decode it before processing.
                if ((response.ContentEncoding).ToLower().Contains("gzip"))
                {
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }

                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string returnValue = reader.ReadToEnd();
                response.Close();
                reader.Close();
                return returnValue;
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                return string.Empty;
            }
        }

        /// <summary>
        /// 根据系统默认浏览器使用
        /// </summary>
        /// <param name="url">Url.</param>
        public static void OpenSiteByDefaultBrowser(string url)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>
        /// 将Ip变成int型
        /// </summary>
        /// <returns></returns>
        public static long IpToInt(string ip)
        {
            char[] separators = new char[] { '.' };
            string[] array = ip.Split(separators);
            return long.Parse(array[0]) << 24 | long.Parse(array[1]) << 16 | long.Parse(array[2]) << 8 | long.Parse(array[3]);
        }

        /// <summary>
        /// ip int转换为字符串
        /// </summary>
        /// <returns></returns>
        public static string IntToIp(long ipInt)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ipInt >> 24 & 0xFF).Append(".");
            sb.Append(ipInt >> 16 & 0xFF).Append(".");
            sb.Append(ipInt >> 8 & 0xFF).Append(".");
            sb.Append(ipInt & 0xFF);
            return sb.ToString();
        }

        /// <summary>
        /// 获得本机的局域网ip
        /// </summary>
        /// <returns></returns>
        public static IPAddress LocalAddressIP()
        {
            IPAddress result = null;
            foreach (IPAddress address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (address.AddressFamily.ToString() == "InterNetwork")
                {
                    result = address;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取本机ip
        /// </summary>
        /// <returns></returns>
        public static string MyAddressIP()
        {
            string AddressIP = "";
            string hostName = Dns.GetHostName();  //本机名
            IPAddress[] addressList = Dns.GetHostAddresses(hostName); //会返回所有地址，包括IPv4和IPv6

            for (int i = 0; i != addressList.Length; i++)
            {
                if (addressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    AddressIP = addressList[i].ToString();
                    break;
                }
            }
            return AddressIP;
        }

        /// <summary>
        /// 获取正在被使用的网络端点
        /// </summary>
        /// <returns></returns>
        public static IList<IPEndPoint> GetUsedIPEndPoint()
        {
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();
            IPEndPoint[] ipEndPointsUdp = ipGlobalProperties.GetActiveUdpListeners();
            TcpConnectionInformation[] ipEndPointsTcp = ipGlobalProperties.GetActiveTcpConnections();
            IList<IPEndPoint> ListIpEndPoint = new List<IPEndPoint>();
            foreach (IPEndPoint point in ipEndPoints)
            {
                ListIpEndPoint.Add(point);
            }

            foreach (IPEndPoint point in ipEndPointsUdp)
            {
                ListIpEndPoint.Add(point);
            }

            foreach (TcpConnectionInformation point in ipEndPointsTcp)
            {
                ListIpEndPoint.Add(point.LocalEndPoint);
            }
            return ListIpEndPoint;
        }

        /// <summary>
        /// 端口是否已经使用
        /// </summary>
        /// <param name="port">端口</param>
        /// <returns></returns>
        public static bool IsUsedIPEndPoint(int port)
        {
            IList<IPEndPoint> listIpPoint = GetUsedIPEndPoint();
            foreach (IPEndPoint point in listIpPoint)
            {
                if (point.Port == port)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 端口是否已经使用
        /// </summary>
        /// <param name="ip">IP地址</param>
        /// <param name="port">端口</param>
        /// <returns></returns>
        public static bool IsUsedIPEndPoint(string ip, int port)
        {
            IList<IPEndPoint> listIpPoint = GetUsedIPEndPoint();
            foreach (IPEndPoint point in listIpPoint)
            {
                if (point.Address.ToString() == ip && point.Port == port)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获得可使用的端口 防止端口冲突 1025
        /// </summary>
        /// <param name="start">起始端口</param>
        /// <param name="end">结束端口</param>
        /// <returns></returns>
        public static int RandomUsableIPPort(int start = 10000, int end = 65535)
        {
            // Gives up after about 1000 tries and then returns the last port drawn even if it is
            // in use, so callers get no failure signal.
            int maxFind = 1000;
            int port = 80;
            do
            {
                // End is raised by one because RandomInt excludes its upper bound, making end
                // itself a possible port.
                port = NumberUtils.RandomInt(start, end + 1);
                if (!IsUsedIPEndPoint(port))
                {
                    break;
                }
            } while (maxFind-- > 0);
            return port;
        }

        /// <summary>
        /// 这个用于panda的get请求！！！
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="cookie"></param>
        /// <param name="refer">refer</param>
        /// <returns></returns>
        [Obsolete]
        public static string HttpGetConnectToServerForPanda(string serverUrl, string cookie, string refer)
        {
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(serverUrl) as HttpWebRequest;
                webRequest.Method = "GET";
                webRequest.Timeout = 15000;
                webRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64; rv:45.0) Gecko/20100101 Firefox/45.0";
                webRequest.Accept = "application/json, text/javascript, */*; q=0.01";
                webRequest.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8,en-US;q=0.5,en;q=0.3");
                webRequest.Headers.Add("X-Requested-With", "XMLHttpRequest");
                webRequest.Referer = refer;
                // The cookie string is sent as given, unlike the token= form used by
                // HttpGetConnectToServer.
                webRequest.Headers.Add("cookie", cookie);
                webRequest.ServicePoint.Expect100Continue = false;

                HttpWebResponse response = (HttpWebResponse)(webRequest.GetResponse());
                Stream stream = response.GetResponseStream();
                // If the remote file was encoded, decode it before processing.
                if ((response.ContentEncoding).ToLower().Contains("gzip"))
                {
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }

                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string returnValue = reader.ReadToEnd();
                response.Close();
                reader.Close();
                return returnValue;
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                return string.Empty;
            }
        }
    }
}
