using System.Linq;
using System.Text;
using GalriVia.ClientIPC.PacketWrapper;
using GalriVia.IPC.PacketWrapper;
using Xunit;

namespace BGM.Tests
{
    /// <summary>The 8-byte header framing as the client's receive loop feeds it: a buffer and a read count.</summary>
    public class PacketTests
    {
        static byte[] Packet(string body)
        {
            return new PacketMessage(new PacketHead(0, 0), Encoding.ASCII.GetBytes(body)).RawData;
        }

        static string Body(PacketParser parser)
        {
            return Encoding.ASCII.GetString(parser.TryParseMessage().MsgContent);
        }

        [Fact]
        public void PacketSplitAcrossReadsParsesWhenComplete()
        {
            byte[] raw = Packet("{\"Action\":6}");
            var parser = new PacketParser();
            parser.PushData(raw, 5);                        // part of the head
            Assert.Null(parser.TryParseMessage());
            parser.PushData(raw.Skip(5).ToArray(), 6);      // rest of the head, part of the body
            Assert.Null(parser.TryParseMessage());
            parser.PushData(raw.Skip(11).ToArray(), raw.Length - 11);
            Assert.Equal("{\"Action\":6}", Body(parser));
            Assert.Null(parser.TryParseMessage());
        }

        [Fact]
        public void TwoPacketsInOneReadParseInTurn()
        {
            byte[] raw = Packet("first").Concat(Packet("second")).Concat(Packet("th")).ToArray();
            var parser = new PacketParser();
            parser.PushData(raw, raw.Length - 1);           // the third one short of a byte
            Assert.Equal("first", Body(parser));
            Assert.Equal("second", Body(parser));
            Assert.Null(parser.TryParseMessage());
        }
    }
}
