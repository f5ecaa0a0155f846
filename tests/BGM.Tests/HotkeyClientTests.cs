using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using GalriVia.ClientIPC;
using Stubs;
using Xunit;

namespace BGM.Tests
{
    /// <summary>IPCSocket against the hotkey hub stand-in on 127.0.0.1.</summary>
    public class HotkeyClientTests : IDisposable
    {
        readonly HotkeyHub hub = new HotkeyHub();
        /// <summary>
        /// Tokens start empty; Register waits until the client has filled both from the hub's
        /// answer.
        /// </summary>
        readonly HotkeyRequestInfo copy = new HotkeyRequestInfo("", 1, new List<int> { 17, 67 }, 0, 0);
        readonly HotkeyRequestInfo paste = new HotkeyRequestInfo("", 2, new List<int> { 17, 86 }, 0, 0);
        readonly BlockingCollection<string> shown = new BlockingCollection<string>();
        readonly IPCSocket client;

        public HotkeyClientTests()
        {
            hub.Start();
            client = new IPCSocket(IPAddress.Loopback, hub.Port, new List<HotkeyRequestInfo> { copy, paste });
            // Log lines the client shows go to this queue; the heartbeat test reads them.
            client.SetText = shown.Add;
            Assert.True(client.Connect());
        }

        public void Dispose()
        {
            client.DisConnect();
            hub.Stop();
        }

        // the next message of that action the hub received
        JsonObject Next(ActionType action)
        {
            // Messages of other actions are taken and dropped; each take waits at most 5 s.
            while (hub.Received.TryTake(out JsonObject msg, 5000))
                if ((int)msg["Action"] == (int)action)
                    return msg;
            throw new TimeoutException(action.ToString());
        }

        System.Timers.Timer Timer(string name)
        {
            // Reads a private timer by field name; a renamed field makes GetValue throw
            // NullReferenceException.
            return (System.Timers.Timer)typeof(IPCSocket).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
        }

        void Register()
        {
            Assert.True(client.RegisterHotkey());
            Next(ActionType.CLIENT_REGISTER_REQUEST);
            Assert.True(SpinWait.SpinUntil(() => copy.Token != "" && paste.Token != "", 5000));
        }

        [Fact]
        public void RegisterSendsTheKeysAndKeepsTheTokens()
        {
            Register();
            // The hub keeps hotkeys by FunctionId.
            Assert.Equal(new[] { 17, 67 }, hub.Hotkeys[1].Keys);
            Assert.Equal(new[] { 17, 86 }, hub.Hotkeys[2].Keys);
            Assert.Equal(hub.Hotkeys[1].Token, copy.Token);
            Assert.Equal(hub.Hotkeys[2].Token, paste.Token);
        }

        [Fact]
        public void UpdateWithTheRegisteredEntrySendsItsNewKeys()
        {
            Register();
            // The registered instance itself is changed and passed back.
            copy.KeyList = new List<int> { 17, 88 };
            Assert.True(client.UpdateHotkey(copy));
            Next(ActionType.CLIENT_REG_UPDATE_REQUEST);
            Assert.Equal(new[] { 17, 88 }, hub.Hotkeys[1].Keys);
        }

        [Fact]
        public void UnregisterOneKeepsTheOtherPastTheResendTimeoutThenAll()
        {
            var pressed = new BlockingCollection<int>();
            client.OnHotkeyPressed = pressed.Add;
            // a send log that takes its time, as a window's text box does: the answer comes first
            client.SetText = text => { if (text.StartsWith("向服务器发送")) Thread.Sleep(200); };
            Register();
            Assert.True(client.UnRegisterHotkey(1));
            Next(ActionType.CLIENT_UNREGISTER_REQUEST);
            // past the 5 s response timeout: the answered request is not sent again
            Thread.Sleep(5500);
            // Only FunctionId 2 is left after the single unregister, and pressing it still reaches
            // OnHotkeyPressed.
            Assert.Equal(new[] { 2 }, hub.Hotkeys.Keys);
            Assert.True(hub.Press(2));
            Assert.True(pressed.TryTake(out int functionId, 5000));
            Assert.Equal(2, functionId);
            // Without an argument, every hotkey goes.
            Assert.True(client.UnRegisterHotkey());
            Next(ActionType.CLIENT_UNREGISTER_REQUEST);
            Assert.Empty(hub.Hotkeys);
        }

        [Fact]
        public void UnregisterOneResentAfterItsTimeoutKeepsTheOther()
        {
            Register();
            // an answer slower than the response timeout, made short: the request goes out again
            Timer("unregisterResponseTimer").Interval = 5;
            Assert.True(client.UnRegisterHotkey(1));
            Next(ActionType.CLIENT_UNREGISTER_REQUEST);
            // The same request arrives twice: the first send and the resend.
            Next(ActionType.CLIENT_UNREGISTER_REQUEST);
            // Back to 5 s so no further resend races the check; the sleep lets the answers land.
            Timer("unregisterResponseTimer").Interval = 5000;
            Thread.Sleep(300);
            Assert.Equal(new[] { 2 }, hub.Hotkeys.Keys);
        }

        [Fact]
        public void PressedNoticeCallsOnHotkeyPressedAndIsAcknowledged()
        {
            var pressed = new BlockingCollection<int>();
            var notices = new ConcurrentQueue<string>();
            client.OnReceiveMessage += (sender, message) => { if (message.Contains("OnHotkeyPressedMessage")) notices.Enqueue(message); };
            // the notice of 2 is already waiting when the read after the notice of 1 is posted
            client.OnHotkeyPressed = id => { pressed.Add(id); if (id == 1) { hub.Press(2); Thread.Sleep(100); } };
            Register();
            Assert.True(hub.Press(1));
            Assert.True(pressed.TryTake(out int functionId, 5000));
            Assert.Equal(1, functionId);
            Assert.True(pressed.TryTake(out functionId, 5000));
            Assert.Equal(2, functionId);
            // Acknowledgements follow press order and carry the pressed FunctionId.
            Assert.Equal(1, (int)Next(ActionType.CLIENT_ON_HOTKEY_PRESSED_RESPONSE)["FunctionId"]);
            Assert.Equal(2, (int)Next(ActionType.CLIENT_ON_HOTKEY_PRESSED_RESPONSE)["FunctionId"]);
            // each read reaches OnReceiveMessage with its own bytes
            Assert.True(SpinWait.SpinUntil(() => notices.Count == 2, 5000));
            // The trailing comma keeps 1 from matching a longer number.
            Assert.Single(notices, text => text.Contains("\"FunctionId\":1,"));
            Assert.Single(notices, text => text.Contains("\"FunctionId\":2,"));
        }

        [Fact]
        public void ServerCloseIsReportedToOnDisconnedWithoutSetText()
        {
            var disconnected = new ManualResetEventSlim();
            // With no log sink, the disconnect must still be reported.
            client.SetText = null;
            client.OnDisconned += disconnected.Set;
            Register();
            hub.Stop();
            Assert.True(disconnected.Wait(5000));
        }

        [Fact]
        public void HeartbeatCarriesTheClientIdAndIsAnswered()
        {
            Register();
            // the 30 s heartbeat timer, made short
            Timer("sendHeartbeatTimer").Interval = 50;
            // The heartbeat carries the ClientId the hub recorded at registration.
            Assert.Equal(hub.Hotkeys[1].ClientId, (int)Next(ActionType.CLIENT_HEARTBEAT_REQUEST)["ClientId"]);
            string text;
            // Skips earlier log lines until the answer, a message with Action 10, shows up.
            do
                Assert.True(shown.TryTake(out text, 5000));
            while (!text.Contains("\"Action\":10"));
        }
    }
}
