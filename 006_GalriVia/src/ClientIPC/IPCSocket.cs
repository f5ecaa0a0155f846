/*
 * Maintains a TCP client link to a server that registers hotkeys on this process's behalf,
 * exchanging length-framed UTF-8 JSON packets. A dictionary keyed by FunctionId holds the hotkeys.
 * Register, update and unregister calls change it, then send a request that starts a one-shot
 * response timer; the timer resends until a matching server response stops it or the retry count
 * runs out. A repeating heartbeat timer sends heartbeats, and each heartbeat starts its own
 * timeout. Received bytes go through a packet parser; each complete packet is parsed as JSON and
 * dispatched by its Action field to the response handlers or the hotkey-pressed callback.
 */
using GalriVia.ClientIPC.PacketWrapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GalriVia.ClientIPC
{
    /// <summary>
    /// Instances built with the two-argument constructor only listen for UDP broadcasts; those
    /// built with the three-argument constructor hold the TCP link, the hotkey dictionary and the
    /// timers.
    /// </summary>
    public class IPCSocket
    {
        //定义常量
        private readonly int BUFFER_SIZE = 1024 * 10 * 1024;
        private const int SEND_HEARTBEAT_INTERVAL = 30 * 1000;          //心跳包发送间隔（ms）
        private const int RESPONSE_TIME_OUT = 5 * 1000;                 //消息等待超时时间(ms)
        private const int MAX_RESEND_TIMES = 5;                         //最大重传次数（在超时时间内没响应，则重发该消息）

        //客户端连接部分
        private readonly object hotkeyInfoDictionaryLocker = new object();
        /// <summary>
        /// Serialises writes to the network stream, since timer threads, the receive callback and
        /// callers can all send at once; without it, two packets' bytes could interleave on the
        /// wire.
        /// </summary>
        private readonly object sendMessageLocker = new object();
        private int tcpPort = -1;
        /// <summary>
        /// Stays -1 until a register response supplies the id; every outgoing message carries the
        /// current value.
        /// </summary>
        private int clientId = -1;
        /// <summary>
        /// Sent in every hotkey setting request so the server can tell which process owns the
        /// hotkeys.
        /// </summary>
        private int processId = System.Diagnostics.Process.GetCurrentProcess().Id;
        private IPAddress localAddress = null;
        private User userClient = null;
        /// <summary>
        /// Set by DisConnect before the socket is closed, so the read or receive that then fails
        /// takes the quiet "disconnected" branch instead of reporting an error.
        /// </summary>
        private bool isDisconnectManually = false;
        //客户端业务部分
        private bool isRegisterSuccess = false;
        public bool IsRegisterSuccess { get { return isRegisterSuccess; } }
        private PlatformId platformId;
        /// <summary>
        /// Local copy of every hotkey this client has asked for, keyed by FunctionId; all edits
        /// take hotkeyInfoDictionaryLocker because timer threads read it to build resends.
        /// </summary>
        private Dictionary<int, HotkeyRequestInfo> hotkeyInfoDictionary = null;

        //心跳包定时器
        private System.Timers.Timer sendHeartbeatTimer;                 //心跳定时器
        //超时定时器
        private System.Timers.Timer heartbeatResponseTimer;             //心跳超时
        /// <summary>
        /// Each retry count is reset when its limit is passed, and when a response stops the
        /// matching timer.
        /// </summary>
        private int heartbeatResponseTimerCount = 0;
        private System.Timers.Timer registerResponseTimer;              //注册超时
        private int registerResponseTimerCount = 0;
        private System.Timers.Timer regUpdateResponseTimer;             //注册更新超时
        private int regUpdateResponseTimerCount = 0;
        private System.Timers.Timer unregisterResponseTimer;            //反注册超时
        private int unregisterResponseTimerCount = 0;
        /// <summary>
        /// Written by SendHotkeySettingRequest on every unregister request and read by the
        /// unregister timeout, which resends exactly this list.
        /// </summary>
        private List<HotkeyRequestInfo> unregisterRequestList;           //待响应的反注册请求

        public delegate void ShowMessageDelegate(string title, string message);
        public delegate void SetTextBoxContentDelegate(string content);
        public delegate void OnHotkeyPressedDelegate(int functionId);
        public SetTextBoxContentDelegate SetText;               //设置信息主体框信息
        public ShowMessageDelegate ShowMessageTip;              //提示信息
        /// <summary>
        /// Called on the receive callback's thread, before the pressed acknowledgement is sent back
        /// to the server.
        /// </summary>
        public OnHotkeyPressedDelegate OnHotkeyPressed;         //SDK专用，快捷键触发后调用的方法
        /// <summary>
        /// 套接字正常断开后触发的事件
        /// </summary>
        public event SocketDisconnectedDelegate OnDisconned
        {
            // Lock-free subscribe: combine the handler into the current list and publish it only
            // if the field still holds the list read; if another thread changed it in between,
            // retry with the value that thread stored.
            add
            {
                SocketDisconnectedDelegate tmpDelegate;
                SocketDisconnectedDelegate prevDelegate;
                prevDelegate = this.OnDisconnected;
                do
                {
                    tmpDelegate = prevDelegate;
                    SocketDisconnectedDelegate newDelegate = (SocketDisconnectedDelegate)Delegate.Combine(tmpDelegate, value);
                    prevDelegate = Interlocked.CompareExchange<SocketDisconnectedDelegate>(ref this.OnDisconnected, newDelegate, tmpDelegate);
                } while (prevDelegate != tmpDelegate);
            }
            // Same compare-and-retry loop; removing a handler that is not subscribed leaves the
            // list as it was.
            remove
            {
                SocketDisconnectedDelegate tmpDelegate;
                SocketDisconnectedDelegate prevDelegate;
                prevDelegate = this.OnDisconnected;
                do
                {
                    tmpDelegate = prevDelegate;
                    SocketDisconnectedDelegate newDelegate = (SocketDisconnectedDelegate)Delegate.Remove(tmpDelegate, value);
                    prevDelegate = Interlocked.CompareExchange<SocketDisconnectedDelegate>(ref this.OnDisconnected, newDelegate, tmpDelegate);
                } while (prevDelegate != tmpDelegate);
            }
        }
        public delegate void SocketDisconnectedDelegate();
        /// <summary>
        /// Backing list for OnDisconned; raised from ReceiveTcpMessage both on a zero-byte read and
        /// on a read failure.
        /// </summary>
        private SocketDisconnectedDelegate OnDisconnected;
        /// <summary>
        /// 接收到来自服务器消息触发的事件
        /// </summary>
        public event MessageReceiveHandler OnReceiveMessage
        {
            add
            {
                MessageReceiveHandler tmpDelegate;
                MessageReceiveHandler prevDelegate;
                prevDelegate = this.OnReceivedMessage;
                do
                {
                    tmpDelegate = prevDelegate;
                    MessageReceiveHandler newDelegate = (MessageReceiveHandler)Delegate.Combine(tmpDelegate, value);
                    prevDelegate = Interlocked.CompareExchange<MessageReceiveHandler>(ref this.OnReceivedMessage, newDelegate, tmpDelegate);
                } while (prevDelegate != tmpDelegate);
            }
            remove
            {
                MessageReceiveHandler tmpDelegate;
                MessageReceiveHandler prevDelegate;
                prevDelegate = this.OnReceivedMessage;
                do
                {
                    tmpDelegate = prevDelegate;
                    MessageReceiveHandler newDelegate = (MessageReceiveHandler)Delegate.Remove(tmpDelegate, value);
                    prevDelegate = Interlocked.CompareExchange<MessageReceiveHandler>(ref this.OnReceivedMessage, newDelegate, tmpDelegate);
                } while (prevDelegate != tmpDelegate);
            }
        }
        public delegate void MessageReceiveHandler(IPCSocket client, string message);
        /// <summary>
        /// Backing list for OnReceiveMessage, invoked once per completed TCP read.
        /// </summary>
        private MessageReceiveHandler OnReceivedMessage;
        /// <summary>
        /// 与PluginId用作UnReigterAll
        /// </summary>
        public string PluginId { get; set; }

        /// <summary>
        ///  客户端广播监听.
        /// </summary>
        public IPCSocket(IPAddress ipAddress, int port)
        {
            // A call with only an address and port binds this overload rather than the one with
            // the optional list, because C# prefers a candidate that needs no default arguments;
            // this one creates no dictionary and no timers.
            this.localAddress = ipAddress;
            this.tcpPort = port;
            // Placeholder user with no TCP client and a zero-size buffer, used only to hold the
            // UDP client.
            this.userClient = new User(-1, null, 0);
            // Binds a UDP socket to the given local port and starts an asynchronous receive from
            // any sender; ReceiveUdpMessage keeps it going.
            this.userClient.udpClient = new UdpClient(port);
            this.userClient.udpClient.BeginReceive(new AsyncCallback(this.ReceiveUdpMessage), new IPEndPoint(IPAddress.Any, 0));
        }
        /// <summary>
        /// 客户端初始化Socket
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="list">预注册快捷键列表</param>
        public IPCSocket(IPAddress ipAddress, int port, List<HotkeyRequestInfo> list = null)
        {
            localAddress = ipAddress;
            tcpPort = port;
            // Created before the pre-registration list is loaded, so the register and update paths
            // always have a dictionary on this instance.
            hotkeyInfoDictionary = new Dictionary<int, HotkeyRequestInfo>();
            if (list != null && list.Count > 0)
            {
                foreach (HotkeyRequestInfo info in list)
                {
                    lock (hotkeyInfoDictionaryLocker)
                    {
                        // When the list has duplicate FunctionIds, the first entry is kept and
                        // later ones are dropped.
                        if (!hotkeyInfoDictionary.ContainsKey(info.FunctionId))
                        {
                            hotkeyInfoDictionary.Add(info.FunctionId, info);
                        }
                    }
                }
            }
            // The timers are created here but none starts until Connect or a send path starts it.
            InitTimers();
        }

        private void InitTimers()
        {
            //发送心跳定时器
            sendHeartbeatTimer = new System.Timers.Timer();
            // AutoReset stays at its default of true, so once Connect starts it a heartbeat goes
            // out every 30000 ms until DisConnect stops it.
            sendHeartbeatTimer.Interval = SEND_HEARTBEAT_INTERVAL;
            sendHeartbeatTimer.Elapsed += sendHeartbeatTimer_Elapsed;
            //心跳响应定时器
            heartbeatResponseTimer = new System.Timers.Timer();
            // Each response timer is one-shot with a 5000 ms interval; a send starts it and the
            // matching response in ParseMessageAction stops it, so Elapsed fires only when no
            // reply came in time.
            heartbeatResponseTimer.AutoReset = false;
            heartbeatResponseTimer.Interval = RESPONSE_TIME_OUT;
            heartbeatResponseTimer.Elapsed += heartbeatResponseTimer_Elapsed;
            //注册响应,超时未响应进行重发.
            registerResponseTimer = new System.Timers.Timer();
            registerResponseTimer.AutoReset = false;
            registerResponseTimer.Interval = RESPONSE_TIME_OUT;
            registerResponseTimer.Elapsed += registerResponseTimer_Elapsed;
            //注册更新响应,超时未响应进行重发.
            regUpdateResponseTimer = new System.Timers.Timer();
            regUpdateResponseTimer.AutoReset = false;
            regUpdateResponseTimer.Interval = RESPONSE_TIME_OUT;
            regUpdateResponseTimer.Elapsed += regUpdateResponseTimer_Elapsed;
            //反注册响应,超时未响应进行重发.
            unregisterResponseTimer = new System.Timers.Timer();
            unregisterResponseTimer.AutoReset = false;
            unregisterResponseTimer.Interval = RESPONSE_TIME_OUT;
            unregisterResponseTimer.Elapsed += unregisterResponseTimer_Elapsed;
        }

        //定时发送心跳包
        private void sendHeartbeatTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread, like every System.Timers.Timer handler here,
            // concurrently with the receive callback.
            SendHeartbeatRequest();
        }
        //注册消息超时
        private void registerResponseTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Trace from 0: timeouts 1 to 6 see 0 to 5, which are not over 5, so each resends;
            // timeout 7 sees 6, resets the count to 0 and stops without restarting the timer,
            // giving at most six resends per request.
            if (registerResponseTimerCount++ > MAX_RESEND_TIMES)
            {
                registerResponseTimerCount = 0;
                return;
            }
            List<HotkeyRequestInfo> list;
            lock (hotkeyInfoDictionaryLocker)
            {
                // Snapshot taken under the lock so the resend list cannot change while it is
                // serialised.
                list = hotkeyInfoDictionary.Values.ToList<HotkeyRequestInfo>();
            }
            // Resends the whole dictionary rather than only the request that timed out, and
            // restarts this timer through SendHotkeySettingRequest.
            SendHotkeySettingRequest(ActionType.CLIENT_REGISTER_REQUEST, list);
        }
        private void regUpdateResponseTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (regUpdateResponseTimerCount++ > MAX_RESEND_TIMES)
            {
                regUpdateResponseTimerCount = 0;
                return;
            }
            List<HotkeyRequestInfo> list;
            lock (hotkeyInfoDictionaryLocker)
            {
                list = hotkeyInfoDictionary.Values.ToList<HotkeyRequestInfo>();
            }
            // An update resend also carries every stored hotkey, even when the timed-out update
            // carried a single one.
            SendHotkeySettingRequest(ActionType.CLIENT_REG_UPDATE_REQUEST, list);
        }
        private void unregisterResponseTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (unregisterResponseTimerCount++ > MAX_RESEND_TIMES)
            {
                unregisterResponseTimerCount = 0;
                return;
            }
            // The unregistered hotkeys are already gone from the dictionary: the resend carries
            // the request that timed out.
            SendHotkeySettingRequest(ActionType.CLIENT_UNREGISTER_REQUEST, unregisterRequestList);
        }
        //心跳消息超时
        private void heartbeatResponseTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (heartbeatResponseTimerCount++ > MAX_RESEND_TIMES)
            {
                heartbeatResponseTimerCount = 0;
                return;
            }
            // Sends a fresh heartbeat, which restarts this one-shot timer, up to the same six
            // resends.
            SendHeartbeatRequest();
        }

        // 给界面暴露的接口
        #region 用户请求
        /// <summary>
        /// 连接客户端套接字
        /// </summary>
        public bool Connect()
        {
            try
            {
                // Cleared first so that failures on the new connection are reported as errors
                // rather than as a manual disconnect.
                isDisconnectManually = false;
                // Both values come from the constructor; tcpPort keeps -1 only if -1 was passed
                // in.
                if (this.localAddress != null && this.tcpPort != -1)
                {
                    TcpClient tcpClient = new TcpClient();
                    // Blocking connect; a refused or unreachable endpoint throws, which lands in
                    // the catch and returns false.
                    tcpClient.Connect(this.localAddress, this.tcpPort);
                    if (tcpClient != null)
                    {
                        // Replaces any earlier user with one holding a 10,485,760-byte receive
                        // buffer (1024 * 10 * 1024), matching the length passed to BeginRead.
                        this.userClient = new User(-1, tcpClient, BUFFER_SIZE);
                    }
                    // Starts the receive loop; ReceiveTcpMessage gets this user as AsyncState and
                    // posts each following read itself.
                    userClient.networkStream.BeginRead(userClient.buffer, 0, BUFFER_SIZE, ReceiveTcpMessage, userClient);

                    if (sendHeartbeatTimer != null)
                    {
                        // Heartbeats start only after the read is posted, so heartbeat responses
                        // always have a reader.
                        sendHeartbeatTimer.Start();
                    }
                }
                else
                {
                    ShowMessageTip("提示", "连接失败！");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format(Encrypt.TEXT("[ERROR] 连接失败:{0}{1}{2}"), ex.Message, Environment.NewLine, ex.StackTrace));
                return false;
            }
            return true;
        }
        public bool DisConnect()
        {
            try
            {
                // Must be set before Close, since closing completes the pending read with an error
                // that ReceiveTcpMessage checks this flag to classify.
                isDisconnectManually = true;
                if (this.userClient != null)
                {
                    this.userClient.Close();
                    // A null user makes SendMessage report "not connected" and makes a second
                    // DisConnect return false.
                    this.userClient = null;
                    if (sendHeartbeatTimer != null)
                    {
                        sendHeartbeatTimer.Stop();
                    }
                }
                else
                {
                    ShowMessageTip("提示", "连接已断开，请勿重复尝试！");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format(Encrypt.TEXT("[ERROR] 断开连接失败:{0}{1}{2}"), ex.Message, Environment.NewLine, ex.StackTrace));
                return false;
            }
            return true;
        }
        public bool RegisterHotkey(List<HotkeyRequestInfo> list = null)
        {
            try
            {
                if (list != null && list.Count > 0)
                {
                    foreach (HotkeyRequestInfo info in list)
                    {
                        lock (hotkeyInfoDictionaryLocker)
                        {
                            if (!hotkeyInfoDictionary.ContainsKey(info.FunctionId))
                            {
                                hotkeyInfoDictionary.Add(info.FunctionId, info);
                            }
                        }
                    }
                }
                // The whole dictionary is sent, including hotkeys registered before; an empty
                // dictionary sends nothing but still returns true.
                if (hotkeyInfoDictionary.Count > 0)
                {
                    SendHotkeySettingRequest(ActionType.CLIENT_REGISTER_REQUEST, hotkeyInfoDictionary.Values.ToList<HotkeyRequestInfo>());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format(Encrypt.TEXT("[ERROR] ClientIPC.ClientIPCBll.RegisterHotkey:{0}{1}{2}"), ex.Message, Environment.NewLine, ex.StackTrace));
                return false;
            }
            return true;
        }
        public bool RegisterHotkey(HotkeyRequestInfo keyInfo)
        {
            try
            {
                lock (hotkeyInfoDictionaryLocker)
                {
                    // If the FunctionId is already stored, the stored entry is kept, yet the
                    // request below still carries the new keyInfo.
                    if (!hotkeyInfoDictionary.ContainsKey(keyInfo.FunctionId))
                    {
                        hotkeyInfoDictionary.Add(keyInfo.FunctionId, keyInfo);
                    }
                }
                // Always true here, since an entry for keyInfo's id now exists, so the single-item
                // request is always sent.
                if (hotkeyInfoDictionary.Count > 0)
                {
                    var list = new List<HotkeyRequestInfo>();
                    list.Add(keyInfo);
                    SendHotkeySettingRequest(ActionType.CLIENT_REGISTER_REQUEST, list);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format(Encrypt.TEXT("[ERROR] ClientIPC.ClientIPCBll.RegisterHotkeySingle:{0}{1}{2}"), ex.Message, Environment.NewLine, ex.StackTrace));
                return false;
            }
            return true;
        }

        //更新快捷键
        public bool UpdateHotkey(int functionId, List<int> keyList, int coldTime)
        {
            try
            {
                Console.WriteLine(string.Format(Encrypt.TEXT("[INFO] ClientIPC.IPCSocket.UpdateHotkey.functionId: {0}"), functionId));
                // Known id: edits the stored entry in place, copying keyList so later changes to
                // the caller's list do not reach it; a null keyList throws and the method returns
                // false.
                if (hotkeyInfoDictionary.ContainsKey(functionId))
                {
                    lock (hotkeyInfoDictionaryLocker)
                    {
                        hotkeyInfoDictionary[functionId].KeyList = new List<int>(keyList);
                        hotkeyInfoDictionary[functionId].ColdTime = coldTime;
                        hotkeyInfoDictionary[functionId].TimeStamp = IPCUtils.GetTimeStampMs();
                    }
                    var list = new List<HotkeyRequestInfo>();
                    list.Add(hotkeyInfoDictionary[functionId]);
                    SendHotkeySettingRequest(ActionType.CLIENT_REG_UPDATE_REQUEST, list);
                }
                else
                {
                    // Unknown id: builds a new entry with an empty first argument and the current
                    // time, stores it and sends it as an update request, not as a register
                    // request.
                    var addKeyInfo = new HotkeyRequestInfo("", functionId, keyList, coldTime, IPCUtils.GetTimeStampMs());
                    lock (hotkeyInfoDictionaryLocker)
                    {
                        if (!hotkeyInfoDictionary.ContainsKey(addKeyInfo.FunctionId))
                        {
                            hotkeyInfoDictionary.Add(addKeyInfo.FunctionId, addKeyInfo);
                        }
                    }
                    var list = new List<HotkeyRequestInfo>();
                    list.Add(addKeyInfo);
                    SendHotkeySettingRequest(ActionType.CLIENT_REG_UPDATE_REQUEST, list);
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(string.Format(Encrypt.TEXT("[ERROR] ClientIPC.IPCSocket.UpdateHotkey: {0}{1}{2}"), ex.Message, Environment.NewLine, ex.StackTrace));
                return false;
            }
            return true;
        }
        //更新快捷键 ： 预留
        public bool UpdateHotkey(List<HotkeyRequestInfo> list)
        {
            if (list == null)
            {
                return false;
            }

            try
            {
                foreach (var info in list)
                {
                    // Existing entries take the incoming KeyList (copied), ColdTime and TimeStamp;
                    // new ids are stored as the caller's own object.
                    if (hotkeyInfoDictionary.ContainsKey(info.FunctionId))
                    {
                        lock (hotkeyInfoDictionaryLocker)
                        {
                            hotkeyInfoDictionary[info.FunctionId].KeyList = new List<int>(info.KeyList);
                            hotkeyInfoDictionary[info.FunctionId].ColdTime = info.ColdTime;
                            hotkeyInfoDictionary[info.FunctionId].TimeStamp = info.TimeStamp;
                        }
                    }
                    else
                    {
                        lock (hotkeyInfoDictionaryLocker)
                        {
                            if (!hotkeyInfoDictionary.ContainsKey(info.FunctionId))
                            {
                                hotkeyInfoDictionary.Add(info.FunctionId, info);
                            }
                        }
                    }
                }
                // After the merge, every stored hotkey is sent in one update request, not only the
                // ones passed in.
                SendHotkeySettingRequest(ActionType.CLIENT_REG_UPDATE_REQUEST, hotkeyInfoDictionary.Values.ToList<HotkeyRequestInfo>());
            }
            catch (Exception ex)
            {
                Console.WriteLine("UpdateHotkey error: " + ex.Message);
                return false;
            }
            return true;
        }
        public bool UpdateHotkey(HotkeyRequestInfo keyInfo)
        {
            if (keyInfo == null)
            {
                return false;
            }

            try
            {
                if (hotkeyInfoDictionary.ContainsKey(keyInfo.FunctionId))
                {
                    lock (hotkeyInfoDictionaryLocker)
                    {
                        hotkeyInfoDictionary[keyInfo.FunctionId].KeyList = new List<int>(keyInfo.KeyList);
                        hotkeyInfoDictionary[keyInfo.FunctionId].ColdTime = keyInfo.ColdTime;
                        hotkeyInfoDictionary[keyInfo.FunctionId].TimeStamp = keyInfo.TimeStamp;
                    }
                }
                else
                {
                    lock (hotkeyInfoDictionaryLocker)
                    {
                        if (!hotkeyInfoDictionary.ContainsKey(keyInfo.FunctionId))
                        {
                            hotkeyInfoDictionary.Add(keyInfo.FunctionId, keyInfo);
                        }
                    }
                }

                // The request carries keyInfo itself; for a known id the stored entry holds copies
                // of its values, not keyInfo.
                var list = new List<HotkeyRequestInfo>();
                list.Add(keyInfo);                
                SendHotkeySettingRequest(ActionType.CLIENT_REG_UPDATE_REQUEST, list);
            }
            catch (Exception ex)
            {
                Console.WriteLine("UpdateHotkey error: " + ex.Message);
                return false;
            }
            return true;
        }

        //取消注册快捷键
        public bool UnRegisterHotkey(int functionId)
        {
            try
            {
                // An unknown id sends nothing and still returns true.
                if (hotkeyInfoDictionary.ContainsKey(functionId))
                {
                    lock (hotkeyInfoDictionaryLocker)
                    {
                        var list = new List<HotkeyRequestInfo>();
                        list.Add(hotkeyInfoDictionary[functionId]);
                        // Sent while the lock is held and before the entry is removed, so the
                        // request captures it; the unregister timer later resends from
                        // unregisterRequestList, not from the dictionary.
                        SendHotkeySettingRequest(ActionType.CLIENT_UNREGISTER_REQUEST, list);
                        hotkeyInfoDictionary.Remove(functionId);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("UnRegisterHotkey error: " + ex.Message);
                return false;
            }
            return true;
        }
        public bool UnRegisterHotkey()
        {
            try
            {
                lock (hotkeyInfoDictionaryLocker)
                {
                    // ToList makes a new list, so Clear below does not empty the request or the
                    // list kept for resending; an empty dictionary still sends a request with a
                    // count of 0.
                    SendHotkeySettingRequest(ActionType.CLIENT_UNREGISTER_REQUEST, hotkeyInfoDictionary.Values.ToList<HotkeyRequestInfo>());
                    hotkeyInfoDictionary.Clear();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("UnRegisterHotkey error: " + ex.Message);
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// 发三种请求：注册、更新、反注册.
        /// </summary>
        private bool SendHotkeySettingRequest(ActionType action, List<HotkeyRequestInfo> list)
        {
            try
            {
                // The count field is list.Count, so a null list throws here and the method returns
                // false before any timer starts.
                var message = new HotkeySettingRequsetMessage(action, clientId, platformId, processId, list.Count, list, IPCUtils.GetTimeStampMs());
                string jsonString = JsonConvert.SerializeObject(message);
                // The response timer starts before the write, so a send that fails inside
                // SendMessage is still retried on timeout.
                switch (action)
                {
                    case ActionType.CLIENT_REGISTER_REQUEST:
                        registerResponseTimer.Start();
                        break;
                    case ActionType.CLIENT_REG_UPDATE_REQUEST:
                        regUpdateResponseTimer.Start();
                        break;
                    case ActionType.CLIENT_UNREGISTER_REQUEST:
                        // Kept for unregisterResponseTimer_Elapsed; each new unregister request
                        // replaces it.
                        unregisterRequestList = list;
                        unregisterResponseTimer.Start();
                        break;
                }
                SendMessage(jsonString);
            }
            catch (Exception ex)
            {
                Console.WriteLine("SendRegisterRequest error: " + ex.Message);
                return false;
            }
            return true;
        }

        private bool SendOnPressedResponse(int functionId)
        {
            try
            {
                // Acknowledges a pressed notification back to the server with the same FunctionId.
                var message = new OnHotkeyPressedMessage(ActionType.CLIENT_ON_HOTKEY_PRESSED_RESPONSE, clientId, functionId, "OnPressedExcuted", IPCUtils.GetTimeStampMs());
                string jsonString = JsonConvert.SerializeObject(message);
                SendMessage(jsonString);
            }
            catch (Exception ex)
            {
                Console.WriteLine("SendOnPressedResponse error: " + ex.Message);
                return false;
            }
            return true;
        }

        private bool SendHeartbeatRequest()
        {
            try
            {
                var message = new HeartbeatMessage(ActionType.CLIENT_HEARTBEAT_REQUEST, clientId, IPCUtils.GetTimeStampMs());
                string jsonString = JsonConvert.SerializeObject(message);
                // Started before sending, so a lost request and a lost reply are both caught by
                // the 5000 ms timeout.
                heartbeatResponseTimer.Start();
                SendMessage(jsonString);
            }
            catch (Exception ex)
            {
                Console.WriteLine("SendHeartbeatRequest error: " + ex.Message);
                return false;
            }
            return true;
        }
        public void SendMessage(string content)
        {
            // Without a connection nothing is sent; the tip callback reports it and the caller
            // gets no error.
            if (userClient == null)
            {
                ShowMessageTip("提示", "未连接，请先尝试连接操作。");
                return;
            }
            try
            {
                byte[] buffer = Encoding.UTF8.GetBytes(content);
                // Frames the UTF-8 body with a PacketHead carrying 0 and the body length, so the
                // receiver's parser can find message boundaries.
                var packet = new PacketMessage(new PacketHead(0, buffer.Length), buffer);
                // Every send pauses 10 ms on the calling thread before taking the write lock.
                Thread.Sleep(10);
                lock (sendMessageLocker)
                {
                    userClient.networkStream.Write(packet.RawData, 0, packet.Length);
                    userClient.networkStream.Flush();
                }
                // Only the content is shown; the endpoint argument at index 0 is not referenced by
                // the format string.
                ConsoleBLL.WriteLine(string.Format("向服务器发送：{1}", userClient.tcpClient.Client.RemoteEndPoint, content), ConsoleColor.White);
                if (SetText != null)
                {
                    SetText(string.Format("向服务器发送：{1}", userClient.tcpClient.Client.RemoteEndPoint, content));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("[ERROR] 向服务端发送信息失败:{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
            }
        }
        public bool TestSendMessage(byte[] buffer)
        {
            if (userClient == null)
            {
                ShowMessageTip("提示", "未连接，请先尝试连接操作。");
                return false;
            }
            try
            {
                lock (sendMessageLocker)
                {
                    // Writes the buffer as given, with no packet header added, under the same lock
                    // as framed sends.
                    userClient.networkStream.Write(buffer, 0, buffer.Length);
                    userClient.networkStream.Flush();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("[ERROR] 向服务端发送信息失败:{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                return false;
            }
            return true;
        }

        private void ReceiveUdpMessage(IAsyncResult asyncResult)
        {
            try
            {
                IPEndPoint point = asyncResult.AsyncState as IPEndPoint;
                // EndReceive fills point with the sender's endpoint, which is then reused as the
                // state of the next receive.
                byte[] buffer = this.userClient.udpClient.EndReceive(asyncResult, ref point);
                // An empty datagram is only logged; processing continues and the next receive is
                // still posted.
                if (buffer.Length == 0)
                {
                    Console.WriteLine("没有收到数据哦。");
                }
                string text = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                string[] array = text.Split(new char[] { ',' });
                if (!string.IsNullOrEmpty(text))
                {
                    if (this.SetText != null)
                    {
                        this.SetText("收到广播：" + text);
                    }
                }
                if (this.userClient.udpClient != null)
                {
                    // Re-posts the receive so broadcasts keep arriving; after an exception no
                    // receive is posted and listening ends.
                    this.userClient.udpClient.BeginReceive(new AsyncCallback(this.ReceiveUdpMessage), point);
                }
            }
            catch (Exception ex)
            {
                if (!isDisconnectManually)
                {
                    if (this.SetText != null)
                    {
                        this.SetText("接收Udp数据失败:" + ex.Message);
                    }
                }
                else
                {
                    if (this.SetText != null)
                    {
                        this.SetText("已与服务器断开连接");
                    }
                }
            }
        }
        private void ReceiveTcpMessage(IAsyncResult asyncResult)
        {            
            try
            {
                //获取接收数据的长度
                int count = this.userClient.networkStream.EndRead(asyncResult);
                // A zero-byte read means the server closed the connection: observers are told,
                // then DisConnect closes the socket and no further read is posted.
                if (count == 0)
                {
                    if (this.SetText != null)
                    {
                        SetText("已与服务器断开连接");
                    }
                    if (OnDisconnected != null)
                    {
                        OnDisconnected();
                    }
                    Console.WriteLine("已与服务器断开连接");
                    this.DisConnect();
                    return;
                }
                // The parser keeps bytes across reads, so a packet split over two reads is parsed
                // once its remaining bytes arrive.
                this.userClient.parser.PushData(this.userClient.buffer, count);
                PacketMessage packet;
                // Drains every complete packet in this read; a trailing partial packet stays in
                // the parser for the next read.
                while ((packet = this.userClient.parser.TryParseMessage()) != null)
                {
                    // Packet bodies are decoded as UTF-8, as SendMessage encodes them.
                    string tmpMsg = Encoding.UTF8.GetString(packet.MsgContent);
                    Console.WriteLine(string.Format(Encrypt.TEXT("[INFO] packet.message:{0}"), tmpMsg));
                    if (this.SetText != null)
                    {
                        this.SetText("收到消息：" + tmpMsg);
                    }
                    // Parse protocol message type
                    ParseMessage(tmpMsg);
                }

                // The next read is posted only while the socket is still connected; otherwise the
                // receive loop ends here.
                if (this.userClient.tcpClient != null && this.userClient.tcpClient.Connected)
                {
                    // This read is decoded before the next read is posted into the same buffer. The
                    // handler gets the raw bytes of this read, not one message per packet.
                    string received = Encoding.UTF8.GetString(this.userClient.buffer, 0, count);
                    this.userClient.networkStream.BeginRead(this.userClient.buffer, 0, this.BUFFER_SIZE, ReceiveTcpMessage, this.userClient);
                    if (this.OnReceivedMessage != null)
                    {
                        this.OnReceivedMessage(this, received.Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure on a connection the user did not close is logged; otherwise it is
                // treated as the expected end of a manual disconnect.
                if (!isDisconnectManually)
                {
                    if (this.SetText != null)
                    {
                        this.SetText(Encrypt.TEXT("[ERROR] 接收Tcp数据失败"));
                    }
                    Console.WriteLine(string.Format(Encrypt.TEXT("[ERROR] 接收Tcp数据失败:{0}{1}{2}"), ex.Message, Environment.NewLine, ex.StackTrace));
                    // Closes the failed connection, unless a later Connect has replaced it.
                    if (asyncResult.AsyncState == this.userClient)
                    {
                        this.DisConnect();
                    }
                }
                else
                {
                    if (this.SetText != null)
                    {
                        this.SetText(Encrypt.TEXT("[INFO] 已与服务器断开连接"));
                    }
                    Console.WriteLine(Encrypt.TEXT("[INFO] 已与服务器断开连接"));
                }
                // Raised on every read failure, whether or not the disconnect was manual.
                if (OnDisconnected != null)
                {
                    OnDisconnected();
                }
            }
        }
        /// <summary>
        /// 消息解析框架.
        /// </summary>
        private bool ParseMessage(string messageString)
        {
            try
            {
                // Malformed JSON throws and is caught, so a bad packet is logged and skipped
                // without stopping the receive loop.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(messageString);
                if (jsonObject["MessageType"] != null && jsonObject["Action"] != null)
                {
                    string messageType = jsonObject["MessageType"].ToString();
                    string strAction = jsonObject["Action"].ToString();
                    int iAction = -1;
                    // On a non-numeric Action, TryParse leaves iAction at 0, and that value is
                    // dispatched.
                    int.TryParse(strAction, out iAction);
                    var action = (ActionType)iAction;                    
                    ParseMessageAction(jsonObject, action);
                }
                else
                {
                    Console.WriteLine("ParseMessage failed:" + messageString);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("ParseMessage error: " + ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 根据不同的消息进行处理分发.
        /// </summary>
        private bool ParseMessageAction(JObject messageObject, ActionType action)
        {
            // Each server response stops its one-shot timer and resets the retry count before its
            // body is processed, so a handler that throws still ends the resends.
            switch (action)
            {
                case ActionType.SERVER_REGISTER_RESPONSE:
                    registerResponseTimer.Stop();
                    registerResponseTimerCount = 0;
                    ProcessRegisterResponse(messageObject);
                    break;
                case ActionType.SERVER_REG_UPDATE_RESPONSE:
                    regUpdateResponseTimer.Stop();
                    regUpdateResponseTimerCount = 0;
                    ProcessRegUpdateResponse(messageObject);
                    break;
                case ActionType.SERVER_UNREGISTER_RESPONSE:
                    unregisterResponseTimer.Stop();
                    unregisterResponseTimerCount = 0;
                    ProcessUnRegisterResponse(messageObject);
                    break;
                case ActionType.SERVER_ON_HOTKEY_PRESSED_NOTIFY:
                    ProcessPressedNotify(messageObject);
                    break;
                //心跳返回消息，停止响应定时器
                case ActionType.SERVER_HEARTBEAT_RESPONSE:
                    heartbeatResponseTimer.Stop();
                    heartbeatResponseTimerCount = 0;
                    ProcessHeartbeatResponse(messageObject);
                    break;
                // Unknown actions are ignored; the method returns true for every action.
                default:
                    break;
            }
            return true;
        }
        //五种服务端返回消息的处理
        private bool ProcessRegisterResponse(JObject messageObject)
        {
            try
            {
                var message = messageObject.ToObject<HotkeySettingResponseMessage>();
                // Adopts the id assigned by the server; later heartbeats and requests send it
                // instead of -1.
                this.clientId = message.ClientId;
                // Only tokens for ids still in the dictionary are stored; ids unknown locally are
                // skipped. A missing list throws and is caught.
                foreach (var info in message.HotkeyInfoList)
                {
                    if (hotkeyInfoDictionary.ContainsKey(info.FunctionId))
                    {
                        lock (hotkeyInfoDictionaryLocker)
                        {
                            hotkeyInfoDictionary[info.FunctionId].Token = info.Token;
                        }
                    }
                    
                }
                Console.WriteLine(string.Format("收到注册返回消息:ClientId = {0}, ListCount = {1}", message.ClientId, message.HotkeyInfoList.Count));
            }
            catch (Exception ex)
            {
                Console.WriteLine("ProcessRegisterResponse error:" + ex.Message);
                return false;
            }
            return true;
        }
        private bool ProcessRegUpdateResponse(JObject messageObject)
        {
            try
            {
                var message = messageObject.ToObject<HotkeySettingResponseMessage>();
                // Same token merge as the register response, but clientId is left unchanged.
                foreach (var info in message.HotkeyInfoList)
                {
                    if (hotkeyInfoDictionary.ContainsKey(info.FunctionId))
                    {
                        lock (hotkeyInfoDictionaryLocker)
                        {
                            hotkeyInfoDictionary[info.FunctionId].Token = info.Token;
                        }
                    }
                }
                Console.WriteLine(string.Format("收到注册更新返回消息:ClientId = {0}, ListCount = {1}", message.ClientId, message.HotkeyInfoList.Count));
            }
            catch (Exception ex)
            {
                Console.WriteLine("ProcessRegUpdateResponse error:" + ex.Message);
                return false;
            }
            return true;
        }
        private bool ProcessUnRegisterResponse(JObject messageObject)
        {
            try
            {
                var message = messageObject.ToObject<HotkeySettingResponseMessage>();
                foreach (var info in message.HotkeyInfoList)
                {
                    if (hotkeyInfoDictionary.ContainsKey(info.FunctionId))
                    {
                        lock (hotkeyInfoDictionaryLocker)
                        {
                            // Drops any listed id still present; ids already removed by
                            // UnRegisterHotkey are skipped.
                            hotkeyInfoDictionary.Remove(info.FunctionId);
                        }
                    }
                }
                Console.WriteLine(string.Format("收到注册取消返回消息:ClientId = {0}, ListCount = {1}", message.ClientId, message.HotkeyInfoList.Count));
            }
            catch (Exception ex)
            {
                Console.WriteLine("ProcessUnRegisterResponse error:" + ex.Message);
                return false;
            }
            return true;
        }
        private bool ProcessPressedNotify(JObject messageObject)
        {
            try
            {
                var message = messageObject.ToObject<OnHotkeyPressedMessage>();
                // If the callback throws, the catch skips the acknowledgement below.
                if (OnHotkeyPressed != null)
                {
                    OnHotkeyPressed(message.FunctionId);
                }
                SendOnPressedResponse(message.FunctionId);
                Console.WriteLine(string.Format("收到快捷键触发消息:ClientId = {0}, FunctionId = {1}", message.ClientId, message.FunctionId));
            }
            catch (Exception ex)
            {
                Console.WriteLine("ProcessPressedNotify error:" + ex.Message);
                return false;
            }
            return true;
        }
        private bool ProcessHeartbeatResponse(JObject messageObject)
        {
            try
            {
                // Deserialised only for logging; the timer was already stopped in
                // ParseMessageAction.
                var message = messageObject.ToObject<HeartbeatMessage>();
                Console.WriteLine(string.Format("收到心跳返回消息:ClientId = {0}, TimeStamp = {1}", message.ClientId, message.TimeStamp));
            }
            catch (Exception ex)
            {
                Console.WriteLine("ProcessHeartbeatResponse error:" + ex.Message);
                return false;
            }
            return true;
        }
    }
}
