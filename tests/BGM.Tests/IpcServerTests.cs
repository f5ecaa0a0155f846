using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CalabashIPCServer;
using CalabashServiceModel.EventHandlerArgs;
using CalabashServiceModel.IPC;
using GalriVia;
using GalriVia.ClientIPC;
using Xunit;

namespace BGM.Tests
{
    public class IpcServerTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Uses free ports and a broadcast address in the loopback range.
        /// </summary>
        private static TcpUdpServer StartFixed()
        {
            TcpUdpServer server = new TcpUdpServer(IPAddress.Loopback, CoreTests.FreePort(), CoreTests.FreePort());
            server.BroadcastAddress = IPAddress.Parse("127.255.255.255");
            // StartListening reports failure by returning false, as the port-in-use test shows.
            Assert.True(server.StartListening());
            return server;
        }

        private static TcpUdpServer StartDefault()
        {
            // the workers would post to xunit's sync context, which waits for the never-ending heartbeat worker
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            // This constructor starts listening by itself on a worker; callers wait for
            // Event_ConnectionPortSucceed.
            TcpUdpServer server = new TcpUdpServer();
            SynchronizationContext.SetSynchronizationContext(context);
            return server;
        }

        private static TcpClient Connect(TcpUdpServer server, int count)
        {
            TcpClient client = new TcpClient();
            client.Connect(IPAddress.Loopback, server.TcpPort);
            // A read that gets nothing fails after 10 s instead of hanging the test.
            client.ReceiveTimeout = 10000;
            // count is the total expected, earlier connections included.
            Assert.True(SpinWait.SpinUntil(() => server.Clients.Count == count, Wait));
            return client;
        }

        [Fact]
        public void DefaultStartFindsPortsFrom19840AndPublishesThem()
        {
            TcpUdpServer server = null;
            ManualResetEventSlim started = new ManualResetEventSlim();
            try
            {
                server = StartDefault();
                // Set after construction: the start running on the worker is expected to read it
                // later.
                server.BroadcastAddress = IPAddress.Loopback;
                server.Event_ConnectionPortSucceed += (s, e) => started.Set();
                Assert.True(started.Wait(Wait));
                // The TCP port is searched from 19840 up, and the UDP port lies above it.
                Assert.True(server.TcpPort >= 19840 && server.UdpPort > server.TcpPort);

                // Each port is published in an 8-byte shared-memory block as decimal text and a
                // NUL. For example, port 19840 reads as "19840\0", and the remaining bytes are
                // unchecked.
                foreach (var block in new[] { ("CalabashServiceTcpPort", server.TcpPort), ("CalabashServiceUdpPort", server.UdpPort) })
                {
                    ShareMemory reader = new ShareMemory();
                    Assert.Equal(0, reader.Init(block.Item1, 8));
                    byte[] buffer = new byte[8];
                    reader.Read(ref buffer, 0, 8);
                    Assert.Equal(block.Item2 + "\0", Encoding.Default.GetString(buffer).Substring(0, block.Item2.ToString().Length + 1));
                    reader.Close();
                }
            }
            finally
            {
                server?.StopListening();
            }
        }

        [Fact]
        public void DefaultStartSearchesAgainAfterAFailedStart()
        {
            TcpUdpServer server = null;
            ManualResetEventSlim started = new ManualResetEventSlim();
            List<int> codes = new List<int>();
            try
            {
                server = StartDefault();
                // the first start fails on a broadcast target it cannot reach; the next one can
                server.BroadcastAddress = IPAddress.IPv6Loopback;
                // Only the first start fails, because the handler puts back a reachable address
                // for the next search.
                server.Event_Error += (s, e) => { codes.Add(e.code); server.BroadcastAddress = IPAddress.Parse("127.255.255.255"); };
                server.Event_ConnectionPortSucceed += (s, e) => started.Set();
                Assert.True(started.Wait(Wait));
                // This is the same code that a port in use gives below.
                Assert.Equal(new[] { 91020004 }, codes);
                using TcpClient client = Connect(server, 1);
            }
            finally
            {
                server?.StopListening();
            }
        }

        [Fact]
        public void PortInUseFailsTheStartWithItsError()
        {
            // Port 0 lets the OS pick a port; holding it makes the server's bind fail.
            TcpListener taken = new TcpListener(IPAddress.Loopback, 0);
            taken.Start();
            try
            {
                TcpUdpServer server = new TcpUdpServer(IPAddress.Loopback, ((IPEndPoint)taken.LocalEndpoint).Port, CoreTests.FreePort());
                List<int> codes = new List<int>();
                server.Event_Error += (s, e) => codes.Add(e.code);
                Assert.False(server.StartListening());
                // The error is raised before StartListening returns.
                Assert.Equal(new[] { 91020004 }, codes);
            }
            finally
            {
                taken.Stop();
            }
        }

        [Fact]
        public void ClientMessageArrivesAndReplyReachesTheClient()
        {
            TcpUdpServer server = StartFixed();
            List<MessageReceivedEventArgs> received = new List<MessageReceivedEventArgs>();
            server.ReceiveTcpDataEvent += (s, e) => received.Add(e);
            try
            {
                using TcpClient client = Connect(server, 1);
                // Sent as raw UTF-8 JSON, with no length prefix or delimiter.
                string auth = new IPCMessage(IPCMessage.MessageAction.Auth, new IPCClass.IPCAuth { id = 7, pName = "obs" }, IPCMessage.MessageType.String, IPCMessage.DistributeMethod.ClientToServer).ToJson();
                byte[] bytes = Encoding.UTF8.GetBytes(auth);
                client.GetStream().Write(bytes, 0, bytes.Length);
                Assert.True(SpinWait.SpinUntil(() => received.Count == 1, Wait));
                // The event's Session is the same object the server keeps in Clients.
                Assert.Same(server.Clients[0], received[0].Session);
                Assert.Equal(IPCMessage.MessageAction.Auth, IPCMessage.Generate(received[0].Message).action);

                string reply = new IPCMessage(IPCMessage.MessageAction.SignalConnected, "ok", IPCMessage.MessageType.String, IPCMessage.DistributeMethod.ServerToClient).ToJson();
                server.SendMessage(server.Clients[0].Connection, IPCMessage.Generate(reply));
                byte[] buffer = new byte[4096];
                int count = client.GetStream().Read(buffer, 0, buffer.Length);
                // One read is expected to return the whole reply, byte for byte.
                Assert.Equal(reply, Encoding.UTF8.GetString(buffer, 0, count));
            }
            finally
            {
                server.StopListening();
            }
        }

        [Fact]
        public void BroadcastToTheConfiguredLoopbackAddressReachesTheClientsListener()
        {
            TcpUdpServer server = StartFixed();
            // Built with only an address and port and never connected, it still receives the
            // server's UDP broadcasts.
            IPCSocket listener = new IPCSocket(IPAddress.Loopback, server.UdpPort);
            BlockingCollection<string> shown = new BlockingCollection<string>();
            listener.SetText = shown.Add;
            try
            {
                IPCMessage message = new IPCMessage(IPCMessage.MessageAction.SendReport, "report", IPCMessage.MessageType.String, IPCMessage.DistributeMethod.UdpBroadcast);
                // With no connection and true, the message goes out as a broadcast.
                server.SendMessage(null, message, true);
                Assert.True(shown.TryTake(out string text, Wait));
                Assert.Equal("收到广播：" + message.ToJson(), text);
            }
            finally
            {
                listener.DisConnect();
                server.StopListening();
            }
        }

        [Fact]
        public void AcceptingGoesOnAfterAJoinHandlerThrows()
        {
            TcpUdpServer server = StartFixed();
            List<int> codes = new List<int>();
            server.Event_Error += (s, e) => codes.Add(e.code);
            // Throws only while no error is recorded, so only the first join fails.
            server.Event_TcpClientConnected += (s, e) => { if (codes.Count == 0) throw new InvalidOperationException("handler"); };
            try
            {
                using TcpClient first = Connect(server, 1);
                // Waiting for the error first keeps the second join from throwing too.
                Assert.True(SpinWait.SpinUntil(() => codes.Count == 1, Wait));
                using TcpClient second = Connect(server, 2);
                // One error: the throw was reported and accepting went on.
                Assert.Equal(new[] { 91020001 }, codes);
            }
            finally
            {
                server.StopListening();
            }
        }

        [Fact]
        public void ClosedClientIsRemoved()
        {
            TcpUdpServer server = StartFixed();
            bool left = false;
            server.Event_TcpClientClosed += (s, e) => left = true;
            try
            {
                // No using here: the client is closed by hand to trigger its removal.
                TcpClient client = Connect(server, 1);
                client.Close();
                Assert.True(SpinWait.SpinUntil(() => server.Clients.Count == 0 && left, Wait));
            }
            finally
            {
                server.StopListening();
            }
        }

        [Fact]
        public void StaleCheckDropsUnverifiedClientsAfterFiveSeconds()
        {
            TcpUdpServer server = StartFixed();
            try
            {
                using TcpClient verified = Connect(server, 1);
                using TcpClient unverified = Connect(server, 2);
                // Fresh clients stay, verified or not.
                server.RemoveStaleClients();
                Assert.Equal(2, server.Clients.Count);

                // five seconds pass: only the client that never got verified goes
                ClientSession kept = server.Clients[0];
                kept.IsVerified = true;
                foreach (ClientSession session in server.Clients)
                    session.LastActiveStamp -= 5;
                server.RemoveStaleClients();
                Assert.Equal(new[] { kept }, server.Clients);
                // A Read returning 0 means the server closed the dropped client's socket.
                Assert.Equal(0, unverified.GetStream().Read(new byte[1], 0, 1));
            }
            finally
            {
                server.StopListening();
            }
        }
    }
}
