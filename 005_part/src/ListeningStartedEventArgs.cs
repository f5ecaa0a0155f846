/*
 * Event data carrying the TCP and UDP ports now being served.
 */
using System;

namespace CalabashIPCServer;

public class ListeningStartedEventArgs : EventArgs
{
  public int TcpPort;
  public int UdpPort;

  public ListeningStartedEventArgs(int tcpPort, int udpPort)
  {
    this.TcpPort = tcpPort;
    this.UdpPort = udpPort;
  }
}
