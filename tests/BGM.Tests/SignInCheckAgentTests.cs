using System;
using System.IO;
using System.Net;
using System.Threading;
using GalriVia;
using GalriVia.Agent;
using GalriVia.Login;
using GalriVia.Login.Cache;
using GalriVia.Login.Excep;
using GalriVia.Model.Serialize;
using Stubs;
using Xunit;

#pragma warning disable SYSLIB0014 // WebRequest's proxy setting is what the code's requests use

namespace BGM.Tests
{
    /// <summary>
    /// Sign-in, usage check and agent start against the web services stand-in, which every
    /// request reaches as WebRequest's proxy; the application-data folder points at a temp folder.
    /// </summary>
    public class SignInCheckAgentTests : IDisposable
    {
        private readonly WebServices web = new WebServices();
        private readonly IWebProxy savedProxy = WebRequest.DefaultWebProxy;
        private readonly string savedConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string dir = Path.Combine(Path.GetTempPath(), "bgm-i6-" + Guid.NewGuid().ToString("N"));
        private readonly string cachePath;

        public SignInCheckAgentTests()
        {
            // The application-data folder must exist, or the runtime reports none.
            Directory.CreateDirectory(dir);
            web.Start();
            // Every request reaches the stub as a proxy, so the hosts recorded are the ones the
            // code asked for.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", web.Port);
            // The proxy and the variable are process-wide; Dispose restores both.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            cachePath = Path.Combine(dir, "login.cache");
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = savedProxy;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", savedConfig);
            web.Stop();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Polls up to 100 times at 100 ms, about ten seconds. It then asserts once more so a
        /// timeout fails the test.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(done());
        }

        [Fact]
        public void LoginAnonymousFillsInfoRaisesEventAndWritesCache()
        {
            LoginProxy proxy = new LoginProxy { Guid = "pc-1", CachePath = cachePath };
            LoginEventArgs raised = null;
            proxy.OnLoginResp += (sender, e) => raised = e;

            proxy.LoginAnonymous();

            Assert.Equal(new[] { "api.service.example/query_login.php" }, web.Requests);
            Assert.True(proxy.LoginInfo.Anonymous);
            // Name and id are built from the Guid: "0_guest_" and "1_guest_" prefixes.
            Assert.Equal("0_guest_pc-1", proxy.LoginInfo.UserName);
            Assert.Equal("1_guest_pc-1", proxy.LoginInfo.UserId);
            Assert.Equal("pc-1", proxy.LoginInfo.PCID);
            Assert.False(string.IsNullOrEmpty(proxy.LoginInfo.AccessToken));
            Assert.Same(proxy.LoginInfo, raised.LoginInfo);
            LoginInfoCache cache = SerializeJson<LoginInfoCache>.Instance(File.ReadAllText(cachePath));
            Assert.Equal(proxy.LoginInfo.AccessToken, cache.access_token);
            // The deadline is in seconds and must lie in the future.
            Assert.True(cache.deadline > DateTimeBLL.CurrentSecondStamp());

            // Without a CachePath the login still works, and nothing is cached.
            LoginProxy uncached = new LoginProxy { Guid = "pc-2" };
            uncached.Login();
            Assert.Equal("pc-2", uncached.LoginInfo.PCID);
            // With no Guid, anonymous login throws LoginException.
            Assert.Throws<LoginException>(() => new LoginProxy().LoginAnonymous());
        }

        [Fact]
        public void CachedLoginSkipsServerUntilCacheExpires()
        {
            LoginProxy first = new LoginProxy { Guid = "pc-1", CachePath = cachePath };
            first.LoginAnonymous();

            LoginProxy second = new LoginProxy { Guid = "pc-1", CachePath = cachePath };
            LoginEventArgs raised = null;
            second.OnLoginResp += (sender, e) => raised = e;
            second.Login();
            // The cache answers, so the request count stays at one.
            Assert.Single(web.Requests);
            // A login from the cache is announced as any other.
            Assert.Same(second.LoginInfo, raised.LoginInfo);
            Assert.Equal(first.LoginInfo.AccessToken, second.LoginInfo.AccessToken);
            Assert.Equal(first.LoginInfo.UserName, second.LoginInfo.UserName);

            LoginInfoCache expired = second.LoginInfoCache;
            // A deadline one second in the past forces a server login, which hands out a new
            // token.
            expired.deadline = DateTimeBLL.CurrentSecondStamp() - 1;
            File.WriteAllText(cachePath, expired.Serialize());
            LoginProxy third = new LoginProxy { Guid = "pc-1", CachePath = cachePath };
            third.Login();
            Assert.Equal(2, web.Requests.Count);
            Assert.NotEqual(first.LoginInfo.AccessToken, third.LoginInfo.AccessToken);
        }

        [Fact]
        public void TokenLoginSignsInOrFallsBackToAnonymous()
        {
            LoginProxy proxy = new LoginProxy { Guid = "pc-1", CachePath = cachePath };
            LoginEventArgs raised = null;
            proxy.OnLoginResp += (sender, e) => raised = e;

            // An unknown token tries the web login first, then falls back to anonymous, in that
            // order.
            proxy.Login("not-handed-out");
            Assert.Equal(new[] { "api.service.example/query_login_web.php", "api.service.example/query_login.php" }, web.Requests);
            Assert.True(proxy.LoginInfo.Anonymous);

            // A token handed out earlier signs in as non-anonymous, and the user name is
            // unchanged.
            proxy.Login(proxy.LoginInfo.AccessToken);
            Assert.False(proxy.LoginInfo.Anonymous);
            Assert.Equal("0_guest_pc-1", proxy.LoginInfo.UserName);
            Assert.Equal(raised.ResponseData.token, proxy.LoginInfo.AccessToken);
            Assert.Equal(raised.ResponseData.check, SerializeJson<LoginInfoCache>.Instance(File.ReadAllText(cachePath)).login_check);
        }

        [Fact]
        public void CheckStartSendsBeatAtOnceAndTunnelIsRefused()
        {
            Check2 check = new Check2();
            string guid = check.getGuid();
            // The GUID is the same for every instance.
            Assert.Equal(guid, new Check2().getGuid());

            // The beat shows Type.music sent as "3".
            check.start(2, Check2.Type.music, 7, "room1", "a", "b", "c");
            // The server's "1" sends the follow-up over HTTPS, which the stand-in refuses.
            WaitFor(() => web.Refused.Count > 0);
            check.stop();

            WebServices.Beat beat = Assert.Single(web.Beats);
            Assert.Equal("check.heartbeat.example", beat.Host);
            Assert.Equal(new[] { "2", "3", "7", "room1", guid, "a", "b", "c" }, beat.Values);
            Assert.Equal("guild.partner.example:443", web.Refused[0]);
            CalabashIni.IniFile ini = new CalabashIni.IniFile(Path.Combine(dir, "GalriVia", "pluginsinfo.ini"));
            Assert.Equal(guid, ini.ReadString("base", "info", "", "UTF-8"));
            Assert.Equal("room1", ini.ReadString("base", "room_name", "", "UTF-8"));
        }

        [Fact]
        public void StartAgentRunsAgentWithArgumentsAndSendsServiceBeat()
        {
            string record = Path.Combine(DirectoryBLL.CurrentDirectory, "agent", "agent_update.args");
            // Deleting the old record makes WaitFor see only this run's file.
            File.Delete(record);
            CalabashIni.IniFile ini = new CalabashIni.IniFile(Path.Combine(dir, "GalriVia", "pluginsinfo.ini"));
            // The beat takes the platform id and room from this file.
            ini.WriteInteger("base", "platform_id", 2, "UTF-8");
            ini.WriteString("base", "room_name", "room1", "UTF-8");

            AgentBLL.StartAgent("0", 11, "B G M", null, "1.0");
            WaitFor(() => File.Exists(record) && File.ReadAllLines(record).Length == 9 && web.Beats.Count > 0);

            string[] args = File.ReadAllLines(record);
            // The order differs from the call: the version comes third and the name fifth, and
            // nulls are written as "null".
            Assert.Equal(new[] { "0", "11", "1.0", "null", "B G M", "null", "null" }, args[..7]);
            // The eighth line is a second stamp from the last minute.
            Assert.InRange(int.Parse(args[7]), DateTimeBLL.CurrentSecondStamp() - 60, DateTimeBLL.CurrentSecondStamp());
            Assert.Equal("null", args[8]);
            // A service type goes to the service endpoint; the room comes from the settings file.
            WebServices.Beat beat = Assert.Single(web.Beats);
            Assert.Equal("service.heartbeat.example", beat.Host);
            // Type 11 is sent as 10011.
            Assert.Equal(new[] { "2", "10011", "1", "room1" }, beat.Values[..4]);
        }

        [Fact]
        public void AdvServerModelRoundTripsThroughJson()
        {
            Adv.ServerModel model = new Adv.ServerModel { isPlay = true };
            model.queryModels.Add(new Adv.QueryModel { picUrl = "p.png", hint = "h", linkUrl = "l", weight = 3, isEnabled = false });

            Adv.ServerModel back = Adv.GenerateServerModel(Adv.ServerModelToJson(model));
            Assert.True(back.isPlay);
            // isEnabled comes back true although it was never set. An item missing the field also
            // defaults to true.
            Assert.True(back.isEnabled);
            Adv.QueryModel item = Assert.Single(back.queryModels);
            Assert.Equal(("p.png", "h", "l", 3, false), (item.picUrl, item.hint, item.linkUrl, item.weight, item.isEnabled));

            Assert.True(Adv.GenerateServerModel("{\"queryModels\":[{}]}").queryModels[0].isEnabled);
            // Empty text, "null" and malformed JSON all give null.
            Assert.Null(Adv.GenerateServerModel(""));
            Assert.Null(Adv.GenerateServerModel("null"));
            Assert.Null(Adv.GenerateServerModel("{bad"));
        }
    }
}
