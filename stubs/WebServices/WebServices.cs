// Stand-in for the suite's web services that GalriVia calls: the sign-in service of
// LoginProxy (query_login.php, query_login_web.php), the usage-check server of Check2
// (check.php) and the update server of MainWindow.CheckForUpdate (update.php). It is a plain
// HTTP proxy on 127.0.0.1: point WebRequest's proxy (or http_proxy) at it and the code's fixed
// host names reach it unchanged; a direct request (http://127.0.0.1:<port>/update.php) is
// answered too. It answers those four pages for any host and refuses HTTPS tunnels (CONNECT)
// and every other page, so nothing leaves this machine.
// Start: dotnet run --project stubs/WebServices -- [port [number version downloadUrl notes]]
//        (default 18080; the latest release update.php offers, default 1 1.0.1 ...)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
    public class WebServices
    {
        /// <summary>
        /// One usage-check beat: the host it was sent to and its decoded values
        /// (platform, type, version, room, guid, val1, val2, val3).
        /// </summary>
        public class Beat
        {
            public string Host;
            public string[] Values;
        }

        private readonly TcpListener listener;
        // token -> account name, for the tokens this service has handed out
        private readonly Dictionary<string, string> accounts = new Dictionary<string, string>();

        public List<string> Requests { get; } = new List<string>();
        public List<Beat> Beats { get; } = new List<Beat>();
        public List<string> Refused { get; } = new List<string>();
        public int Port { get; private set; }
        // The latest release that update.php offers: its number, then version text, download URL, notes.
        public int ReleaseNumber = 1;
        public string[] Release = { "1.0.1", "http://127.0.0.1/bgm-setup.exe", "stand-in release" };

        public WebServices(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public static void Main(string[] args)
        {
            WebServices services = new WebServices(args.Length > 0 ? int.Parse(args[0]) : 18080);
            if (args.Length > 1) services.ReleaseNumber = int.Parse(args[1]);
            for (int i = 2; i < args.Length && i < 5; i++) services.Release[i - 2] = args[i];
            services.Start();
            Console.WriteLine("web services stand-in: proxy on http://127.0.0.1:{0}/", services.Port);
            Console.WriteLine("update.php offers release {0}: {1}", services.ReleaseNumber, string.Join(" ", services.Release));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (SocketException)
                    {
                        return;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    Task.Run(() => Serve(client));
                }
            });
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    string status = "200 OK";
                    string body;
                    if (request[0] == "CONNECT")
                    {
                        lock (Refused)
                        {
                            Refused.Add(request[1]);
                        }
                        status = "403 Forbidden";
                        body = "HTTPS is not served";
                    }
                    else
                    {
                        // A proxy request names the whole URL; a direct one only the path.
                        Uri uri = new Uri(new Uri("http://127.0.0.1/"), request.Length > 1 ? request[1] : "/");
                        lock (Requests)
                        {
                            Requests.Add(uri.Host + uri.AbsolutePath);
                        }
                        body = Answer(uri);
                        if (body == null)
                        {
                            status = "404 Not Found";
                            body = "";
                        }
                    }
                    Console.WriteLine("{0} {1} -> {2}", request[0], request.Length > 1 ? request[1] : "", status);
                    byte[] content = Encoding.UTF8.GetBytes(body);
                    byte[] head = Encoding.ASCII.GetBytes(string.Format(
                        "HTTP/1.1 {0}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
                        status, content.Length));
                    stream.Write(head, 0, head.Length);
                    stream.Write(content, 0, content.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        private string Answer(Uri uri)
        {
            int secondstamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            switch (uri.AbsolutePath)
            {
                case "/query_login.php":
                {
                    // An anonymous account made for the machine's guid, with a new token.
                    string guid = Param(uri, "guid");
                    if (string.IsNullOrEmpty(guid))
                    {
                        return JsonSerializer.Serialize(new { code = 1, data = new object[0], secondstamp });
                    }
                    string name = "guest_" + guid;
                    string token = NewToken(name);
                    return JsonSerializer.Serialize(new { code = 0, data = new[] { new { name, token } }, secondstamp });
                }
                case "/query_login_web.php":
                {
                    // Only a token this service handed out signs in; the account gets a new one.
                    string name;
                    lock (accounts)
                    {
                        accounts.TryGetValue(Param(uri, "code"), out name);
                    }
                    if (name == null)
                    {
                        return JsonSerializer.Serialize(new { code = 1, String = "invalid code", data = new object[0], secondstamp });
                    }
                    string token = NewToken(name);
                    string check = Guid.NewGuid().ToString("N");
                    return JsonSerializer.Serialize(new { code = 0, String = "", data = new[] { new { name, check, token } }, secondstamp });
                }
                case "/check.php":
                {
                    // The beat is Base64 of "platform,type,version,room,guid,val1,val2,val3".
                    string text;
                    try
                    {
                        text = Encoding.UTF8.GetString(Convert.FromBase64String(Param(uri, "a")));
                    }
                    catch (FormatException)
                    {
                        return "0";
                    }
                    lock (Beats)
                    {
                        Beats.Add(new Beat { Host = uri.Host, Values = text.Split(',') });
                    }
                    return "1";
                }
                case "/update.php":
                {
                    // "number^version^downloadUrl^notes" for an older code, "-1^^^" when it is current.
                    int code;
                    if (!int.TryParse(Param(uri, "code"), out code))
                    {
                        return "";
                    }
                    return code >= ReleaseNumber ? "-1^^^" : ReleaseNumber + "^" + string.Join("^", Release);
                }
            }
            return null;
        }

        private string NewToken(string name)
        {
            string token = Guid.NewGuid().ToString("N");
            lock (accounts)
            {
                accounts[token] = name;
            }
            return token;
        }

        private static string Param(Uri uri, string name)
        {
            foreach (string pair in uri.Query.TrimStart('?').Split('&'))
            {
                if (pair.StartsWith(name + "="))
                {
                    return Uri.UnescapeDataString(pair.Substring(name.Length + 1));
                }
            }
            return "";
        }
    }
}
