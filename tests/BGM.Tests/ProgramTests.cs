using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BGMProtocol;
using CalabashIPCServer;
using CalabashPlatformsModel;
using CalabashServiceModel.IPC;
using CalabashShareMemory;
using GalriVia;
using Xunit;

namespace BGM.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// The text ends at the first NUL. A block with no zero byte in its 2048 bytes would make
        /// Substring throw.
        /// </summary>
        private static string ReadText(string name, string tag)
        {
            ShareMemory reader = new ShareMemory();
            Assert.Equal(0, reader.Init(name, 2048, tag));
            byte[] buffer = new byte[2048];
            reader.Read(ref buffer, 0, buffer.Length);
            reader.Close();
            string text = Encoding.UTF8.GetString(buffer);
            return text.Substring(0, text.IndexOf('\0'));
        }

        [Fact]
        public void ChannelFactoryWritesSongLyricAndCaptureStateIntoTheScenesBlocks()
        {
            // A fresh GUID keeps block names apart from parallel and earlier runs.
            string guid = Guid.NewGuid().ToString("N");
            ShareMemory song = ChannelFactory.Open(ChannelFactory.ChannelKind.Text, "T" + guid, 2048);
            ShareMemory lyric = ChannelFactory.Open(ChannelFactory.ChannelKind.Text, "L" + guid, 2048);
            // the song's font block shares the name "T" + guid: the kind keeps the two apart
            ShareMemory songFont = ChannelFactory.Open(ChannelFactory.ChannelKind.Font, "T" + guid, 2048);
            ShareMemory capture = new ShareMemory();
            // The capture block uses a fixed name and takes the GUID as its tag.
            Assert.Equal(0, capture.Init("CalabashBGMLyricCapture", 2048, guid));

            ChannelFactory.WriteText(song, "歌名(01:02/03:04)", true);
            ChannelFactory.WriteText(lyric, "歌词 lyric", true);
            ChannelFactory.WriteState(capture, 1, true);
            ChannelFactory.WriteState(songFont, 7, true);
            // without a scene the capture block is null, and writing to it is skipped
            ChannelFactory.WriteState(null, 0, true);

            // Text blocks read back under tag "12" and the font block under "11". The same name
            // "T" + guid holds both.
            Assert.Equal("歌名(01:02/03:04)", ReadText("T" + guid, "12"));
            Assert.Equal("歌词 lyric", ReadText("L" + guid, "12"));
            Assert.Equal("1", ReadText("CalabashBGMLyricCapture", guid));
            Assert.Equal("7", ReadText("T" + guid, "11"));
            song.Close();
            songFont.Close();
            lyric.Close();
            capture.Close();
        }

        [Fact]
        public void SceneRegistryAddsAndUpdatesAScene()
        {
            // The list starts null, and AddOrUpdate creates it through ref.
            List<SceneRegistry> scenes = null;
            SceneRegistry.AddOrUpdate(ref scenes, "g1", "song source", SceneRegistry.PluginKinds.PluginKind.Song);
            SceneRegistry.AddOrUpdate(ref scenes, "g2", "other", SceneRegistry.PluginKinds.PluginKind.Song);
            // The same GUID updates the entry in place, replacing name and kind. The count stays
            // 2.
            SceneRegistry.AddOrUpdate(ref scenes, "g1", "lyric source", SceneRegistry.PluginKinds.PluginKind.Lyric);

            Assert.Equal(2, scenes.Count);
            SceneRegistry scene = scenes.Find(s => s.SceneGuid == "g1");
            Assert.Equal("lyric source", scene.SourceName);
            // The Lyric kind's numeric value is 12.
            Assert.Equal(12, (int)scene.Kind);
        }

        [Fact]
        public void BgmJsonRpcKeepsAnAuthenticatedClientAndDropsOneThatNeverAuthenticates()
        {
            int port = CoreTests.FreePort();
            TcpUdpServer server = new TcpUdpServer(IPAddress.Loopback, port, port);
            server.BroadcastAddress = IPAddress.Loopback;
            new BGMJsonRPC().Start(server);
            Assert.True(server.StartListening());
            TimeSpan wait = TimeSpan.FromSeconds(10);
            using (TcpClient silent = new TcpClient())
            using (TcpClient authed = new TcpClient())
            {
                silent.Connect(IPAddress.Loopback, port);
                authed.Connect(IPAddress.Loopback, port);
                Assert.True(SpinWait.SpinUntil(() => server.Clients.Count == 2, wait));
                // Only this client authenticates. Its id and name become the session's Slot and
                // Label.
                IPCMessage auth = new IPCMessage(IPCMessage.MessageAction.Auth, new IPCClass.IPCAuth { id = 3, pName = "lyric source" }, IPCMessage.MessageType.None, IPCMessage.DistributeMethod.ClientToServer);
                byte[] bytes = Encoding.UTF8.GetBytes(auth.ToJson());
                authed.GetStream().Write(bytes, 0, bytes.Length);
                Assert.True(SpinWait.SpinUntil(() => server.Clients.Any(s => s.IsVerified), wait));

                // Backdating every session by 5 makes both stale without waiting.
                // RemoveStaleClients then drops only the unverified one.
                foreach (ClientSession session in server.Clients.ToList())
                    session.LastActiveStamp -= 5;
                server.RemoveStaleClients();

                ClientSession kept = Assert.Single(server.Clients);
                Assert.True(kept.IsVerified);
                Assert.Equal("lyric source", kept.Label);
                Assert.Equal(3, kept.Slot);
                // Matching ports shows the kept session is the authed client's connection.
                Assert.Equal(((IPEndPoint)authed.Client.LocalEndPoint).Port, ((IPEndPoint)kept.Connection.TcpSocket.Client.RemoteEndPoint).Port);
            }
            server.StopListening();
        }
    }
}
