/*
 * Opens five named 1 KB shared-memory regions, one per message kind, and exchanges JSON text
 * through them with another process. The constructor sets up every region and a cancellable
 * BackgroundWorker, but nothing is read until StartReader runs. The worker then polls only the
 * keyboard region every 20 ms. Each read decodes the bytes as ASCII, strips NUL padding and hands
 * the text to ParseMessage, which fires SetText and OnKeyboardKeyPressed once per new keyboard
 * timestamp. SendMessage writes text into a chosen region, and Close stops the worker and closes
 * all five regions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;

namespace GalriVia.ClientIPC
{
    public class IPCShareMemory
    {
        /// <summary>
        /// These names serve both as the mapping names given to ShareMemory.Init and as the keys
        /// that ReceiveMessage and SendMessage switch on, so callers must pass one of them exactly.
        /// </summary>
        private const string KeyboardStateMessageMemName = "KeyboardStateMessageMem";
        private const string MouseStatePressKeyMessageMemName = "MouseStatePressKeyMessageMem";
        private const string MouseStateScrollMessageMemName = "MouseStateScrollMessageMem";
        private const string MouseStateMoveMessageMemName = "MouseStateMoveMessageMem";
        private const string SettingMessageMemName = "SettingMessageMem";

        /// <summary>
        /// Size of each region and of the read buffer, so one message can never be longer than 1024
        /// bytes.
        /// </summary>
        private const long MEMORY_SIZE = 1 * 1024; // 1KB

        /// <summary>
        /// Indexes into lastRecordTimeStamp, one slot per message kind, 0 to 4.
        /// </summary>
        private const int KEYBOARDSTATE_MESSAGE = 0;
        private const int MOUSE_PRESSKEY_MESSAGE = 1;
        private const int MOUSE_SCROLL_MESSAGE = 2;
        private const int MOUSE_MOVE_MESSAGE = 3;
        private const int SETTING_MESSAGE = 4;

        private ShareMemory keyboardStateMessageMem = null;
        private ShareMemory mouseStatePressKeyMessageMem = null;
        private ShareMemory mouseStateScrollMessageMem = null;
        private ShareMemory mouseStateMoveMessageMem = null;
        private ShareMemory settingMessageMem = null;

        //显示键盘信息的回调
        public SetTextBoxContentDelegate SetText = null;

        //显示键盘详细日志的回调
        public delegate void SetTextBoxContentDelegate(string content);

        /// <summary>
        /// Every callback here is called from the worker's thread-pool thread, not from the thread
        /// that built this object.
        /// </summary>
        public ShowMessageDelegate ShowMessageTip = null;

        public OnKeyboardKeyPressedDelegate OnKeyboardKeyPressed = null;

        public delegate void OnKeyboardKeyPressedDelegate(KeyboardStateMessage keyBoardStateMessage);

        public delegate void ShowMessageDelegate(string title, string message);
        private BackgroundWorker readShareMemWorker;
        /// <summary>
        /// True only when all five Init calls returned 0.
        /// </summary>
        private bool isBuildSuccess = false;
        public bool IsBuildSuccess
        {
            get { return isBuildSuccess; }
        }

        public IPCShareMemory()
        {
             keyboardStateMessageMem = new ShareMemory();
             int keyboardResult = keyboardStateMessageMem.Init(KeyboardStateMessageMemName, MEMORY_SIZE);

             mouseStatePressKeyMessageMem = new ShareMemory();
             int pressKeyResult = mouseStatePressKeyMessageMem.Init(MouseStatePressKeyMessageMemName, MEMORY_SIZE);

             mouseStateScrollMessageMem = new ShareMemory();
             int scrollResult = mouseStateScrollMessageMem.Init(MouseStateScrollMessageMemName, MEMORY_SIZE);

             mouseStateMoveMessageMem = new ShareMemory();
             int moveResult = mouseStateMoveMessageMem.Init(MouseStateMoveMessageMemName, MEMORY_SIZE);

             settingMessageMem = new ShareMemory();
             int settingResult = settingMessageMem.Init(SettingMessageMemName, MEMORY_SIZE);

            // Init's result 0 is taken as success; if any region fails, no worker is created and
            // IsBuildSuccess stays false.
            if (keyboardResult == 0 && pressKeyResult == 0 && scrollResult == 0 && moveResult == 0 && settingResult == 0)
            {
                readShareMemWorker = new BackgroundWorker();
                readShareMemWorker.DoWork += readShareMemWorker_DoWork;
                readShareMemWorker.WorkerSupportsCancellation = true;
                isBuildSuccess = true;
            }
            else
            {
                Console.WriteLine("IPCShareMemory init failed！");
            }
        }

        void readShareMemWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Cancellation is only checked between polls, so a stop request takes effect after at
            // most one read and a 20 ms sleep.
            while (!(sender as BackgroundWorker).CancellationPending)
            {
                // The same message stays in the region between writes, so it is read again on
                // every poll; ParseMessage's timestamp check keeps it from firing twice.
                ReceiveMessage(KeyboardStateMessageMemName);
                Thread.Sleep(20);
            }
        }

        public void StartReader()
        {
            // A running worker is cancelled and dropped, then the 500 ms wait gives its loop time
            // to see the request before a new worker starts.
            if (readShareMemWorker != null && readShareMemWorker.IsBusy)
            {
                readShareMemWorker.CancelAsync();
                readShareMemWorker = null;
                Thread.Sleep(500);
            }
            // Also covers the case where the constructor failed and left the worker null.
            if (readShareMemWorker == null)
            {
                readShareMemWorker = new BackgroundWorker();
                readShareMemWorker.DoWork += readShareMemWorker_DoWork;
                readShareMemWorker.WorkerSupportsCancellation = true;
            }

            // Throws if called on a worker that is still busy, which the cancel-and-replace step
            // above avoids.
            readShareMemWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Stops and discards the worker; a later StartReader builds a new one.
        /// </summary>
        public void StopReader()
        {
            if (readShareMemWorker != null && readShareMemWorker.IsBusy)
            {
                readShareMemWorker.CancelAsync();
                readShareMemWorker = null;
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Requests cancellation without waiting, then closes the regions, so the worker can still
        /// be mid-read when its region closes.
        /// </summary>
        public void Close()
        {
            if (readShareMemWorker != null)
            {
                readShareMemWorker.CancelAsync();
            }
            readShareMemWorker = null;

            keyboardStateMessageMem.Close();
            mouseStatePressKeyMessageMem.Close();
            mouseStateScrollMessageMem.Close();
            mouseStateMoveMessageMem.Close();
            settingMessageMem.Close();
        }

        /// <summary>
        /// Returns false only for a null or empty name; any other name returns true whatever
        /// ParseMessage reports. An unknown name leaves the buffer all zero, which trims to an
        /// empty string that ParseMessage rejects.
        /// </summary>
        public bool ReceiveMessage(string memoryName)
        {
            if (string.IsNullOrEmpty(memoryName))
            {
                return false;
            }

            //创建一个字节数组，用于接收读取的数据
            byte[] readBytes = new byte[MEMORY_SIZE];

            switch (memoryName)
            {
                case KeyboardStateMessageMemName:
                    {
                        keyboardStateMessageMem.Read(ref readBytes, 0, readBytes.Length);
                        break;
                    }
                case MouseStatePressKeyMessageMemName:
                    {
                        mouseStatePressKeyMessageMem.Read(ref readBytes, 0, readBytes.Length);
                        break;
                    }
                case MouseStateScrollMessageMemName:
                    {
                        mouseStateScrollMessageMem.Read(ref readBytes, 0, readBytes.Length);
                        break;
                    }
                case MouseStateMoveMessageMemName:
                    {
                        mouseStateMoveMessageMem.Read(ref readBytes, 0, readBytes.Length);
                        break;
                    }
                case SettingMessageMemName:
                    {
                        settingMessageMem.Read(ref readBytes, 0, readBytes.Length);
                        break;
                    }
                default:
                    break;
            }
           
            //将字节数组中的数据转换为字符串数据 
            string backString = Encoding.ASCII.GetString(readBytes);

            // Trim removes NUL characters from both ends, stripping the zero padding after a
            // message shorter than 1024 bytes.
            ParseMessage(backString.Trim("\0".ToArray()));
            return true;
        }

        /// <summary>
        /// Returns true whenever both arguments are non-empty, even if the name matches no region.
        /// Non-ASCII characters in content become '?' once encoded.
        /// </summary>
        public bool SendMessage(string memoryName, string content)
        {
            if (!string.IsNullOrEmpty(memoryName) && !string.IsNullOrEmpty(content))
            {
                switch (memoryName)
                {
                    case KeyboardStateMessageMemName:
                        {
                            // Passes the full region size as the count, not the length of the
                            // encoded content.
                            keyboardStateMessageMem.Write(Encoding.ASCII.GetBytes(content), 0, (int)MEMORY_SIZE);
                            break;
                        }
                    case MouseStatePressKeyMessageMemName:
                        {
                            mouseStatePressKeyMessageMem.Write(Encoding.ASCII.GetBytes(content), 0, (int)MEMORY_SIZE);
                            break;
                        }
                    case MouseStateScrollMessageMemName:
                        {
                            mouseStateScrollMessageMem.Write(Encoding.ASCII.GetBytes(content), 0, (int)MEMORY_SIZE);
                            break;
                        }
                    case MouseStateMoveMessageMemName:
                        {
                            mouseStateMoveMessageMem.Write(Encoding.ASCII.GetBytes(content), 0, (int)MEMORY_SIZE);
                            break;
                        }
                    case SettingMessageMemName:
                        {
                            settingMessageMem.Write(Encoding.ASCII.GetBytes(content), 0, (int)MEMORY_SIZE);
                            break;
                        }
                    default:
                        break;
                }
                return true;
            }

            return false;
        }
           

        /// <summary>
        /// Returns false for empty text, text without "MessageType", or any exception during
        /// parsing, which is caught and logged. The substring check is only a quick filter; if
        /// "MessageType" appears but is not a top-level key, the lookup below yields null and the
        /// exception path returns false.
        /// </summary>
        public bool ParseMessage(string jsonString)
        {
            if (!string.IsNullOrEmpty(jsonString) && jsonString.Contains("MessageType"))
            {
                try
                {
                    JObject jsonObject =  JsonConvert.DeserializeObject<JObject>(jsonString);

                    string messageType = jsonObject["MessageType"].ToString();

                    switch (messageType)
                    {
                        case "KeyboardStateMessage":
                            KeyboardStateMessage keyBoardMessage = jsonObject.ToObject<KeyboardStateMessage>();
                            // Only a strictly newer timestamp is handled. With stamps 100, 100 and
                            // 150 read in turn, the callbacks fire at 100 and at 150. Because the
                            // array starts at 0, a stamp of 0 or less is never handled.
                            if (keyBoardMessage.TimeStamp > lastRecordTimeStamp[KEYBOARDSTATE_MESSAGE])
                            {
                                if (SetText != null)
                                {
                                    // SetText gets the raw JSON text, while OnKeyboardKeyPressed
                                    // gets the deserialized object.
                                    SetText(jsonString);
                                }
                                if (OnKeyboardKeyPressed != null)
                                {
                                    OnKeyboardKeyPressed(keyBoardMessage);
                                }
                                // The stamp is stored only after both callbacks return; if either
                                // throws, the stamp is not stored and the same message is handled
                                // again on the next poll.
                                lastRecordTimeStamp[KEYBOARDSTATE_MESSAGE] = keyBoardMessage.TimeStamp;
                            }
                            break;
                        case "MouseStatePressKeyMessage":
                            jsonObject.ToObject<MouseStatePressKeyMessage>();
                            break;
                        case "MouseStateScrollMessage":
                            jsonObject.ToObject<MouseStateScrollMessage>();
                            break;
                        case "MouseStateMoveMessage":
                            jsonObject.ToObject<MouseStateMoveMessage>();
                            break;
                        case "SettingMessage":
                            jsonObject.ToObject<SettingMessage>();
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Parse Message error: " + ex.Message);
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Last handled timestamp per message kind, indexed by the *_MESSAGE constants; only the
        /// keyboard slot is ever written.
        /// </summary>
        long[] lastRecordTimeStamp = new long[5];
    }
}
