// Stand-in for the suite's hotkey hub (module "Hot" of 003/GalriVia/Model/Protocol/ModuleMapping.cs),
// which this code base does not hold. It is not the real hub and watches no keyboard: it listens on
// 127.0.0.1, speaks the framing of GalriVia.ClientIPC (int32 option, int32 body length, ASCII JSON
// body), keeps the hotkeys each client registers, answers register, update, unregister and heartbeat
// with the client's id and tokens, and sends a hotkey-pressed notice when asked.
// Start: dotnet run --project stubs/HotkeyHub -- [port]   then type a function id to "press" it.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Stubs
{
    public class HotkeyHub
    {
        // GalriVia.ClientIPC.ActionType: requests 1..5, each answer is its request + 5
        const int Register = 1, Update = 2, Unregister = 3, Heartbeat = 5, PressedNotify = 9;

        public class Binding
        {
            public int ClientId;
            public List<int> Keys;
            public string Token;
            internal NetworkStream Stream;
        }

        readonly TcpListener listener;
        readonly ConcurrentBag<TcpClient> clients = new ConcurrentBag<TcpClient>();
        int lastClientId;
        /// <summary>Registered hotkeys by function id.</summary>
        public readonly ConcurrentDictionary<int, Binding> Hotkeys = new ConcurrentDictionary<int, Binding>();
        /// <summary>Every message received, in order, after the hub has acted on it.</summary>
        public readonly BlockingCollection<JsonObject> Received = new BlockingCollection<JsonObject>();

        public HotkeyHub(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient tcp = listener.AcceptTcpClient();
                        clients.Add(tcp);
                        new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception) { }   // Stop
            }) { IsBackground = true }.Start();
        }

        /// <summary>Stops listening and closes every client's connection.</summary>
        public void Stop()
        {
            listener.Stop();
            foreach (TcpClient tcp in clients)
                tcp.Close();
        }

        /// <summary>Sends the pressed notice to the client that registered the function id.</summary>
        public bool Press(int functionId)
        {
            if (!Hotkeys.TryGetValue(functionId, out Binding b))
                return false;
            Send(b.Stream, new JsonObject { ["MessageType"] = "OnHotkeyPressedMessage", ["ClientId"] = b.ClientId, ["Action"] = PressedNotify, ["FunctionId"] = functionId, ["Content"] = "", ["TimeStamp"] = Now() });
            return true;
        }

        void Serve(TcpClient tcp)
        {
            int clientId = Interlocked.Increment(ref lastClientId);
            NetworkStream stream = tcp.GetStream();
            byte[] head = new byte[8];
            try
            {
                while (true)
                {
                    stream.ReadExactly(head);
                    byte[] body = new byte[BinaryPrimitives.ReadInt32LittleEndian(head.AsSpan(4))];
                    stream.ReadExactly(body);
                    JsonObject msg = JsonNode.Parse(body).AsObject();
                    Handle(clientId, stream, msg);
                    Received.Add(msg);
                }
            }
            catch (Exception) { }   // the client closed
            foreach (var kv in Hotkeys.Where(kv => kv.Value.Stream == stream))
                Hotkeys.TryRemove(kv.Key, out _);
            tcp.Close();
        }

        void Handle(int clientId, NetworkStream stream, JsonObject msg)
        {
            int action = (int)msg["Action"];
            if (action == Heartbeat)
            {
                Send(stream, new JsonObject { ["MessageType"] = "HeartbeatMessage", ["ClientId"] = clientId, ["Action"] = Heartbeat + 5, ["TimeStamp"] = Now() });
                return;
            }
            if (action != Register && action != Update && action != Unregister)
                return;
            var answers = new JsonArray();
            foreach (JsonNode info in msg["HotKeyInfoList"]?.AsArray() ?? new JsonArray())
            {
                int functionId = (int)info["FunctionId"];
                string token = action == Register ? Guid.NewGuid().ToString("N") : (string)info["Token"];
                if (action == Unregister)
                    Hotkeys.TryRemove(functionId, out _);
                else
                    Hotkeys[functionId] = new Binding { ClientId = clientId, Keys = info["KeyList"]?.AsArray().Select(k => (int)k).ToList() ?? new List<int>(), Token = token, Stream = stream };
                answers.Add(new JsonObject { ["FunctionId"] = functionId, ["Token"] = token, ["ColdTime"] = (int)info["ColdTime"], ["Result"] = "OK", ["TimeStamp"] = Now() });
            }
            Send(stream, new JsonObject { ["MessageType"] = "HotkeySettingResponseMessage", ["ClientId"] = clientId, ["Action"] = action + 5, ["HotkeyInfoList"] = answers, ["TimeStamp"] = Now() });
        }

        static void Send(NetworkStream stream, JsonObject msg)
        {
            byte[] body = Encoding.ASCII.GetBytes(msg.ToJsonString());   // non-ASCII is escaped as \uXXXX
            byte[] packet = new byte[8 + body.Length];
            BinaryPrimitives.WriteInt32LittleEndian(packet.AsSpan(4), body.Length);
            body.CopyTo(packet, 8);
            lock (stream)
                stream.Write(packet);
        }

        static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static void Main(string[] args)
        {
            var hub = new HotkeyHub(args.Length > 0 ? int.Parse(args[0]) : 0);
            hub.Start();
            Console.WriteLine("hotkey hub on 127.0.0.1:" + hub.Port + "; type a function id to press it");
            new Thread(() => { foreach (JsonObject msg in hub.Received.GetConsumingEnumerable()) Console.WriteLine("<- " + msg.ToJsonString()); }) { IsBackground = true }.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
                if (int.TryParse(line.Trim(), out int id))
                    Console.WriteLine(hub.Press(id) ? "pressed " + id : "no client registered " + id);
            hub.Stop();
        }
    }
}
