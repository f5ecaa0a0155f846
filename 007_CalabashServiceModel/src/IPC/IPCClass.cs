/*
 * Defines the JSON message shapes exchanged over IPC: an IPCMessage envelope with an action code,
 * a type tag, a direction and an untyped payload, plus small payload models. A sender builds the
 * envelope and calls ToJson, and the receiver calls IPCMessage.Generate. A payload model can be
 * rebuilt from its own JSON with that model's Generate. Every Generate returns null for null,
 * empty or malformed JSON instead of throwing, so callers must null-check. Json.NET writes enum
 * members as their integer values by default, so those numbers are the wire contract between both
 * ends.
 */
using GalriVia;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Collections.Generic;

namespace CalabashServiceModel.IPC
{
    public class IPCClass
    {
        public class IPCAuth
        {
            public int id;
            public string pName;
        }

        public class IPCQueryConnect
        {
            public PlatformId platformId;
            public string roomName;
            public bool connectResult;

            /// <summary>
            /// There is no parameterless constructor, so Json.NET builds the object through this
            /// one and matches JSON properties to parameters by name. A parameter renamed away from
            /// its field would leave that field at its default after Generate.
            /// </summary>
            public IPCQueryConnect(PlatformId platformId, string roomName, bool connectResult = false)
            {
                this.platformId = platformId;
                this.roomName = roomName;
                this.connectResult = connectResult;
            }

            /// <summary>
            /// Deserializes through a JsonTextReader and casts with as, so a JSON null and any
            /// deserialization exception both yield null. For example, Generate("") and
            /// Generate("{bad") both return null.
            /// </summary>
            public static IPCQueryConnect Generate(string json)
            {
                // 空检测
                if (string.IsNullOrEmpty(json))
                    return null;
                try
                {
                    JsonSerializer serializer = new JsonSerializer();
                    StringReader sr = new StringReader(json);
                    object o = serializer.Deserialize(new JsonTextReader(sr), typeof(IPCQueryConnect));
                    return o as IPCQueryConnect;
                }
                catch (Exception) { }
                return null;
            }
        }

        public class IPCSetRoomInfoDesc
        {
            public string follow;
            public string viewer;
            public string price;

            /// <summary>
            /// Json.NET uses this constructor in Generate, so the parameter names must keep
            /// matching the field names.
            /// </summary>
            public IPCSetRoomInfoDesc(string follow, string viewer, string price)
            {
                this.follow = follow;
                this.viewer = viewer;
                this.price = price;
            }

            /// <summary>
            /// Follows the same rule as IPCQueryConnect.Generate: it returns null on empty input or
            /// on any failure, and never throws.
            /// </summary>
            public static IPCSetRoomInfoDesc Generate(string json)
            {
                // 空检测
                if (string.IsNullOrEmpty(json))
                    return null;
                try
                {
                    JsonSerializer serializer = new JsonSerializer();

                    StringReader sr = new StringReader(json);

                    object o = serializer.Deserialize(new JsonTextReader(sr), typeof(IPCSetRoomInfoDesc));

                    return o as IPCSetRoomInfoDesc;
                }
                catch (Exception) { }
                return null;
            }
        }
    }

    public class Test2
    {
        public List<Test> items;

        public Test2(Test item)
        {
            items = new List<Test>();
            items.Add(item);
        }
    }

    public class Test
    {
        public int id;
        public string name;
        public bool success;
        public byte[] OSGTexID;

        public Test(int id, string name, bool success, byte[] OSGTexId)
        {
            this.id = id;
            this.name = name;
            this.success = success;
            this.OSGTexID = OSGTexId;
        }
    }

    public class IPCMessage
    {
        /// <summary>
        /// The values fall in bands: 1 for auth, 11 and 21 for query and room-info setup, 30-34 for
        /// item pushes, 41-44 for room data and records, 51 for signals and 101-103 for
        /// diagnostics. A new action needs an unused number, because the integer is what gets
        /// serialized.
        /// </summary>
        public enum MessageAction
        {
            Auth = 1,
            QueryConnect = 11,
            SetRoomInfoDesc = 21,
            SendDanmuQueue = 30,
            SendDanmuItem = 31,
            SendGiftItem = 32,
            SendJoinRoomItem = 33,
            SendFollowItem = 34,
            SendLog = 101,
            SendReport = 102,
            SendError = 103,
            SendRoomDataInfo = 41,
            SendSenderName = 42,
            QueryRecordInfo = 43,
            SendRecordInfo = 44,
            SignalConnected = 51,
        }

        public enum MessageType
        {
            None = 0,
            String = 1,
            ModelIPCQueryConnect = 11,
            ModelSetRoomInfoDesc = 12,
            ModelRecordInfo = 13,
            QueueDanmu = 101,

            ErrorEventArgs = 201,
            RefreshRoomDataEventArgs = 202,
            MessageEventArgs = 203,
        }

        /// <summary>
        /// UdpBroadcast is 0, so an envelope that is deserialized without a distribute field is
        /// treated as a broadcast.
        /// </summary>
        public enum DistributeMethod
        {
            UdpBroadcast = 0, // 广播
            ServerToClient = 1, // 服务端发给客户端
            ClientToServer = 2, // 客户端发送给服务端
        }

        public MessageAction action;
        public MessageType type;
        /// <summary>
        /// Because this field is typed object, after Generate it holds a Json.NET token such as
        /// JObject, JArray or JValue, not the sender's class. It must be converted again before
        /// use.
        /// </summary>
        public object para;
        public DistributeMethod distribute;

        /// <summary>
        /// The parameter names match the field names, which lets Json.NET call this constructor
        /// when Generate rebuilds an envelope.
        /// </summary>
        public IPCMessage(MessageAction action, object para, MessageType type, DistributeMethod distribute)
        {
            this.action = action;
            this.para = para;
            this.type = type;
            this.distribute = distribute;
        }

        /// <summary>
        /// 转换为json
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Serializes all public fields, with para written according to its runtime type.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// 消息转换为json
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static string IPCMessageToJson(IPCMessage model)
        {
            // Gives the same output as ToJson, but also accepts a null model, which serializes to
            // the text "null".
            return JsonConvert.SerializeObject(model);
        }

        /// <summary>
        /// 从json转换为
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static IPCMessage Generate(string json)
        {
            // 空检测
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                JsonSerializer serializer = new JsonSerializer();

                StringReader sr = new StringReader(json);
                
                // A payload that cannot fit its object field never fails here; only malformed JSON
                // or an unconvertible enum or field value leads to the null return.
                object o = serializer.Deserialize(new JsonTextReader(sr), typeof(IPCMessage));

                return o as IPCMessage;
            }
            catch (Exception) { }
            return null;
        }
    }
}
