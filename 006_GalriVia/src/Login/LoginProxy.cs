/*
 * Signs the user in and keeps the result in a LoginInfo plus a copy cached on disk. The
 * parameterless Login first tries the JSON cache at CachePath and falls back to an anonymous login
 * by machine Guid when there is no path or the cache is expired or incomplete. Login(token, type)
 * asks the web-login endpoint and falls back to the anonymous login when that fails. The network
 * paths rewrite the cache and reset its deadline on success, and each path raises OnLoginResp with
 * the elapsed milliseconds. The Async variants run the same synchronous methods on a new task.
 */
using System;
using System.Collections.Generic;
using System.Collections;



using GalriVia;
using GalriVia.Login;

using System.Windows;
using GalriVia.Login.Resp;



using System.Threading.Tasks;
using GalriVia.Login.Cache;



namespace GalriVia.Login
{
    public class LoginProxy : ILogin
    {  
        private const string LOGIN_ANONYMOUS = "/query_login.php";
        private const string LOGIN_WEB_ANONYMOUS = "/query_login_web.php";

        /// <summary>
        /// Starts as an empty cache; the parameterless Login replaces it with what it deserializes
        /// from disk, and ResetLoginInfoCache recreates it when it is null.
        /// </summary>
        private LoginInfoCache loginInfoCache = new LoginInfoCache();

        public string Guid { get; set; }
        /// <summary>
        /// This is a fixed, non-empty string, so the empty-URL check in LoginAnonymous never trips
        /// on it.
        /// </summary>
        public string URL { get {return string.Format("{0}{1}","http://api.service.example:18841",LOGIN_ANONYMOUS);} }
        public string CachePath { get; set; }


        public LoginProxy() 
        {
            ;
        }


        /// <summary>
        /// Handlers run on the thread that performed the login, which for the Async methods is a
        /// task thread rather than the caller's.
        /// </summary>
        public event LoginHandler OnLoginResp;


        /**
         * 未登录状态，同步登录方法
         */ 
        public void Login()
        {
            // If the cache proves unusable, LoginAnonymous starts its own timing, so MillisUsed
            // covers only the path that actually succeeded.
            long startMillis = DateTimeBLL.CurrentMillisStamp();
            if (string.IsNullOrEmpty(CachePath)) 
            {
                LoginAnonymous();
                return;
            }
            LoginInfoCache loginInfoCache = SerializeJson<LoginInfoCache>.Instance
                (FileIO.ReadFromFile(CachePath, false));
            // The property is set even when the cache turns out to be invalid, so it reflects the
            // file as read.
            this.LoginInfoCache = loginInfoCache;

            // An expired or incomplete cache leads to a fresh anonymous login, even if the cached
            // identity came from a platform account.
            if (!IsLoginInfoCacheValid(loginInfoCache))
            {
                LoginAnonymous();
                return;
            }

            // A cache hit raises OnLoginResp without a network request and without rewriting the
            // file.
            ResetLoginInfo(loginInfoCache);
            MillisUsed = DateTimeBLL.CurrentMillisStamp() - startMillis;

            if (OnLoginResp != null)
            {
                OnLoginResp(this, new LoginEventArgs
                {
                    MillisConsuming = MillisUsed,
                    LoginInfo = this.LoginInfo
                });
            }
        }

       
        /**
         * 未登录的状态，异步登录方法
         */ 
        public Task LoginAsync()
        {
            return new TaskFactory().StartNew(() =>
            {
                Login();
            });
        }


        /// <summary>
        /// 匿名登录，同步请求登录接口
        /// </summary>
        public void LoginAnonymous()
        {
            // Because URL is never empty, in practice this fails only when Guid is unset, and it
            // then throws LoginException instead of raising the event.
            if (!string.IsNullOrEmpty(this.Guid) && !string.IsNullOrEmpty(this.URL))
            {
                long startMillis = DateTimeBLL.CurrentMillisStamp();

                LoginEventArgs loginEventArgs = new LoginEventArgs();

                string requestUrl = string.Format
                    ("{0}?guid={1}",
                    URL, 
                    Guid
                    );
                string resp = Network.HttpGetConnectToServer(requestUrl, 15000);
                // If the reply cannot be parsed or has no data, LoginInfo keeps its previous
                // value, possibly null, and the event below still fires with it.
                ParseLoginResponse(resp);

                MillisUsed = DateTimeBLL.CurrentMillisStamp() - startMillis;



                if (OnLoginResp != null)
                {
                    OnLoginResp(this, new LoginEventArgs
                    {
                        MillisConsuming = MillisUsed,
                        LoginInfo = this.LoginInfo
                    });
                }
            }
            else
            {
                throw new Excep.LoginException("本机机器码/登录地址为空");
            }
        

        }


        /// <summary>
        /// 匿名登录，异步请求登录接口
        /// </summary>
        public Task LoginAnonymousAsync()
        {
            return new TaskFactory().StartNew(() =>
            {
                LoginAnonymous();
            });
        }


        /// <summary>
        /// 平台账户登录，同步请求登录接口
        /// </summary>
        /// <param name="token"></param>
        /// <param name="type"></param>
        public void Login(string token, int type = 1)
        {
            long startMillis = DateTimeBLL.CurrentMillisStamp();


            // The token is URL-encoded but Guid is inserted as is, and a missing Guid becomes an
            // empty guid= value. Example: token a b, Guid G1 and type 1 give
            // code=a+b&guid=G1&type=1.
            string param = string.Format("code={0}&guid={1}&type={2}",
                System.Net.WebUtility.UrlEncode(token), string.IsNullOrEmpty(Guid) ? "" : Guid, type);




            string weblogin = string.Format("{0}{1}?{2}",
                "http://api.service.example:18841",
                LOGIN_WEB_ANONYMOUS,
                param);

            string resp = Network.HttpGetConnectToServer(weblogin, 15000);
            // An empty reply counts as a failure; LoginAnonymous raises OnLoginResp itself, so
            // returning here keeps the event from firing twice.
            if (string.IsNullOrEmpty(resp)) 
            {
               //请求登录失败
               LoginAnonymous();
               return;
            }

            WebLoginResponse repModel = SerializeJson<WebLoginResponse>.Instance(resp);

            if (repModel != null && repModel.data != null && repModel.data.Count > 0)
            {

                

                // Platform logins are stored with Anonymous set to false, and the response's check
                // value is saved as login_check.
                ResetLoginInfo(repModel.data[0].name, repModel.data[0].token, Guid, false);
                ResetLoginInfoCache(repModel.data[0].check);


                MillisUsed = DateTimeBLL.CurrentMillisStamp() - startMillis;

                if (OnLoginResp != null)
                {
                    OnLoginResp(this, new LoginEventArgs
                    {
                        MillisConsuming = MillisUsed,
                        LoginInfo = this.LoginInfo,
                        ResponseData = repModel.data[0]
                    });
                }
            }
            else
            {
                //请求登录失败
                LoginAnonymous();
            }

        }


        /// <summary>
        /// 平台账户登录， 异步请求登录接口
        /// </summary>
        /// <param name="token"></param>
        public Task LoginAsync(string token)
        {
            return new TaskFactory().StartNew(() =>
            {
                Login(token, 1);
            });
        }

        public LoginInfo LoginInfo { get; private set; }
        public LoginInfoCache LoginInfoCache 
        { 
            get
            {
                return this.loginInfoCache;
            }
            set
            {
                this.loginInfoCache = value;
            }
        }
        public long MillisUsed { get; private set; }
        

        /// <summary>
        /// 解析登录服务器返回的response结果
        /// </summary>
        /// <param name="resp"></param>
        private void ParseLoginResponse(string resp)
        {
             // Only the first data entry is used, and its name and token are trimmed; a null name
             // or token throws here.
             LoginResponseModel repModel = SerializeJson<LoginResponseModel>.Instance(resp);
             if (repModel == null || repModel.data == null || repModel.data.Count == 0)
             {
                 return;
             }
             

            string userName = repModel.data[0].name.Trim();
            string accessToken = repModel.data[0].token.Trim();
            ResetLoginInfo(userName, accessToken, Guid, true);

            // Anonymous logins store an empty login_check.
            ResetLoginInfoCache("");


        }


        /// <summary>
        /// Both identifiers come from the same name with different prefixes: name bob gives
        /// UserName 0_bob and UserId 1_bob. An existing LoginInfo object is updated in place, so
        /// anyone holding it sees the change.
        /// </summary>
        private void ResetLoginInfo(string name, string token, string pcID, bool anonymous = false)
        { 
            if (LoginInfo == null) 
            {
                LoginInfo = new LoginInfo();
            }
            LoginInfo.Anonymous = anonymous;
            LoginInfo.UserName = string.Format("0_{0}", name);
            LoginInfo.UserId = string.Format("1_{0}", name);
            LoginInfo.AccessToken = token;
            LoginInfo.PCID = pcID;
            

        }

        /// <summary>
        /// Copies the cached fields verbatim; no prefixes are added, because the cache was written
        /// from an already prefixed LoginInfo.
        /// </summary>
        private void ResetLoginInfo(LoginInfoCache infoCache)
        {
            if (LoginInfo == null) 
            {
                LoginInfo = new LoginInfo();
            }
            LoginInfo.UserId = infoCache.user_id;
            LoginInfo.UserName = infoCache.user_name;
            LoginInfo.Anonymous = infoCache.anonymous;
            LoginInfo.PCID = infoCache.pcid;
            LoginInfo.AccessToken = infoCache.access_token;

        }

        /// <summary>
        /// Does nothing before a LoginInfo exists. Otherwise it mirrors LoginInfo into the cache,
        /// moves the deadline forward through ResetDeadline and writes the file.
        /// </summary>
        private void ResetLoginInfoCache(string loginCheck = "")
        {
            if (this.LoginInfo == null) 
            {
                return;
            }
            if (loginInfoCache == null) 
            {
                loginInfoCache = new LoginInfoCache();
            }

            loginInfoCache.user_id = this.LoginInfo.UserId;
            loginInfoCache.user_name = this.LoginInfo.UserName;
            loginInfoCache.pcid = this.LoginInfo.PCID;
            loginInfoCache.anonymous = this.LoginInfo.Anonymous;
            loginInfoCache.access_token = this.LoginInfo.AccessToken;
            loginInfoCache.login_check = loginCheck;

            loginInfoCache.ResetDeadline();
            SaveLoginInfoCache();

        }


        private bool IsLoginInfoCacheValid(LoginInfoCache loginInfoCache) 
        {

            // The deadline is compared in seconds with DateTimeBLL.CurrentSecondStamp; a deadline
            // before now invalidates the cache, and one equal to now still passes.
            if (loginInfoCache != null && loginInfoCache.deadline < DateTimeBLL.CurrentSecondStamp()) 
            {
                return false;
            }

            // A null cache, or one missing the user id, user name, pcid or access token, is
            // invalid; login_check and anonymous are not checked.
            return loginInfoCache != null && !string.IsNullOrEmpty(loginInfoCache.user_id)
                && !string.IsNullOrEmpty(loginInfoCache.user_name) && !string.IsNullOrEmpty(loginInfoCache.pcid)
                && !string.IsNullOrEmpty(loginInfoCache.access_token);
        }


        private void SaveLoginInfoCache()
        {
            // Without a CachePath nothing is written, so the login is kept only in memory.
            if (this.loginInfoCache == null || string.IsNullOrEmpty(this.CachePath)) 
            {
                return;
            }

            FileIO.Write2File(this.CachePath, this.loginInfoCache.Serialize(), false);
                
        }

    }

    /// <summary>
    /// Shape of the anonymous-login JSON; ParseLoginResponse reads only the first data entry's name
    /// and token.
    /// </summary>
    internal class LoginResponseModel
    {
        public int code { get; set; }
        public string String { get; set; }
        public int secondstamp { get; set; }
        public class Data
        {
            public string name
            {
                get;
                set;
            }
            public string token
            {
                get;
                set;
            }
        }
        public IList<Data> data = new List<Data>();
    }     
}
