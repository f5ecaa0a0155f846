/*
 * Holds one connected peer's TCP client, its network stream, a packet parser and a read buffer,
 * and releases them together in Close.
 */
using System;
using System.Net.Sockets;
using GalriVia.IPC.PacketWrapper;

namespace GalriVia.ClientIPC
{
	/// <summary>
	/// 用户抽象。用户是Tcp、Udp网络操作的基本单元。主要变量，Tcp套接字、Udp套接字、网络读写流、封包解析器和消息缓冲区。
	/// </summary>
	public class User
	{
		public int userId;
		public TcpClient tcpClient;
        public UdpClient udpClient;
		public NetworkStream networkStream;
		public PacketParser parser;
		public byte[] buffer;
		
		/// <summary>
		/// When tcpClient is null nothing is set: userId stays 0 and the stream, parser and buffer
		/// stay null. udpClient is never assigned here.
		/// </summary>
		public User(int userId , TcpClient tcpClient , int bufferSize)
		{			
			if (tcpClient != null)
			{
                this.userId = userId;
                this.tcpClient = tcpClient;
				this.networkStream = this.tcpClient.GetStream();
				this.parser = new PacketParser();
				this.buffer = new byte[bufferSize];
			}
		}
		/// <summary>
		/// 关闭这个用户的相关资源
		/// </summary>
		public void Close()
		{
			// Each resource is set to null after release, so a second Close skips it; an exception
			// is only logged, and anything after the failing step stays open.
			try
			{
				if (this.tcpClient != null)
				{
					this.tcpClient.Close();
					this.tcpClient = null;
				}
				if (this.udpClient != null)
				{
					this.udpClient.Close();
					this.udpClient = null;
				}
				if (this.networkStream != null)
				{
					this.networkStream.Close();
					this.networkStream.Dispose();
					this.networkStream = null;
				}
				if (this.parser != null)
				{
					this.parser.Clear();
					this.parser = null;
				}
			}
			catch (Exception exception)
			{
                Console.WriteLine("关闭网络流异常:" + exception.Message);
			}
		}
	}
}
