using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;

namespace GalriVia.ClientIPC
{
    public static class IPCUtils
    {
        public static long GetTimeStampMs()
        {
            TimeSpan ts = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));

            return Convert.ToInt64(ts.TotalMilliseconds);
        }

        public static IPAddress GetAddressIP()
        {
            ///  获取本地的IP地址
            IPAddress AddressIP = null;
            foreach (IPAddress _IPAddress in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (_IPAddress.AddressFamily.ToString() == "InterNetwork")
                {
                    AddressIP = _IPAddress;
                }
            }
            return AddressIP;
        }

        public static IList<IPEndPoint> GetUsedIPEndPoint()
        {
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipTcpListenList =  ipGlobalProperties.GetActiveTcpListeners();
            IPEndPoint[] ipUdpListenList  = ipGlobalProperties.GetActiveUdpListeners();
            TcpConnectionInformation[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpConnections();

            IList<IPEndPoint> result = new List<IPEndPoint>();

            foreach (IPEndPoint ipTcpListen in ipTcpListenList)
            {
                result.Add(ipTcpListen);
            }
            foreach (IPEndPoint ipUdpListen in ipUdpListenList)
            {
                result.Add(ipUdpListen);
            }
            foreach (TcpConnectionInformation conn in tcpConnInfoArray)
            {
                result.Add(conn.LocalEndPoint);
            }

            return result;
        }

        public static bool IsUsedIPEndPoint(int port)
        {
            foreach (IPEndPoint ipPoint in GetUsedIPEndPoint())
            {
                if (ipPoint.Port == port)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsUsedIPEndPoint(string ip, int port)
        {
            foreach (IPEndPoint ipPoint in GetUsedIPEndPoint())
            {
                if (ipPoint.Address.ToString() == ip && ipPoint.Port == port)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool StartExternalExe(string exePath)
        {
            ProcessStartInfo startUpInfo = new ProcessStartInfo();
            startUpInfo.UseShellExecute = true;
            startUpInfo.WorkingDirectory = Environment.CurrentDirectory;  
            startUpInfo.FileName = exePath;
            startUpInfo.Verb = "runas";

            try
            {
                Process.Start(startUpInfo);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// key码转文字
        /// </summary>
        /// <param name="keyCodeList"></param>
        /// <returns></returns>
        public static string HotkeyTextFromKeyCodeList(List<int> keyCodeList)
        {
            StringBuilder hotkeys = new StringBuilder();

            foreach (int keyCode in keyCodeList)
            {
                string keyString = IPCUtils.HotkeyTextFromKeyCode(keyCode);
                if (keyString.Equals("空"))
                {
                    break;
                }

                if (keyString.Contains("Ctrl"))
                {
                    //Ctrl放第一个
                    hotkeys.Insert(0, keyString);
                    continue;
                }

                if (keyString.Contains("Shift"))
                {
                    //Shift放其次
                    string text  = hotkeys.ToString();
                    int index = text.IndexOf("Ctrl");
                    
                    if (index == -1)
                    {
                        index = 0;
                    }
                    else
                    {
                        index = index + "Ctrl + ".Length;
                    }
                    hotkeys.Insert(index, keyString);
                    continue;
                }

                if (keyString.Contains("Alt"))
                {
                    //Alt放再其次
                    string text = hotkeys.ToString();
                    int index = text.IndexOf("Shift");
                    int indexStep = index + "Shift + ".Length;
                    if (index == -1)
                    {
                        index = text.IndexOf("Ctrl");
                        indexStep = index + "Ctrl + ".Length;
                    }
                  
                    if (index == -1)
                    {
                        indexStep = 0;
                    }

                    hotkeys.Insert(indexStep, keyString);
                    continue;
                }

                //其他键
                hotkeys.Append(keyString);
            }
            return hotkeys.ToString();
        }

        public static string HotkeyTextFromKeyCode(int keyCode)
        {
            string keyString = "空";
            if (keyCode >= 96 && keyCode <= 105 || keyCode >= 48 && keyCode <= 57 || keyCode >= 65 && keyCode <= 90)
            {
                keyString = ((char)(keyCode >= 96 ? keyCode - 48 : keyCode)).ToString().ToUpper();

            }
            else
            {
                switch (keyCode)
                {
                    case 112:
                        keyString = "F1";
                        break;
                    case 113:
                        keyString = "F2";
                        break;
                    case 114:
                        keyString = "F3";
                        break;
                    case 115:
                        keyString = "F4";
                        break;
                    case 116:
                        keyString = "F5";
                        break;
                    case 117:
                        keyString = "F6";
                        break;
                    case 118:
                        keyString = "F7";
                        break;
                    case 119:
                        keyString = "F8";
                        break;
                    case 120:
                        keyString = "F9";
                        break;
                    case 121:
                        keyString = "F10";
                        break;
                    case 122:
                        keyString = "F11";
                        break;
                    case 123:
                        keyString = "F12";
                        break;
                    case 37:
                        keyString = "Left";
                        break;
                    case 38:
                        keyString = "Up";
                        break;
                    case 39:
                        keyString = "Right";
                        break;
                    case 40:
                        keyString = "Down";
                        break;
                    case 219:
                        keyString = "[";
                        break;
                    case 220:
                        keyString = "\\";
                        break;
                    case 221:
                        keyString = "]";
                        break;
                    case 186:
                        keyString = ";";
                        break;
                    case 187:
                        keyString = "=";
                        break;
                    case 188:
                        keyString = ",";
                        break;
                    case 189:
                        keyString = "-";
                        break;
                    case 190:
                        keyString = ".";
                        break;
                    case 191:
                        keyString = "/";
                        break;
                    case 192:
                        keyString = "`";
                        break;
                    case 160:
                    case 161:
                        keyString = "Shift + ";
                        break;
                    case 162:
                    case 163:
                        keyString = "Ctrl + ";
                        break;
                    case 164:
                    case 165:
                        keyString = "Alt + ";
                        break;
                }
            }
            return keyString;
        }

        public static int Convert2Int(byte[] buffer)
        {
            return BitConverter.ToInt32(buffer, 0);
        }


    }
}
