using System;
using CalabashServiceModel.Danmu;
using CalabashServiceModel.EventHandlerArgs;
using CalabashServiceModel.IPC;
using CalabashServiceModel.Platform;
using CalabashServiceModel.Room;
using GalriVia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BGM.Tests
{
    public class ServiceModelTests
    {
        private static readonly Audience Admin = new Audience("1", "X", Audience.AudienceRole.房管);

        [Fact]
        public void DanmuItemsRoundTripWithTheirTexts()
        {
            // CR and LF are stripped from the text, so "h\r\ni" outputs "hi". Titles are joined by
            // commas before the name.
            DanmuItem danmu = new DanmuItem("wss://local", Admin, BaseItem.ClientDevice.安卓, "h\r\ni");
            danmu.danmuTitles.Add(new DanmuTitle("A", "", 1));
            danmu.danmuTitles.Add(new DanmuTitle("", "", 1, 3));
            GiftItem gift = new GiftItem("", new Audience("2", "Y", Audience.AudienceRole.观众), BaseItem.ClientDevice.未知, new GiftListItem("g", "rose", "玫瑰", 1, false), 5, 2);
            JoinRoomItem join = new JoinRoomItem("", new Audience("3", "Z", Audience.AudienceRole.观众), BaseItem.ClientDevice.未知);
            FollowItem follow = new FollowItem("", new Audience("4", "W", Audience.AudienceRole.观众), BaseItem.ClientDevice.未知);

            Assert.Equal("[房管][安卓]A,3X:hi", DanmuItem.Generate(JsonConvert.SerializeObject(danmu)).Output());
            // The output uses the gift's nickname 玫瑰, not its name, followed by the count 5 and
            // ×2.
            Assert.Equal("Y赠送5个玫瑰 ×2", GiftItem.Generate(JsonConvert.SerializeObject(gift)).Output());
            Assert.Equal("Z进入了房间", JoinRoomItem.Generate(JsonConvert.SerializeObject(join)).Output());
            Assert.Equal("W关注了主播", FollowItem.Generate(JsonConvert.SerializeObject(follow)).Output());
            // Empty or malformed JSON gives null rather than throwing.
            Assert.Null(DanmuItem.Generate(""));
            Assert.Null(DanmuItem.Generate("{bad"));
        }

        [Fact]
        public void EventArgsRoundTrip()
        {
            // The exception keeps its message across JSON. A message alone builds a Prompt info
            // but does not enter the shared code table.
            ErrorEventArgs error = ErrorEventArgs.Generate(JsonConvert.SerializeObject(new ErrorEventArgs(90000001, "解析消息异常") { exception = new InvalidOperationException("boom") }));
            Assert.Equal(90000001, error.code);
            Assert.Equal("boom", error.exception.Message);
            Assert.Equal(ErrorCode.ErrorInfo.TipType.Prompt, error.errorInfo.tipType);
            Assert.Equal("解析消息异常", error.errorInfo.message);
            Assert.False(ErrorCode.dictionary.ContainsKey(90000001));

            LogEventArgs log = LogEventArgs.Generate(JsonConvert.SerializeObject(new LogEventArgs(3, Log.LogType.Error, "no port")));
            Assert.Equal(Log.LogType.Error, log.logtype);
            Assert.Equal("no port", log.stringData);
            Assert.Equal("r", ReportEventArgs.Generate(JsonConvert.SerializeObject(new ReportEventArgs("r"))).stringData);
            Assert.Equal(EventDataType.Text, MessageEventArgs.Generate(JsonConvert.SerializeObject(new MessageEventArgs(1, "t"))).type);
            Assert.Equal(9, RefreshRoomDataEventArgs.Generate(JsonConvert.SerializeObject(new RefreshRoomDataEventArgs(0, new RoomDataInfo(1, 9, 2.5)))).roomDataInfo.viewer);
        }

        [Fact]
        public void ErrorCodeTableTakesTheFirstRealInfo()
        {
            // The code table is static and shared by every test, so 90000002 must be used nowhere
            // else.
            Assert.Null(new ErrorEventArgs(90000002).errorInfo);
            ErrorCode.ErrorInfo info = new ErrorCode.ErrorInfo(ErrorCode.ErrorInfo.TipType.PopTip, "端口被占用");
            // Building the event with an info stores it in the table. The later "other" info is
            // ignored.
            new ErrorEventArgs(90000002, info);
            new ErrorEventArgs(90000002, new ErrorCode.ErrorInfo(ErrorCode.ErrorInfo.TipType.Prompt, "other"));
            Assert.Same(info, new ErrorEventArgs(90000002).errorInfo);
        }

        [Fact]
        public void RoomRecordRoundTripsAndHeadIdParses()
        {
            RoomRecordInfo record = new RoomRecordInfo("http://127.0.0.1/a", "", RoomRecordInfo.Quality.High1080P, "title", false);
            RoomRecordInfo back = RoomRecordInfo.Generate(record.ToJson());
            // Equal JSON text shows that every field, the empty one included, survives the round
            // trip.
            Assert.Equal(record.ToJson(), back.ToJson());

            RoomHeadInfo head = new RoomHeadInfo();
            // GetIdInt gives -1 for an unset, non-numeric or negative id.
            Assert.Equal(-1, head.GetIdInt());
            head.id = "abc";
            Assert.Equal(-1, head.GetIdInt());
            head.id = "-5";
            Assert.Equal(-1, head.GetIdInt());
            head.id = "42";
            Assert.Equal(42, head.GetIdInt());
        }

        [Fact]
        public void PlatformGiftTableKeepsItsKeyAcrossJson()
        {
            // With IdName, the id and name together form the key. The same id with another name is
            // accepted.
            PlatformInfo platform = new PlatformInfo { giftListPrimaryKey = PlatformInfo.GiftListPrimaryKey.IdName };
            Assert.True(platform.PushGiftListItem(new GiftListItem("1", "rose", "玫瑰", 1, false)));
            Assert.True(platform.PushGiftListItem(new GiftListItem("1", "star", "星", 0, true)));
            // The same id and name are refused even with a different nickname.
            Assert.False(platform.PushGiftListItem(new GiftListItem("1", "rose", "别名", 2, false)));

            PlatformInfo back = JsonConvert.DeserializeObject<PlatformInfo>(JsonConvert.SerializeObject(platform));
            Assert.Equal(2, back.giftList.Count);
            // Name lookup ignores surrounding spaces.
            Assert.True(back.HasGiftByName(" star "));
            Assert.Equal("玫瑰", back.GetGiftById("1").nickname);
            // The key still holds after deserialization.
            Assert.False(back.PushGiftListItem(new GiftListItem("1", "star", "", 0, true)));
        }

        [Fact]
        public void IpcMessagesRoundTrip()
        {
            IPCMessage message = IPCMessage.Generate(new IPCMessage(IPCMessage.MessageAction.QueryConnect, new IPCClass.IPCQueryConnect(PlatformId.Unknown, "room", true), IPCMessage.MessageType.ModelIPCQueryConnect, IPCMessage.DistributeMethod.ServerToClient).ToJson());
            Assert.Equal(IPCMessage.MessageAction.QueryConnect, message.action);
            Assert.Equal(IPCMessage.DistributeMethod.ServerToClient, message.distribute);
            // para comes back as a JObject and must be turned back into text to read the payload.
            IPCClass.IPCQueryConnect query = IPCClass.IPCQueryConnect.Generate(((JObject)message.para).ToString());
            Assert.Equal("room", query.roomName);
            Assert.True(query.connectResult);
            Assert.Equal("5", IPCClass.IPCSetRoomInfoDesc.Generate(JsonConvert.SerializeObject(new IPCClass.IPCSetRoomInfoDesc("1", "5", "9"))).viewer);
            Assert.Null(IPCMessage.Generate(""));
        }
    }
}
