/*
 * Login data kept as a local cache object derived from JsonSerialize, with a deadline in seconds
 * that ResetDeadline pushes three days ahead.
 */
using System;
using GalriVia.Model.Serialize;

namespace GalriVia.Login.Cache
{
    /// <summary>
    /// 登陆信息本地缓存
    /// </summary>
    public class LoginInfoCache : JsonSerialize
    {

        #region 步骤一
        /// <summary>
        /// 缓存过期时间 3天（单位：秒）
        /// </summary>
        private const int CACHE_CYCLE = 259200;

        #endregion
        public string user_id { get; set; }

        public string user_name { get; set; }

        public string pcid { get; set; }

        public bool anonymous { get; set; }

        public string access_token { get; set; }

        public string login_check { get; set; }

        public Int32 deadline { get; set; }

        /// <summary>
        /// 刷新本地缓存有效期（当前时间戳+缓存过期时间）
        /// </summary>
        internal void ResetDeadline()
        {
            // CACHE_CYCLE is 259200 seconds (3 × 86400); a current stamp of 1,000,000 sets
            // deadline to 1,259,200.
            deadline = DateTimeBLL.CurrentSecondStamp() + CACHE_CYCLE;
        }
    }
}
