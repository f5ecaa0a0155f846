/*
 * Builds an outgoing frame: an 8-byte head holding the option and the body length, followed by the
 * body, serialized by RawData through a BinaryWriter.
 */
using System;
using System.Security.Cryptography;
using System.IO;

namespace GalriVia.ClientIPC.PacketWrapper
{
    public class PacketMessage
    {
        public static int HeadLength
        {
            get
            {
                return PacketHead.Length;
            }

        }

        public int Length 
        {
            get
            {
                return HeadLength + MsgContent.Length;

            }
        }

        private PacketHead MsgHead
        {
            get;
            set;
        }

        public Byte[] MsgContent
        {
            get;
            set;
        }

      

        /// <summary>
        /// The body is copied, so later changes to the caller's array do not alter the message; a
        /// null array throws here.
        /// </summary>
        public PacketMessage(PacketHead head, byte[] msgContent)
        {
            this.MsgHead = head;
            this.MsgContent = new byte[msgContent.Length];
            Buffer.BlockCopy(msgContent, 0, this.MsgContent, 0, msgContent.Length);

        }

        public byte[] RawData
        {

            get
            {
                byte[] data = new byte[HeadLength + MsgContent.Length];
                using (MemoryStream ms = new MemoryStream(data))
                {
                    var bw = new BinaryWriter(ms);
                    bw.Write(this.MsgHead.MsgOption);
                    // The length written comes from the body itself, not from head.MsgLength. Both
                    // integers are little-endian: option 3 with a 5-byte body gives 13 bytes, 03
                    // 00 00 00, then 05 00 00 00, then the body.
                    bw.Write(this.MsgContent.Length);
                    bw.Write(this.MsgContent);
                    return data;
                     
                }
            }
        }


    }
}
