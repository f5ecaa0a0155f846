/*
 * Runs a local TCP server whose replies go either to one client's stream or, as a broadcast, to
 * every listener through a UDP socket connected to BroadcastAddress. The parameterless constructor
 * searches upward for two free ports, starts listening and publishes the ports into two named
 * memory channels; the other constructor takes fixed ports and leaves StartListening to the
 * caller. Accepted sockets become ClientSession objects in Clients, each reading in a loop of
 * asynchronous reads that raise a message event per read. A background loop drops unverified
 * sessions that have been idle for five seconds. Every outcome is reported through events whose
 * handler fields are updated with compare-exchange.
 */
using CalabashServiceModel;
using CalabashServiceModel.EventHandlerArgs;
using CalabashServiceModel.IPC;
using CalabashShareMemory;
using GalriVia;
using static GalriVia.ErrorCode;
using static GalriVia.Log;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CalabashIPCServer;

public class TcpUdpServer
{
  /// <summary>
  /// Byte size of each port channel, enough for a port of up to five digits plus a terminator.
  /// </summary>
  private readonly int portMemorySize = 8;
  private readonly string tcpPortMemoryName = "CalabashServiceTcpPort";
  private readonly string udpPortMemoryName = "CalabashServiceUdpPort";
  /// <summary>
  /// Size of each session's read buffer, which caps how many bytes one read, and so one message
  /// event, can carry.
  /// </summary>
  private readonly int bufferSize = 4096;
  /// <summary>
  /// A value of -1 means the port is not chosen yet; the port search fills TcpPort first, then
  /// UdpPort.
  /// </summary>
  public int TcpPort = -1;
  public int UdpPort = -1;
  /// <summary>
  /// Every add and remove goes through lock(Clients), because the accept callback, read callbacks
  /// and the heartbeat worker all change this list from different threads.
  /// </summary>
  public List<ClientSession> Clients = new List<ClientSession>();
  /// <summary>
  /// Where UDP broadcasts go; runs and tests point it at a loopback address.
  /// </summary>
  public IPAddress BroadcastAddress = IPAddress.Broadcast;
  private ShareMemory tcpPortChannel;
  private ShareMemory udpPortChannel;
  private TcpListener tcpListener;
  private UdpClient udpBroadcaster;
  private IPAddress listenAddress;
  /// <summary>
  /// Where the port search resumes; it persists across retries, so a failed attempt does not rescan
  /// lower ports.
  /// </summary>
  private int nextPort = 19840;
  private EventHandler<MessageReceivedEventArgs> messageReceived;
  private EventHandler<LogEventArgs> logWritten;
  private EventHandler<ReportEventArgs> reportPublished;
  private EventHandler<ClientJoinedEventArgs> clientJoined;
  private EventHandler<ClientLeftEventArgs> clientLeft;
  private EventHandler<ListeningStartedEventArgs> listeningStarted;
  private EventHandler<ErrorEventArgs> errorRaised;

  /// <summary>
  /// Binds to loopback, starts the delayed port search and the heartbeat loop; nothing listens
  /// until the search succeeds about a second later.
  /// </summary>
  public TcpUdpServer()
  {
    this.listenAddress = IPAddress.Parse("127.0.0.1");
    if (this.tcpListener != null)
    {
      this.tcpListener.Stop();
      this.tcpListener = null;
    }
    this.RestartAsync();
    this.StartHeartbeatMonitor();
  }

  /// <summary>
  /// Sleeps one second on a worker, then runs FindPortsAndListen from the completion handler.
  /// </summary>
  public void RestartAsync()
  {
    BackgroundWorker backgroundWorker = new BackgroundWorker();
    backgroundWorker.DoWork += new DoWorkEventHandler(TcpUdpServer.WaitBeforeSearch);
    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.FindPortsAndListen);
    backgroundWorker.RunWorkerAsync();
  }

  /// <summary>
  /// Uses the given address and ports as they stand; no search, no shared-memory publishing and no
  /// heartbeat, so StartListening must be called next.
  /// </summary>
  public TcpUdpServer(IPAddress address, int tcpPort, int udpPort)
  {
    if (this.tcpListener != null)
    {
      this.tcpListener.Stop();
      this.tcpListener = null;
    }
    this.listenAddress = address;
    this.TcpPort = tcpPort;
    this.UdpPort = udpPort;
    this.tcpListener = new TcpListener(this.listenAddress, this.TcpPort);
    this.udpBroadcaster = new UdpClient();
    this.udpBroadcaster.EnableBroadcast = true;
  }

  /// <summary>
  /// Creates the listener and broadcaster if missing, so it works after either constructor and
  /// after StopListening; returns false and raises an error when any step throws, such as when the
  /// TCP port is already taken.
  /// </summary>
  public bool StartListening()
  {
    try
    {
      if (this.tcpListener == null)
        this.tcpListener = new TcpListener(this.listenAddress, this.TcpPort);
      this.tcpListener.Start();
      this.Report(string.Format("开始监听客户连接: {0}:{1}", this.listenAddress, this.TcpPort));
      if (this.udpBroadcaster == null)
      {
        this.udpBroadcaster = new UdpClient();
        this.udpBroadcaster.EnableBroadcast = true;
      }
      // Connecting fixes the default destination, so later broadcasts call Send without an
      // endpoint and always go to BroadcastAddress on UdpPort.
      this.udpBroadcaster.Connect(new IPEndPoint(this.BroadcastAddress, this.UdpPort));
      // The listener itself is the callback state, which OnAcceptTcpClient reads back to end this
      // accept.
      this.tcpListener.BeginAcceptTcpClient(new AsyncCallback(this.OnAcceptTcpClient), this.tcpListener);
      return true;
    }
    catch (Exception ex)
    {
      this.RaiseError(new ErrorEventArgs(91020004, new ErrorInfo(ErrorInfo.TipType.NeedInform, "端口被占用"), ex));
      return false;
    }
  }

  /// <summary>
  /// Does nothing unless the client list, listener and broadcaster all exist; the listener is
  /// stopped but kept, so a later StartListening starts it again.
  /// </summary>
  public void StopListening()
  {
    try
    {
      if (this.Clients != null && this.tcpListener != null && this.udpBroadcaster != null)
      {
        for (int index = 0; index < this.Clients.Count; ++index)
        {
          if (this.Clients[index] != null)
            this.Clients[index].Close();
        }
        this.Clients.Clear();
        this.tcpListener.Stop();
        this.udpBroadcaster.Close();
        this.udpBroadcaster = null;
      }
    }
    catch (Exception ex)
    {
      this.RaiseError(new ErrorEventArgs(91020003, new ErrorInfo(ErrorInfo.TipType.PopTip, "停止监听服务出错"), ex));
    }
  }

  /// <summary>
  /// Queues the next accept, then wraps the accepted socket in a session, starts its first read and
  /// registers it.
  /// </summary>
  private void OnAcceptTcpClient(IAsyncResult result)
  {
    try
    {
      if (result == null)
        return;
      TcpListener listener = result.AsyncState as TcpListener;
      if (listener == null)
        return;
      ClientConnection connection = new ClientConnection(listener.EndAcceptTcpClient(result), null);
      // Queued before anything about this client can throw, so one failed client does not end the
      // accepting.
      listener.BeginAcceptTcpClient(new AsyncCallback(this.OnAcceptTcpClient), this.tcpListener);
      ClientSession session = new ClientSession(connection);
      byte[] buffer = new byte[this.bufferSize];
      ReceiveState state = new ReceiveState(session, buffer);
      if (connection.TcpSocket == null)
        return;
      // The read starts before the session joins Clients, so the first data can arrive while the
      // add and the join event are still pending.
      connection.TcpSocket.GetStream().BeginRead(buffer, 0, this.bufferSize, new AsyncCallback(this.OnRead), state);
      if (this.Clients == null)
        this.Clients = new List<ClientSession>();
      // The null check above runs outside this lock, so the list is only ever replaced when it was
      // null.
      lock (this.Clients)
        this.Clients.Add(session);
      if (this.clientJoined != null)
        this.clientJoined(this, new ClientJoinedEventArgs(connection));
      this.Report(string.Format("用户[{0}]进入", connection.TcpSocket.Client.RemoteEndPoint));
      this.Report(string.Format("当前连接用户数：{0}", this.Clients.Count));
    }
    catch (Exception ex)
    {
      this.RaiseError(new ErrorEventArgs(91020001, new ErrorInfo(ErrorInfo.TipType.PopTip, "AcceptTcpClientCallback异常"), ex));
    }
  }

  public void SendMessage(ClientConnection connection, IPCMessage message, bool broadcast = false)
  {
    this.SendText(connection, message.ToJson(), broadcast);
  }

  /// <summary>
  /// With broadcast true, the connection argument is ignored; otherwise the text goes only to that
  /// client's TCP stream. Either way raw UTF-8 bytes are sent with no length prefix or delimiter,
  /// so the receiver sees no message boundaries.
  /// </summary>
  public void SendText(ClientConnection connection, string text, bool broadcast = false)
  {
    if (broadcast)
    {
      // Empty or null text is dropped silently, as is any broadcast made before StartListening
      // created the broadcaster.
      if (string.IsNullOrEmpty(text) || this.udpBroadcaster == null)
        return;
      byte[] bytes = Encoding.UTF8.GetBytes(text);
      this.udpBroadcaster.Send(bytes, bytes.Length);
      this.Report(string.Format("向所有用户广播: {0}", text));
    }
    else if (connection != null && connection.Stream != null)
    {
      try
      {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        // A failed write is only reported; the connection stays in Clients until a zero-byte read
        // or the heartbeat removes it.
        connection.Stream.Write(bytes, 0, bytes.Length);
        connection.Stream.Flush();
        this.Report(string.Format("向[{0}]发送：{1}", connection.TcpSocket.Client.RemoteEndPoint, text));
      }
      catch
      {
        this.Report(string.Format("向[{0}]发送信息失败", connection.TcpSocket.Client.RemoteEndPoint));
      }
    }
    else
      this.Report("请先选择接收方, 然后再单击(发送反馈)");
  }

  /// <summary>
  /// Ends one read, raises the decoded text, then starts the next read on the same buffer, so each
  /// session has at most one read pending. Any exception ends this chain for the session without
  /// removing it.
  /// </summary>
  private void OnRead(IAsyncResult result)
  {
    try
    {
      if (result == null)
        return;
      ReceiveState state = result.AsyncState as ReceiveState;
      if (state == null)
        return;
      ClientSession session = state.Session;
      if (session == null)
        return;
      ClientConnection connection = session.Connection;
      byte[] buffer = state.Buffer;
      if (connection == null || connection.Stream == null || !connection.Stream.CanRead)
        return;
      int bytesRead = connection.Stream.EndRead(result);
      // Zero bytes means the peer closed its side; the Contains check avoids removing a session
      // already dropped by the heartbeat.
      if (bytesRead == 0)
      {
        if (connection != null && this.Clients.Contains(session))
          this.RemoveClient(session);
        return;
      }
      // Only the bytes just read are decoded, so leftover data from an earlier, longer read in the
      // same buffer is not included.
      string text = Encoding.UTF8.GetString(state.Buffer, 0, bytesRead).Trim();
      this.RaiseMessageReceived(session, text);
      // The chain stops here once the socket reports disconnected, leaving no read pending for
      // this session.
      if (!connection.Stream.CanRead || !connection.TcpSocket.Connected)
        return;
      connection.Stream.BeginRead(buffer, 0, this.bufferSize, new AsyncCallback(this.OnRead), state);
    }
    catch (Exception ex)
    {
      this.RaiseError(new ErrorEventArgs(91020002, new ErrorInfo(ErrorInfo.TipType.PopTip, "解析消息异常"), ex));
    }
  }

  /// <summary>
  /// Reports, removes under the lock, raises the left event with the still-open connection, then
  /// closes it.
  /// </summary>
  private void RemoveClient(ClientSession session)
  {
    if (session == null)
      return;
    ClientConnection connection = session.Connection;
    // This must come before session.Close, because CloseAll sets TcpSocket to null and the
    // endpoint lookup would then throw.
    this.Report(string.Format("用户[{0}]已经下线", connection.TcpSocket.Client.RemoteEndPoint));
    lock (this.Clients)
      this.Clients.Remove(session);
    if (this.clientLeft != null)
      this.clientLeft(this, new ClientLeftEventArgs(connection));
    session.Close();
    this.Report(string.Format("当前连接用户数：{0}", this.Clients.Count));
  }

  private void RaiseMessageReceived(ClientSession session, string text)
  {
    if (session == null || session.Connection == null || this.messageReceived == null)
      return;
    this.messageReceived(this, new MessageReceivedEventArgs(text, MessageReceivedEventArgs.MessageKind.Text, session));
  }

  public void StartHeartbeatMonitor()
  {
    BackgroundWorker backgroundWorker = new BackgroundWorker();
    backgroundWorker.DoWork += new DoWorkEventHandler(this.HeartbeatLoop);
    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TcpUdpServer.OnHeartbeatCompleted);
    backgroundWorker.RunWorkerAsync();
  }

  /// <summary>
  /// Called by the heartbeat loop every five seconds; only unverified sessions are ever removed
  /// here, however long they have been idle.
  /// </summary>
  public void RemoveStaleClients()
  {
    try
    {
      if (this.Clients == null || this.Clients.Count() == 0)
        return;
      List<ClientSession> staleSessions = new List<ClientSession>();
      long now = DateTimeBLL.CurrentSecondStamp();
      lock (this.Clients)
      foreach (ClientSession session in this.Clients)
      {
        // A session is stale once five or more seconds have passed since LastActiveStamp: stamp
        // 100 and now 105 gives 5, which removes it, while now 104 keeps it.
        if (session != null && now - session.LastActiveStamp >= 5L && !session.IsVerified)
          staleSessions.Add(session);
      }
      // Removal happens after the loop over Clients ends, since removing from a List while
      // enumerating it throws.
      foreach (ClientSession session in staleSessions)
      {
        if (session != null)
          this.RemoveClient(session);
      }
    }
    catch (Exception ex)
    {
      this.RaiseError(new ErrorEventArgs(91020006, new ErrorInfo(ErrorInfo.TipType.NeedInform, "验证TCP连接错误"), ex));
    }
  }

  /// <summary>
  /// Adds a handler without a lock: the combined list is written only if the field still holds the
  /// list it was built from, otherwise the loop rebuilds from the newer value, so concurrent
  /// subscriptions are not lost.
  /// </summary>
  private static void AttachHandler<T>(ref EventHandler<T> field, EventHandler<T> handler) where T : EventArgs
  {
    EventHandler<T> current = field;
    EventHandler<T> seen;
    do
    {
      seen = current;
      EventHandler<T> combined = (EventHandler<T>) Delegate.Combine(seen, handler);
      current = Interlocked.CompareExchange<EventHandler<T>>(ref field, combined, seen);
    }
    while ((object) current != (object) seen);
  }

  /// <summary>
  /// Same retry pattern as AttachHandler; removing a handler that was never added leaves the field
  /// unchanged.
  /// </summary>
  private static void DetachHandler<T>(ref EventHandler<T> field, EventHandler<T> handler) where T : EventArgs
  {
    EventHandler<T> current = field;
    EventHandler<T> seen;
    do
    {
      seen = current;
      EventHandler<T> remaining = (EventHandler<T>) Delegate.Remove(seen, handler);
      current = Interlocked.CompareExchange<EventHandler<T>>(ref field, remaining, seen);
    }
    while ((object) current != (object) seen);
  }

  public void AddMessageReceivedHandler(EventHandler<MessageReceivedEventArgs> handler) => TcpUdpServer.AttachHandler<MessageReceivedEventArgs>(ref this.messageReceived, handler);

  public void RemoveMessageReceivedHandler(EventHandler<MessageReceivedEventArgs> handler) => TcpUdpServer.DetachHandler<MessageReceivedEventArgs>(ref this.messageReceived, handler);

  public void AddLogWrittenHandler(EventHandler<LogEventArgs> handler) => TcpUdpServer.AttachHandler<LogEventArgs>(ref this.logWritten, handler);

  public void RemoveLogWrittenHandler(EventHandler<LogEventArgs> handler) => TcpUdpServer.DetachHandler<LogEventArgs>(ref this.logWritten, handler);

  public void AddReportPublishedHandler(EventHandler<ReportEventArgs> handler) => TcpUdpServer.AttachHandler<ReportEventArgs>(ref this.reportPublished, handler);

  public void RemoveReportPublishedHandler(EventHandler<ReportEventArgs> handler) => TcpUdpServer.DetachHandler<ReportEventArgs>(ref this.reportPublished, handler);

  public void AddClientJoinedHandler(EventHandler<ClientJoinedEventArgs> handler) => TcpUdpServer.AttachHandler<ClientJoinedEventArgs>(ref this.clientJoined, handler);

  public void RemoveClientJoinedHandler(EventHandler<ClientJoinedEventArgs> handler) => TcpUdpServer.DetachHandler<ClientJoinedEventArgs>(ref this.clientJoined, handler);

  public void AddClientLeftHandler(EventHandler<ClientLeftEventArgs> handler) => TcpUdpServer.AttachHandler<ClientLeftEventArgs>(ref this.clientLeft, handler);

  public void RemoveClientLeftHandler(EventHandler<ClientLeftEventArgs> handler) => TcpUdpServer.DetachHandler<ClientLeftEventArgs>(ref this.clientLeft, handler);

  public void AddListeningStartedHandler(EventHandler<ListeningStartedEventArgs> handler) => TcpUdpServer.AttachHandler<ListeningStartedEventArgs>(ref this.listeningStarted, handler);

  public void RemoveListeningStartedHandler(EventHandler<ListeningStartedEventArgs> handler) => TcpUdpServer.DetachHandler<ListeningStartedEventArgs>(ref this.listeningStarted, handler);

  public void AddErrorRaisedHandler(EventHandler<ErrorEventArgs> handler) => TcpUdpServer.AttachHandler<ErrorEventArgs>(ref this.errorRaised, handler);

  public void RemoveErrorRaisedHandler(EventHandler<ErrorEventArgs> handler) => TcpUdpServer.DetachHandler<ErrorEventArgs>(ref this.errorRaised, handler);

  /// <summary>
  /// Each public event routes add and remove through the compare-exchange helpers, so subscribing
  /// from any thread is safe to combine with raising.
  /// </summary>
  public event EventHandler<MessageReceivedEventArgs> ReceiveTcpDataEvent
  {
    add { this.AddMessageReceivedHandler(value); }
    remove { this.RemoveMessageReceivedHandler(value); }
  }

  public event EventHandler<LogEventArgs> LogEvent
  {
    add { this.AddLogWrittenHandler(value); }
    remove { this.RemoveLogWrittenHandler(value); }
  }

  public event EventHandler<ReportEventArgs> ReportEvent
  {
    add { this.AddReportPublishedHandler(value); }
    remove { this.RemoveReportPublishedHandler(value); }
  }

  public event EventHandler<ClientJoinedEventArgs> Event_TcpClientConnected
  {
    add { this.AddClientJoinedHandler(value); }
    remove { this.RemoveClientJoinedHandler(value); }
  }

  public event EventHandler<ClientLeftEventArgs> Event_TcpClientClosed
  {
    add { this.AddClientLeftHandler(value); }
    remove { this.RemoveClientLeftHandler(value); }
  }

  public event EventHandler<ListeningStartedEventArgs> Event_ConnectionPortSucceed
  {
    add { this.AddListeningStartedHandler(value); }
    remove { this.RemoveListeningStartedHandler(value); }
  }

  private void RaiseLog(LogEventArgs args)
  {
    if (this.logWritten == null)
      return;
    this.logWritten(this, args);
  }

  /// <summary>
  /// Builds a log entry only when someone subscribed, so nothing is allocated when nobody listens.
  /// </summary>
  private void WriteLog(int code, LogType logType, string text)
  {
    if (this.logWritten == null)
      return;
    this.logWritten(this, new LogEventArgs(code, logType, text));
  }

  /// <summary>
  /// Status text for subscribers; accept, send, disconnect and port search results all pass through
  /// here.
  /// </summary>
  private void Report(string text)
  {
    if (this.reportPublished == null)
      return;
    this.reportPublished(this, new ReportEventArgs(text));
  }

  public event EventHandler<ErrorEventArgs> Event_Error
  {
    add { this.AddErrorRaisedHandler(value); }
    remove { this.RemoveErrorRaisedHandler(value); }
  }

  /// <summary>
  /// Errors go only to subscribers; with none attached, the exceptions caught throughout this class
  /// disappear without a trace.
  /// </summary>
  protected void RaiseError(ErrorEventArgs args)
  {
    if (this.errorRaised == null)
      return;
    this.errorRaised(this, args);
  }

  protected void RaiseErrorText(string text)
  {
    if (this.errorRaised == null)
      return;
    this.errorRaised(this, new ErrorEventArgs(0, text));
  }

  /// <summary>
  /// Runs on the worker thread; the port search itself runs afterwards in the completion handler.
  /// </summary>
  private static void WaitBeforeSearch(object sender, DoWorkEventArgs e) => Thread.Sleep(1000);

  /// <summary>
  /// Walks ports upward from nextPort, taking the first free one as TCP and the next free one as
  /// UDP, then tries to listen; success publishes both ports into shared memory and raises the
  /// listening-started event.
  /// </summary>
  private void FindPortsAndListen(object sender, RunWorkerCompletedEventArgs e)
  {
    bool listening = false;
    // The loop covers every value up to 65535, the highest port number.
    while (this.nextPort < 65536)
    {
      if (!Network.IsPortInUse(this.nextPort))
      {
        // Example: if 19840 is free it becomes TcpPort; if 19841 is in use it is skipped; if 19842
        // is free it becomes UdpPort and listening is attempted on 19840 and 19842.
        if (this.TcpPort < 0)
          this.TcpPort = this.nextPort;
        else if (this.UdpPort < 0)
        {
          this.UdpPort = this.nextPort;
          if (this.StartListening())
          {
            this.Report("监听成功");
            listening = true;
            break;
          }
          // When listening fails, both sockets and both ports are dropped, and the whole search
          // restarts after another second from where nextPort now is.
          this.tcpListener.Stop();
          this.tcpListener = null;
          if (this.udpBroadcaster != null)
            this.udpBroadcaster.Close();
          this.udpBroadcaster = null;
          this.TcpPort = -1;
          this.UdpPort = -1;
          BackgroundWorker backgroundWorker = new BackgroundWorker();
          backgroundWorker.DoWork += new DoWorkEventHandler(TcpUdpServer.WaitBeforeRetry);
          backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.RetryAfterWait);
          backgroundWorker.RunWorkerAsync();
          // This exit leaves listening false, so a "no port" log is written even though a retry is
          // pending.
          break;
        }
      }
      // Skipped by both breaks, so after a failure nextPort still points at the UDP port just
      // tried, and the retry probes it first as its new TCP port.
      ++this.nextPort;
    }
    // Also reached when the loop runs out of ports above 65535 with no pair found.
    if (!listening)
    {
      this.WriteLog(91020003, LogType.Error, "没有可使用的端口");
    }
    else
    {
      // Each port is written as text in the default encoding followed by the Encrypt.TEXT result,
      // into a channel of portMemorySize bytes opened under a fixed name.
      this.tcpPortChannel = ChannelFactory.Open(this.tcpPortMemoryName, this.portMemorySize);
      byte[] tcpPortBytes = Encoding.Default.GetBytes(this.TcpPort.ToString() + Encrypt.TEXT("\0"));
      this.tcpPortChannel.Write(tcpPortBytes, 0, tcpPortBytes.Length);
      this.udpPortChannel = ChannelFactory.Open(this.udpPortMemoryName, this.portMemorySize);
      byte[] udpPortBytes = Encoding.Default.GetBytes(this.UdpPort.ToString() + Encrypt.TEXT("\0"));
      this.udpPortChannel.Write(udpPortBytes, 0, udpPortBytes.Length);
      // Publishing happens before this check, so the ports are written even when no one subscribed
      // to the event.
      if (this.listeningStarted == null)
        return;
      this.listeningStarted(this, new ListeningStartedEventArgs(this.TcpPort, this.UdpPort));
    }
  }

  private static void WaitBeforeRetry(object sender, DoWorkEventArgs e) => Thread.Sleep(1000);

  private void RetryAfterWait(object sender, RunWorkerCompletedEventArgs e) => this.RestartAsync();

  /// <summary>
  /// Loops without exit, so the worker stays busy for the life of the process and its completed
  /// handler never runs.
  /// </summary>
  private void HeartbeatLoop(object sender, DoWorkEventArgs e)
  {
    while (true)
    {
      this.RemoveStaleClients();
      Thread.Sleep(5000);
    }
  }

  private static void OnHeartbeatCompleted(object sender, RunWorkerCompletedEventArgs e)
  {
  }
}
