/*
 * Carries one received message in one of three forms: a queue of parsed danmu items, a text string
 * or raw bytes, and type records which one is set. Each typed constructor sets only its own
 * payload and leaves the others null. The parameterless constructor gives every field an empty
 * default and sets type to Unknown. Generate parses JSON into an instance and returns null when
 * that fails.
 */
using CalabashServiceModel.Danmu;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalabashServiceModel.EventHandlerArgs
{
    /// <summary>
    /// 收到消息时传的参数
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// 状态码
        /// 大于等于100：websocket异常
        /// 小于等于-101：直播平台信息解析异常
        /// </summary>
        public int code;
        /// <summary>
        /// 字符串数据
        /// </summary>
        public string stringData;
        /// <summary>
        /// 弹幕队列
        /// </summary>
        public Queue<BaseItem> queue;
        /// <summary>
        /// 二进制数据
        /// </summary>
        public byte[] rawData;
        /// <summary>
        /// 数据类型
        /// </summary>
        public EventDataType type;

        public MessageEventArgs()
        {
            // -1 is the code when none has been set, and the empty payloads mean no field is null.
            this.code = -1;
            this.stringData = "";
            this.queue = new Queue<BaseItem>();
            this.rawData = new byte[] { };
            this.type = EventDataType.Unknown;
        }

        /// <summary>
        /// Only queue is set here; stringData and rawData stay null, so readers branch on type
        /// before using a payload.
        /// </summary>
        public MessageEventArgs(int code, Queue<BaseItem> queue)
        {
            this.code = code;
            this.queue = queue;
            this.type = EventDataType.DanmuList;
        }

        public MessageEventArgs(int code, string stringData)
        {
            this.code = code;
            this.stringData = stringData;
            this.type = EventDataType.Text;
        }

        public MessageEventArgs(int code, byte[] rawData)
        {
            this.code = code;
            this.rawData = rawData;
            this.type = EventDataType.Binary;
        }

        /// <summary>
        /// 通过json构造实例化未免太浪费资源，但是考虑到很少有爷碰这种错误，因此是可行的。
        /// 如果考虑资源，可以考虑不要传json对象过来，因为C#调用方法时不可以直接读取首个参数，因此没法传为一个匿名类型
        /// </summary>
        public static MessageEventArgs Generate(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                var sr = new System.IO.StringReader(json);
                // Since a public parameterless constructor exists, Json.NET starts from the
                // defaults above and then overwrites the fields present in the JSON.
                var result = serializer.Deserialize(new JsonTextReader(sr), typeof(MessageEventArgs));

                return result as MessageEventArgs;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
