/*
 * Plain data classes for the hotkey exchange between server and client. HotkeyRequestInfo entries
 * are gathered into a HotkeySettingRequsetMessage along with a platform and a process.
 * HotkeyResponseInfo entries, which carry the same FunctionId and Token so a reply can be paired
 * with its request, come back in a HotkeySettingResponseMessage. OnHotkeyPressedMessage reports a
 * later use of a bound key. HotkeyInfo combines the request fields with a ClientId and a
 * LastPressedTime. None of the constructors validate or copy their inputs; they store what they
 * are given.
 */
using System;
using System.Collections.Generic;


namespace GalriVia.ClientIPC
{
    /// <summary>
    /// 服务端=>客户端：热键设置请求(规定热键，请求绑定)
    /// 客户端=>服务端：热键设置请求反馈(规定热键，绑定结果反馈)
    /// 服务端=>客户端：热键消息(实际使用该热键)
    /// </summary>
    public class HotkeyInfo
    {
        /// <summary>
        /// 唯一标识，MyColorPicker_Server.exe向服务端发送热键绑定请求前先独立生成并保存该请求信息(这里配置了文件，用文件路径作为token)，然后将这段请求信息发送到服务端，由Server绑定成功后返回这段请求文本(通过token)，MyColorPicker_Server.exe解析返回的这段token，判断哪个请求绑定了，然后让这个请求生效即可，因为多只需要通过判断请求源就可，故直接设置为空即可(但字段保留)
        /// </summary>
        public string Token = "";
        /// <summary>
        /// 客户端ID
        /// </summary>
        public int ClientId = -1;
        /// <summary>
        /// 功能ID
        /// </summary>
        public int FunctionId = -1;
        /// <summary>
        /// keycode列表
        /// </summary>
        public List<int> KeyList;
        /// <summary>
        /// 记录最后一次合法的热键消息时间
        /// </summary>
        public int LastPressedTime = 0;
        /// <summary>
        /// 消息冷却时间，防止更路由输入不够快一直进行干扰
        /// </summary>
        public int ColdTime = 0;
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        /// <summary>
        /// LastPressedTime is not a parameter, so every new instance starts at 0 until something
        /// else updates it. keyList is stored by reference, so later changes to the caller's list
        /// show up here too.
        /// </summary>
        public HotkeyInfo(string token, int clientId, int functionId, List<int> keyList, int coldTime, long timeStamp)
        {
            this.Token = token;
            this.ClientId = clientId;
            this.FunctionId = functionId;
            this.KeyList = keyList;
            this.ColdTime = coldTime;
            this.TimeStamp = timeStamp;
        }
    }

    /// <summary>
    /// 热键请求
    /// </summary>
    public class HotkeyRequestInfo
    {
        /// <summary>
        /// 唯一标识，MyColorPicker_Server.exe向服务端发送热键绑定请求前先独立生成并保存该请求信息(这里配置了文件，用文件路径作为token)，然后将这段请求信息发送到服务端，由Server绑定成功后返回这段请求文本(通过token)，MyColorPicker_Server.exe解析返回的这段token，判断哪个请求绑定了，然后让这个请求生效即可，因为多只需要通过判断请求源就可，故直接设置为空即可(但字段保留)
        /// </summary>
        public string Token = "";
        /// <summary>
        /// 功能ID
        /// </summary>
        public int FunctionId = -1;
        /// <summary>
        /// keycode列表
        /// </summary>
        public List<int> KeyList;
        /// <summary>
        /// 消息冷却时间，防止更路由输入不够快一直进行干扰
        /// </summary>
        public int ColdTime = 0;
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        /// <summary>
        /// Same fields as HotkeyInfo minus ClientId and LastPressedTime; the sender is identified
        /// by the ClientId of the enclosing HotkeySettingRequsetMessage instead.
        /// </summary>
        public HotkeyRequestInfo(string token, int functionId, List<int> keyList, int coldTime, long timeStamp)
        {
            this.Token = token;
            this.FunctionId = functionId;
            this.KeyList = keyList;
            this.ColdTime = coldTime;
            this.TimeStamp = timeStamp;
        }
    }

    /// <summary>
    /// 热键反馈
    /// </summary>
    public class HotkeyResponseInfo
    {
        /// <summary>
        /// 功能ID
        /// </summary>
        public int FunctionId = -1;
        /// <summary>
        /// 唯一标识，MyColorPicker_Server.exe向服务端发送热键绑定请求前先独立生成并保存该请求信息(这里配置了文件，用文件路径作为token)，然后将这段请求信息发送到服务端，由Server绑定成功后返回这段请求文本(通过token)，MyColorPicker_Server.exe解析返回的这段token，判断哪个请求绑定了，然后让这个请求生效即可，因为多只需要通过判断请求源就可，故直接设置为空即可(但字段保留)
        /// </summary>
        public string Token = "";
        /// <summary>
        /// 消息冷却时间，防止更路由输入不够快一直进行干扰
        /// </summary>
        public int ColdTime = 0;
        /// <summary>
        /// 返回文本
        /// </summary>
        public string Result = "";
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        /// <summary>
        /// Parameter order differs from the request: functionId comes before token here. Result is
        /// the reply text and is stored without checks, so an empty string or null passes straight
        /// through.
        /// </summary>
        public HotkeyResponseInfo(int functionId, string token, int coldTime, string result, long timeStamp)
        {
            this.FunctionId = functionId;
            this.Token = token;
            this.ColdTime = coldTime;
            this.Result = result;
            this.TimeStamp = timeStamp;
        }
    }

    public class HotkeySettingRequsetMessage
    {
        /// <summary>
        /// The tag repeats the class name's spelling, Requset included, so any string comparison
        /// against it has to use that exact text.
        /// </summary>
        public string MessageType = "HotkeySettingRequsetMessage";
        /// <summary>
        /// 客户端ID
        /// </summary>
        public int ClientId = -1;
        /// <summary>
        /// 请求动作
        /// </summary>
        public ActionType Action;
        /// <summary>
        /// 所请求平台
        /// </summary>
        public PlatformId PlatformId;
        /// <summary>
        /// 所请求进程
        /// </summary>
        public int ProcessId = -1;
        /// <summary>
        /// 列表计数
        /// </summary>
        public int ListCount = -1;
        /// <summary>
        /// 请求热键列表
        /// </summary>
        public List<HotkeyRequestInfo> HotKeyInfoList;
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        /// <summary>
        /// listCount is stored separately from list and is never compared with list.Count, so the
        /// two can disagree; for example, listCount 3 with a two-item list is accepted as is.
        /// </summary>
        public HotkeySettingRequsetMessage(ActionType action, int clientId, PlatformId platformId, int processId, int listCount, List<HotkeyRequestInfo> list, long timeStamp)
        {
            this.Action = action;
            this.ClientId = clientId;
            this.PlatformId = platformId;
            this.ProcessId = processId;
            this.ListCount = listCount;
            this.HotKeyInfoList = list;
            this.TimeStamp = timeStamp;
        }
    }

    public class HotkeySettingResponseMessage
    {
        /// <summary>
        /// Unlike the request, the response carries no PlatformId or ProcessId, only the client,
        /// the action and the per-hotkey results.
        /// </summary>
        public string MessageType = "HotkeySettingResponseMessage";
        /// <summary>
        /// 客户端ID
        /// </summary>
        public int ClientId = -1;
        /// <summary>
        /// 请求动作
        /// </summary>
        public ActionType Action;
        /// <summary>
        /// 响应热键信息列表
        /// </summary>
        public List<HotkeyResponseInfo> HotkeyInfoList;
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        /// <summary>
        /// list is kept by reference, like every list handed to these constructors.
        /// </summary>
        public HotkeySettingResponseMessage(ActionType action, int clientId, List<HotkeyResponseInfo> list, long timeStamp)
        {
            this.Action = action;
            this.ClientId = clientId;
            this.HotkeyInfoList = list;
            this.TimeStamp = timeStamp;
        }
    }

    public class OnHotkeyPressedMessage
    {
        public string MessageType = "OnHotkeyPressedMessage";
        /// <summary>
        /// 客户端ID
        /// </summary>
        public int ClientId = -1;
        public ActionType Action;
        /// <summary>
        /// Identifies which bound hotkey was used; it stays -1 only if the caller passes -1,
        /// because the constructor always overwrites it.
        /// </summary>
        public int FunctionId = -1;
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content = "";
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        /// <summary>
        /// Content is free text; no format is enforced here.
        /// </summary>
        public OnHotkeyPressedMessage(ActionType action, int clientId, int functionId, string content, long timeStamp)
        {
            this.Action = action;
            this.ClientId = clientId;
            this.FunctionId = functionId;
            this.Content = content;
            this.TimeStamp = timeStamp;
        }
    }
}
