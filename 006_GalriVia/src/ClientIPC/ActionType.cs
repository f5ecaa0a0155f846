namespace GalriVia.ClientIPC
{
    /// <summary>
    /// 热键消息动作，数值随 Action 字段传输；0 不是任何动作（非数字的 Action 解析为 0）
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Client and server codes pair by adding 5, e.g. heartbeat 5 answers with 10. For hotkeys,
        /// the server's notify 9 is answered by the client's 4.
        /// </summary>
        CLIENT_REGISTER_REQUEST = 1,            //客户端：注册请求
        CLIENT_REG_UPDATE_REQUEST = 2,          //客户端：注册更新请求
        CLIENT_UNREGISTER_REQUEST = 3,          //客户端：反注册请求
        CLIENT_ON_HOTKEY_PRESSED_RESPONSE = 4,  //客户端：快捷键触发回执
        CLIENT_HEARTBEAT_REQUEST = 5,           //客户端：心跳请求
        SERVER_REGISTER_RESPONSE = 6,           //服务端：注册响应
        SERVER_REG_UPDATE_RESPONSE = 7,         //服务端：注册更新响应
        SERVER_UNREGISTER_RESPONSE = 8,         //服务端：反注册响应
        SERVER_ON_HOTKEY_PRESSED_NOTIFY = 9,    //服务端：快捷键触发通知
        SERVER_HEARTBEAT_RESPONSE = 10          //服务端：心跳响应
    }
}
