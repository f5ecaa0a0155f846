/*
 * Holds one client's sockets: the TCP socket and its stream, taken once at construction, plus an
 * optional UDP socket and a creation time in seconds.
 */
using GalriVia;
using System;
using System.Net.Sockets;

namespace CalabashIPCServer;

public class ClientConnection
{
  public TcpClient TcpSocket;
  public UdpClient UdpSocket;
  public NetworkStream Stream;
  public long CreatedStamp;

  public ClientConnection(TcpClient tcpClient, UdpClient udpClient)
  {
    if (tcpClient != null)
    {
      this.TcpSocket = tcpClient;
      this.Stream = this.TcpSocket.GetStream();
    }
    if (udpClient != null)
      this.UdpSocket = udpClient;
    this.CreatedStamp = DateTimeBLL.CurrentSecondStamp();
  }

  /// <summary>
  /// Closes and nulls TCP, UDP, then the stream, skipping null ones; an exception stops the
  /// remaining steps and is only printed.
  /// </summary>
  public void CloseAll()
  {
    try
    {
      if (this.TcpSocket != null)
      {
        this.TcpSocket.Close();
        this.TcpSocket = null;
      }
      if (this.UdpSocket != null)
      {
        this.UdpSocket.Close();
        this.UdpSocket = null;
      }
      if (this.Stream == null)
        return;
      this.Stream.Close();
      this.Stream.Dispose();
      this.Stream = null;
    }
    catch (Exception ex)
    {
      Console.WriteLine("关闭网络流异常:" + ex.Message);
    }
  }
}
