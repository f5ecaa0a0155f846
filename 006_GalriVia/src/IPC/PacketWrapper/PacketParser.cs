/*
 * Collects received bytes in a PacketBuffer and cuts them into messages framed by a head holding
 * the type and the body length as two little-endian 32-bit integers, followed by the body. Callers
 * push each read with PushData, then call TryParseMessage until it returns null, which means no
 * complete message is buffered yet.
 */
using System;
using System.Collections.Generic;
using GalriVia.ClientIPC.PacketWrapper;
using System.IO;

namespace GalriVia.IPC.PacketWrapper
{
    public class PacketParser
    {
        private PacketBuffer packetBuffer;

        public PacketParser()
        {
            this.packetBuffer = new PacketBuffer();
        }

        /// <summary>
        /// Only the first readLength bytes of buffer are passed on, so a reused receive buffer's
        /// stale tail is ignored.
        /// </summary>
        public void PushData(byte[] buffer, int readLength)
        {
            this.packetBuffer.WriteBytes(buffer, 0, readLength);
        }

        public PacketMessage TryParseMessage()
        {
            try
            {
                if (this.packetBuffer.Length >= PacketHead.Length)
                {
                    using (MemoryStream ms = new MemoryStream(this.packetBuffer.Data))
                    {
                        BinaryReader br = new BinaryReader(ms);
                        int type = br.ReadInt32();
                        int length = br.ReadInt32();

                        // A message is taken only once its whole body is buffered; otherwise
                        // nothing is removed and null is returned. Example: with length 10, a
                        // message appears only when the buffer holds PacketHead.Length plus 10
                        // bytes.
                        if (this.packetBuffer.Length - PacketHead.Length >= length)
                        {
                            PacketHead packetHead = new PacketHead(type, length);

                            byte[] bodyData = br.ReadBytes(length);

                            PacketMessage msg = new PacketMessage(packetHead, bodyData);
                            // Dropping the head and body from the front lets the next call parse
                            // the following message.
                            this.packetBuffer.Remove(PacketHead.Length + length);

                            return msg;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("PacketParser.TryParseMessage error: " + ex.Message);
                throw ex;
            }
            return null;
        }

        public void Clear()
        {
            this.packetBuffer.Clear();
        }
    }
}
