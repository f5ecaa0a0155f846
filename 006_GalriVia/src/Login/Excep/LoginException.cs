using System;

namespace GalriVia.Login.Excep
{
    /// <summary>
    /// 登录异常
    /// </summary>
    public class LoginException : Exception
    {
        /// <summary>
        /// Only a message is kept; no inner exception can be attached.
        /// </summary>
        public LoginException(string message) : base(message)
        {
        }
    }
}
