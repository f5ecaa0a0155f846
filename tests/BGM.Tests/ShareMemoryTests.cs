using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using GalriVia;
using GalriVia.ClientIPC;
using Newtonsoft.Json;
using Xunit;

namespace BGM.Tests
{
    public class ShareMemoryTests
    {
        private static string ReadText(ShareMemory block, int size)
        {
            byte[] buffer = new byte[size];
            block.Read(ref buffer, 0, size);
            return Encoding.UTF8.GetString(buffer);
        }

        [Fact]
        public void BlockWrittenByOneIsReadByAnotherUnderTheSameName()
        {
            string name = "BGMTestBlock";
            ShareMemory writer = new ShareMemory();
            ShareMemory reader = new ShareMemory();
            Assert.Equal(0, writer.Init(name, 64, "tag"));
            // The reader opens name + tag as one name, which reaches the block the writer opened
            // with a separate tag.
            Assert.Equal(0, reader.Init(name + "tag", 64));

            writer.Write(Encoding.UTF8.GetBytes("hello world"), 0, 11);
            Assert.Equal("hello world", ReadText(reader, 11));
            // a shorter text zero-fills up to the length asked, so nothing of the longer one stays
            writer.Write(Encoding.UTF8.GetBytes("hi"), 0, 64);
            Assert.Equal("hi" + new string('\0', 62), ReadText(reader, 64));

            writer.Close();
            // After Close, writes are ignored, and the reader still sees "hi".
            writer.Write(Encoding.UTF8.GetBytes("x"), 0, 1);
            Assert.Equal("hi", ReadText(reader, 2));
            reader.Close();
            // A closed reader leaves the buffer untouched, all zeros.
            byte[] buffer = new byte[4];
            reader.Read(ref buffer, 0, 4);
            Assert.Equal(new byte[4], buffer);
        }

        [Fact]
        public void FailedInitIsNegativeAndItsBlockIgnoresWrites()
        {
            ShareMemory block = new ShareMemory();
            // A size of -1 fails with a negative result. Writing to that block does nothing and
            // does not throw.
            Assert.True(block.Init("BGMTestFailed", -1) < 0);
            block.Write(new byte[] { 1 }, 0, 1);
        }

        [Fact]
        public void KeyboardMessageFiresOncePerNewTimeStamp()
        {
            IPCShareMemory sender = new IPCShareMemory();
            IPCShareMemory receiver = new IPCShareMemory();
            // Both sides map the same named memory, so each must have built it.
            Assert.True(sender.IsBuildSuccess && receiver.IsBuildSuccess);
            List<KeyboardStateMessage> pressed = new List<KeyboardStateMessage>();
            receiver.OnKeyboardKeyPressed = message => pressed.Add(message);
            // The receiver fires only when the message stamp changes. Two reads of one message
            // give one event.
            long stamp = DateTimeBLL.CurrentMillisStamp();
            List<PressedKeyInfo> keys = new List<PressedKeyInfo> { new PressedKeyInfo(65, "A", stamp, 10) };

            sender.SendMessage("KeyboardStateMessageMem", JsonConvert.SerializeObject(new KeyboardStateMessage(keys, false, true, stamp)));
            receiver.ReceiveMessage("KeyboardStateMessageMem");
            receiver.ReceiveMessage("KeyboardStateMessageMem");
            Assert.Single(pressed);
            Assert.Equal("A", pressed[0].PressedKeysList[0].KeyText);

            sender.SendMessage("KeyboardStateMessageMem", JsonConvert.SerializeObject(new KeyboardStateMessage(keys, false, true, stamp + 1)));
            receiver.ReceiveMessage("KeyboardStateMessageMem");
            Assert.Equal(2, pressed.Count);

            // the reader, started again while it runs, reads the next stamp on its own
            receiver.StartReader();
            receiver.StartReader();
            sender.SendMessage("KeyboardStateMessageMem", JsonConvert.SerializeObject(new KeyboardStateMessage(keys, false, true, stamp + 2)));
            Assert.True(SpinWait.SpinUntil(() => pressed.Count == 3, 5000));
            receiver.StopReader();
            sender.Close();
            receiver.Close();
        }
    }
}
