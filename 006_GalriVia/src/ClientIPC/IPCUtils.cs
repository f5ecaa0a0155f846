/*
 * Static helpers for a local client: a Unix millisecond timestamp, the host's IPv4 address, checks
 * for ports already in use, starting a program with elevation, and turning virtual-key codes into
 * hotkey text. HotkeyTextFromKeyList calls HotkeyTextFromKeyCode for each code and arranges the
 * pieces so the modifiers come first, in the order Ctrl, Shift, Alt. The port checks both go
 * through GetUsedIPEndPoint, which takes a fresh snapshot of the machine's endpoints on every
 * call.
 */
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
            // Milliseconds since the Unix epoch in UTC; Convert.ToInt64 rounds the fractional part
            // to the nearest whole millisecond.
            TimeSpan ts = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));

            return Convert.ToInt64(ts.TotalMilliseconds);
        }

        public static IPAddress GetAddressIP()
        {
            ///  获取本地的IP地址
            IPAddress AddressIP = null;
            // The loop does not break, so it returns the last IPv4 address in the host list, or
            // null if there is none.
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
            // Each call takes a new snapshot of the system tables, and the same endpoint can
            // appear more than once in the result.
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
                // For an active connection only the local end is recorded, not the remote one.
                result.Add(conn.LocalEndPoint);
            }

            return result;
        }

        /// <summary>
        /// Matches the port on any address and in either TCP or UDP.
        /// </summary>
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
            // The "runas" verb needs shell execution and asks for elevation. If the user declines
            // the prompt or the file is missing, Process.Start throws and the method returns
            // false.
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
            // Example: codes [0x41, 0xA0, 0xA2] give "A", then Shift goes to the front as "Shift +
            // A", then Ctrl goes to the front as "Ctrl + Shift + A".
            StringBuilder hotkeys = new StringBuilder();

            foreach (int keyCode in keyCodeList)
            {
                string keyString = IPCUtils.HotkeyTextFromKeyCode(keyCode);
                if (keyString.Equals("空"))
                {
                    // The first code with no text ends the whole list, so any keys after it are
                    // dropped.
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
                        // Shift goes straight after the "Ctrl + " prefix when Ctrl is already
                        // there; otherwise it goes at the start.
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
                    // Alt goes after Shift if present, else after Ctrl, else at the start. With
                    // "Ctrl + A" already built, it becomes "Ctrl + Alt + A".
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
            // Covers number-pad digits 96–105, top-row digits 48–57 and letters 65–90. Number-pad
            // codes are shifted down by 48 to reach the digit characters, so 97 becomes 49, which
            // is "1".
            if (keyCode >= 96 && keyCode <= 105 || keyCode >= 48 && keyCode <= 57 || keyCode >= 65 && keyCode <= 90)
            {
                keyString = ((char)(keyCode >= 96 ? keyCode - 48 : keyCode)).ToString().ToUpper();

            }
            else
            {
                // Any code not listed here, such as Win, Enter or Space, keeps the "空"
                // placeholder, which makes HotkeyTextFromKeyCodeList stop.
                switch (keyCode)
                {
                    case KeyCodeDefinitions.F1:
                        keyString = "F1";
                        break;
                    case KeyCodeDefinitions.F2:
                        keyString = "F2";
                        break;
                    case KeyCodeDefinitions.F3:
                        keyString = "F3";
                        break;
                    case KeyCodeDefinitions.F4:
                        keyString = "F4";
                        break;
                    case KeyCodeDefinitions.F5:
                        keyString = "F5";
                        break;
                    case KeyCodeDefinitions.F6:
                        keyString = "F6";
                        break;
                    case KeyCodeDefinitions.F7:
                        keyString = "F7";
                        break;
                    case KeyCodeDefinitions.F8:
                        keyString = "F8";
                        break;
                    case KeyCodeDefinitions.F9:
                        keyString = "F9";
                        break;
                    case KeyCodeDefinitions.F10:
                        keyString = "F10";
                        break;
                    case KeyCodeDefinitions.F11:
                        keyString = "F11";
                        break;
                    case KeyCodeDefinitions.F12:
                        keyString = "F12";
                        break;
                    case KeyCodeDefinitions.ARROW_LEFT:
                        keyString = "Left";
                        break;
                    case KeyCodeDefinitions.ARROW_UP:
                        keyString = "Up";
                        break;
                    case KeyCodeDefinitions.ARROW_RIGHT:
                        keyString = "Right";
                        break;
                    case KeyCodeDefinitions.ARROW_DOWN:
                        keyString = "Down";
                        break;
                    case KeyCodeDefinitions.SIGN_LEFT_SQUARE_BRACKET:
                        keyString = "[";
                        break;
                    case KeyCodeDefinitions.SIGN_RIGHT_SLASH:
                        keyString = "\\";
                        break;
                    case KeyCodeDefinitions.SIGN_RIGHT_SQUARE_BRACKET:
                        keyString = "]";
                        break;
                    case KeyCodeDefinitions.SIGN_SEMICOLON:
                        keyString = ";";
                        break;
                    case KeyCodeDefinitions.SIGN_EQUAL:
                        keyString = "=";
                        break;
                    case KeyCodeDefinitions.SIGN_COMMA:
                        keyString = ",";
                        break;
                    case KeyCodeDefinitions.SIGN_MINUS:
                        keyString = "-";
                        break;
                    case KeyCodeDefinitions.SIGN_PERIOD:
                        keyString = ".";
                        break;
                    case KeyCodeDefinitions.SIGN_LEFT_SLASH:
                        keyString = "/";
                        break;
                    case KeyCodeDefinitions.SIGN_INTERVAL:
                        keyString = "`";
                        break;
                    case KeyCodeDefinitions.SYSKEY_LEFT_SHIFT:
                    case KeyCodeDefinitions.SYSKEY_RIGHT_SHIFT:
                        // Modifier text carries its own " + " separator, which the position
                        // arithmetic in HotkeyTextFromKeyCodeList relies on.
                        keyString = "Shift + ";
                        break;
                    case KeyCodeDefinitions.SYSKEY_LEFT_CTRL:
                    case KeyCodeDefinitions.SYSKEY_RIGHT_CTRL:
                        keyString = "Ctrl + ";
                        break;
                    case KeyCodeDefinitions.SYSKEY_LEFT_ALT:
                    case KeyCodeDefinitions.SYSKEY_RIGHT_ALT:
                        keyString = "Alt + ";
                        break;
                }
            }
            return keyString;
        }

        public static int Convert2Int(byte[] buffer)
        {
            // Reads the first four bytes in the machine's byte order, and throws if the buffer
            // holds fewer than four.
            return BitConverter.ToInt32(buffer, 0);
        }


    }
}
