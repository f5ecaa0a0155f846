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
        readonly HotkeyRequestInfo copy = new HotkeyRequestInfo("", 1, new List<int> { 17, 67 }, 0, 0);
        readonly HotkeyRequestInfo paste = new HotkeyRequestInfo("", 2, new List<int> { 17, 86 }, 0, 0);
        readonly BlockingCollection<string> shown = new BlockingCollection<string>();
        readonly IPCSocket client;

        public HotkeyClientTests()
        {
            hub.Start();
            client = new IPCSocket(IPAddress.Loopback, hub.Port, new List<HotkeyRequestInfo> { copy, paste });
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
            while (hub.Received.TryTake(out JsonObject msg, 5000))
                if ((int)msg["Action"] == (int)action)
                    return msg;
            throw new TimeoutException(action.ToString());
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
            Assert.Equal(new[] { 17, 67 }, hub.Hotkeys[1].Keys);
            Assert.Equal(new[] { 17, 86 }, hub.Hotkeys[2].Keys);
            Assert.Equal(hub.Hotkeys[1].Token, copy.Token);
            Assert.Equal(hub.Hotkeys[2].Token, paste.Token);
        }

        [Fact]
        public void UpdateWithTheRegisteredEntrySendsItsNewKeys()
        {
            Register();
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
            Assert.Equal(new[] { 2 }, hub.Hotkeys.Keys);
            Assert.True(hub.Press(2));
            Assert.True(pressed.TryTake(out int functionId, 5000));
            Assert.Equal(2, functionId);
            Assert.True(client.UnRegisterHotkey());
            Next(ActionType.CLIENT_UNREGISTER_REQUEST);
            Assert.Empty(hub.Hotkeys);
        }

        [Fact]
        public void PressedNoticeCallsOnHotkeyPressedAndIsAcknowledged()
        {
            var pressed = new BlockingCollection<int>();
            client.OnHotkeyPressed = pressed.Add;
            Register();
            Assert.True(hub.Press(2));
            Assert.True(pressed.TryTake(out int functionId, 5000));
            Assert.Equal(2, functionId);
            Assert.Equal(2, (int)Next(ActionType.CLIENT_ON_HOTKEY_PRESSED_RESPONSE)["FunctionId"]);
        }

        [Fact]
        public void HeartbeatCarriesTheClientIdAndIsAnswered()
        {
            Register();
            // the 30 s heartbeat timer, made short
            var timer = (System.Timers.Timer)typeof(IPCSocket).GetField("sendHeartbeatTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            timer.Interval = 50;
            Assert.Equal(hub.Hotkeys[1].ClientId, (int)Next(ActionType.CLIENT_HEARTBEAT_REQUEST)["ClientId"]);
            string text;
            do
                Assert.True(shown.TryTake(out text, 5000));
            while (!text.Contains("\"Action\":10"));
        }
    }
}
