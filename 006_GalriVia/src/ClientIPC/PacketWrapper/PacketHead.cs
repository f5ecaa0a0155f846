/*
 * Carries a message option and a message length, the two 32-bit integers written ahead of each
 * message body, which is why the fixed head Length is 8 bytes.
 */
namespace GalriVia.ClientIPC.PacketWrapper
{
    public class PacketHead
    {
        public int MsgOption
        {
            get;
            set;
        }

        public int MsgLength
        {
            get;
            set;
        }

        public static int Length
        {
            get
            {
                return 8;
            }
        }

        public PacketHead(int msgOption, int msgLength)
        {
            this.MsgOption = msgOption;
            this.MsgLength = msgLength;
        }

    }
}
