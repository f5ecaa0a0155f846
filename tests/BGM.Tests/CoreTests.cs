using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GalriVia;
using GalriVia.ClientIPC;
using GalriVia.Model.Protocol;
using Xunit;

// Tests share process-wide state (Log.basePath, the web proxy, named blocks): run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BGM.Tests
{
    public class CoreTests
    {
        [Fact]
        public void Base64RoundTripsUtf8Text()
        {
            string encoded = Encrypt.ToBase64("歌词 lyric");
            // The expected text is built from UTF-8 bytes, which pins the encoding of the Chinese
            // characters.
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("歌词 lyric")), encoded);
            Assert.Equal("歌词 lyric", Encrypt.FromBase64(encoded));
            Assert.Equal("hidden", Encrypt.TEXT("hidden"));
        }

        [Fact]
        public void AesDecryptsWhatItEncrypted()
        {
            // Only the round trip is checked, not the cipher text, so any mode or padding passes.
            string cipher = AES.Encrypt("room 8848", "0123456789abcdef");
            Assert.NotEqual("room 8848", cipher);
            Assert.Equal("room 8848", AES.Decrypt(cipher, "0123456789abcdef"));
        }

        [Fact]
        public void LogWritesTaggedErrorsIntoTheDaysFileAndSkipsInfoWithoutDebug()
        {
            string old = Log.basePath;
            // A fresh folder per run, so no earlier file holds the checked text; basePath is
            // static, hence the restore.
            Log.basePath = Path.Combine(Path.GetTempPath(), "bgm-log-" + Guid.NewGuid().ToString("N"));
            try
            {
                Log.Write("disk full", Log.LogType.Error);
                // This Info line must stay out of the file while debug output is off.
                Log.Write("just saying", Log.LogType.Info);
                string file = Path.Combine(Log.basePath, DateTime.Now.ToString("yyyyMMdd") + ".Log");
                string text = File.ReadAllText(file);
                Assert.Contains("[Error] disk full", text);
                Assert.DoesNotContain("just saying", text);
            }
            finally
            {
                Log.basePath = old;
            }
        }

        [Fact]
        public void NumberAndByteUtilitiesParseConvertAndFallBack()
        {
            Assert.Equal(42, NumberUtils.GetIntFromString("42"));
            // One non-digit fails the whole string to -1 rather than keeping the leading 4.
            Assert.Equal(-1, NumberUtils.GetIntFromString("4x2"));
            Assert.True(NumberUtils.IsNumeric("-12"));
            Assert.False(NumberUtils.IsNumeric("") || NumberUtils.IsNumeric("+"));
            Assert.True(NumberUtils.GetBoolFromString("bad", true));
            // z is 35 in base 36, so 35 * 36 + 35 = 1295 reads "zz".
            Assert.Equal("zz", NumberUtils.ToString(35 * 36 + 35, 36));
            Assert.Equal(255, NumberUtils.ConvertHexToDecimal(NumberUtils.ConvertDecimalToHex(255)));
            Assert.Equal(123456789012L, ByteUtils.BytesToLong(ByteUtils.LongToBytes(123456789012L)));
            // IntToBytes and Convert2Int must use the same byte order for -7 to come back.
            Assert.Equal(-7, IPCUtils.Convert2Int(ByteUtils.IntToBytes(-7)));
            Assert.Equal("[1, 2]", ByteUtils.Output(new byte[] { 1, 2 }));
            Assert.Equal("", ByteUtils.Output(null));
        }

        [Fact]
        public void HotkeyTextPutsModifiersFirstInCtrlShiftAltOrderAndKeypadDigitsReadAsDigits()
        {
            // A, Alt, Shift, Ctrl as pressed: the text reads Ctrl, Shift, Alt, then the key.
            string text = IPCUtils.HotkeyTextFromKeyCodeList(new List<int> { 65, 164, 160, 162 });
            Assert.Equal("Ctrl + Shift + Alt + A", text);
            // Only F5 reaches the text: neither the 0 nor the A after it shows.
            Assert.Equal("F5", IPCUtils.HotkeyTextFromKeyCodeList(new List<int> { 116, 0, 65 }));
            // 96 and 105 are the keypad 0 and 9 in Windows virtual-key codes.
            Assert.Equal("Ctrl + 0", IPCUtils.HotkeyTextFromKeyCodeList(new List<int> { 96, 162 }));
            Assert.Equal("9", IPCUtils.HotkeyTextFromKeyCode(105));
        }

        [Fact]
        public void LotteryDrawsEachNumberOncePerRound()
        {
            List<int> draw = Lottery.GenerateRandomArray(10, 10);
            // Sorted, the draw must be exactly 0..9: a repeat or a gap fails.
            Assert.Equal(Enumerable.Range(0, 10), draw.OrderBy(n => n));
            List<int> twoRounds = Lottery.GenerateRandomArray(3, 6);
            // 6 draws over 3 numbers make two rounds, so each number appears twice.
            Assert.Equal(new[] { 0, 0, 1, 1, 2, 2 }, twoRounds.OrderBy(n => n));
            int value = Lottery.GetRandomInt(3, 6);
            Assert.InRange(value, 3, 5);
        }

        [Fact]
        public void HttpHelpersGetAndPostAgainstALoopbackServer()
        {
            int port = FreePort();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                Thread server = new Thread(() =>
                {
                    try
                    {
                        // Eight requests are expected: two good ones, the missing GET, three
                        // failing posts and two form posts.
                        for (int i = 0; i < 8; i++)
                        {
                            HttpListenerContext context = listener.GetContext();
                            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                            // Echoing method, path, body and cookie shows what each helper really
                            // sent; Trim drops the trailing space when no cookie came.
                            string answer = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + body + " " + context.Request.Headers["cookie"];
                            context.Response.StatusCode = context.Request.Url.AbsolutePath == "/missing" ? 404 : context.Request.Url.AbsolutePath == "/fail" ? 500 : 200;
                            byte[] bytes = Encoding.UTF8.GetBytes(answer.Trim());
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                            context.Response.Close();
                        }
                    }
                    catch (HttpListenerException)
                    {
                        // A failed assertion closed the listener early.
                    }
                });
                server.IsBackground = true;
                server.Start();

                string url = $"http://127.0.0.1:{port}";
                // The empty GET body leaves two spaces; the third argument arrives as the cookie
                // token=abc.
                Assert.Equal("GET /song?id=1  token=abc", Contact.HttpGetConnectToServer(url + "/song?id=1", Encoding.UTF8, "abc"));
                Assert.Equal("POST /post a=1&b=2", Network.PostWebRequest(url + "/post", "a=1&b=2", Encoding.UTF8));
                // An error status gives an empty answer, not an exception, and the answer's connection
                // is not left held open.
                Func<int> held = () => System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                    .Count(c => c.RemoteEndPoint.Port == port && (c.State == System.Net.NetworkInformation.TcpState.Established || c.State == System.Net.NetworkInformation.TcpState.CloseWait));
                // Taken after the good requests, so only connections the error answers leave open
                // can raise the count.
                int before = held();
                Assert.Equal("", Network.HttpGetConnectToServer(url + "/missing"));
                for (int i = 0; i < 3; i++)
                {
                    Assert.Equal("", Network.PostWebRequest(url + "/fail", "a=1", Encoding.UTF8));
                }
                Assert.InRange(held(), 0, before);
                // Form values are URL-encoded, so the server reads back the very values sent.
                Dictionary<string, string> form = new Dictionary<string, string> { { "user", "a b" }, { "pass", "p&q=r+s 歌" } };
                foreach (string answer in new[] { Network.PostWebRequest(url + "/form", form), Network.PostWebRequest(url + "/form", (IDictionary<string, string>)form) })
                {
                    // ParseQueryString undoes the helper's encoding; unencoded, the & and = in the
                    // password would split it into extra fields.
                    var fields = System.Web.HttpUtility.ParseQueryString(answer.Substring("POST /form ".Length));
                    Assert.Equal(new[] { "a b", "p&q=r+s 歌" }, new[] { fields["user"], fields["pass"] });
                }
                // Fails if any of the eight requests was never sent, leaving the server waiting in
                // GetContext.
                Assert.True(server.Join(5000));
            }
        }

        [Fact]
        public void PortProbingSeesATcpListener()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                Assert.True(Network.IsPortInUse(port));
            }
            finally
            {
                listener.Stop();
            }
            Assert.False(Network.IsPortInUse(port));
        }

        [Fact]
        public void ProtocolTablesLookUpByIndexNameAndId()
        {
            Assert.Equal("Douyu", PlatformsMapping.GetPlatformCell(1).Name);
            Assert.Equal(101, PlatformsMapping.GetPlatformCell(101).Id);
            // An unknown number or platform id gives null rather than throwing.
            Assert.Null(PlatformsMapping.GetPlatformCell(17));
            Assert.Equal(9, PlatformsMapping.GetPlatformCellByPlatformID("QQ.Live").Id);
            Assert.Null(PlatformsMapping.GetPlatformCellByPlatformID("Qie"));

            Assert.Equal(PluginsMapping.BGM, PluginsMapping.BGM);
            Assert.NotEqual(PluginsMapping.GiftShow, PluginsMapping.GiftShow2);

            ModuleMapping modules = new ModuleMapping();
            Assert.Equal(112, modules.GetModuleBlockByModuleName("Hot").Id);
            // An unknown module name falls back to Daemon, not null.
            Assert.Equal(modules.Daemon, modules.GetModuleBlockByModuleName("nothing"));

            // UniqueRoom compares by value: the same platform and room give equal rooms.
            Assert.Equal(new UniqueRoom("Huya", "abc"), new UniqueRoom("Huya", "abc"));
            Assert.NotEqual(new UniqueRoom("Huya", "abc"), new UniqueRoom("Huya", "abd"));
        }

        [Fact]
        public void JsonModelsRoundTripAndBadTextGivesDefault()
        {
            PayloadContainer payload = new PayloadContainer();
            payload.Revision = 3;
            payload.Entries = new EntryList();
            payload.Entries.Items = new List<EntryItem> { new EntryItem { Id = 7, Title = "夜曲", Enabled = true, SortOrder = 2 } };

            // Serialize goes through the JsonSerialize base and still writes the subclass's members.
            string json = payload.Serialize();
            PayloadContainer back = SerializeJson<PayloadContainer>.Instance(json);
            Assert.Equal(3, back.Revision);
            Assert.Equal("夜曲", back.Entries.Items.Single().Title);
            Assert.Equal(2, back.Entries.Items.Single().SortOrder);
            // Deserialize fills the instance it is called on.
            EntryItem item = new EntryItem();
            item.Deserialize(back.Entries.Items.Single().Serialize());
            Assert.Equal(7, item.Id);
            Assert.Equal("夜曲", item.Title);

            Assert.Null(SerializeJson<PayloadContainer>.Instance("{not json"));
            Assert.Null(SerializeJson<PayloadContainer>.Instance(""));
        }

        [Fact]
        public void IniFileKeepsValuesInTheNamedEncoding()
        {
            // gb2312 works from a plain start: no lyric reader has to register the code pages first.
            string path = Path.Combine(Path.GetTempPath(), "bgm-ini-" + Guid.NewGuid().ToString("N"), "setting.ini");
            try
            {
                CalabashIni.IniFile ini = new CalabashIni.IniFile(path);
                ini.WriteString("base", "info", "小葫芦", "gb2312");
                ini.WriteInteger("base", "platform_id", 6, "gb2312");
                ini.WriteBool("font", "wrap", true, "gb2312");

                Assert.Contains("小葫芦", File.ReadAllText(path, Encoding.GetEncoding("gb2312")));
                CalabashIni.IniFile again = new CalabashIni.IniFile(path);
                Assert.Equal("小葫芦", again.ReadString("base", "info", "", "gb2312"));
                Assert.Equal(6, again.ReadInteger("base", "platform_id", -1, "gb2312"));
                Assert.True(again.ReadBool("font", "wrap", false, "gb2312"));
                Assert.Equal(-1, again.ReadInteger("base", "missing", -1, "gb2312"));
                // A file that was never written reads as the passed default.
                Assert.Equal("d", new CalabashIni.IniFile(path + ".none").ReadString("a", "b", "d", "UTF-8"));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }

        [Fact]
        public void ClockHelpersAgreeOnSecondsWeeksAndMd5()
        {
            long millis = DateTimeBLL.CurrentMillisStamp();
            // The stamps are read a moment apart, so the seconds may lead by one.
            Assert.InRange(DateTimeBLL.CurrentSecondStamp() - millis / 1000, 0, 1);
            // 2026-12-13 is a Sunday: its week started on Monday 2026-12-07.
            int monday = (int)new DateTimeOffset(new DateTime(2026, 12, 7)).ToUnixTimeSeconds();
            Assert.Equal(monday, DateTimeBLL.WeekStartStampByDate(new DateTime(2026, 12, 13, 22, 0, 0)));
            Assert.Equal(monday, DateTimeBLL.WeekStartStampByDate(new DateTime(2026, 12, 7)));
            Assert.Equal(new DateTime(2026, 12, 13).ToString("yyyyMMdd"), DateTimeBLL.Format2Date((int)new DateTimeOffset(new DateTime(2026, 12, 13, 12, 0, 0)).ToUnixTimeSeconds()));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5String.GetMD5String("abc"));
        }

        internal static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            // Stopping frees the port for the caller; nothing reserves it until the caller binds.
            probe.Stop();
            return port;
        }
    }
}
