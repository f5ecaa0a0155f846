/*
 * Provides byte-array extensions: one prefixes a payload with its 4-byte length, and the other
 * renders the bytes as hex text.
 */
using System;
using System.Linq;
using System.Text;

using System.IO;

namespace GalriVia.ClientIPC.PacketWrapper
{
    public static class PacketWrapper
    {
        public static byte[] GetPacket(this byte[] payload)
        {
            using (MemoryStream ms = new MemoryStream(payload.Length + 4))
            {
                // BitConverter uses the machine's byte order, which is little-endian on x86 and
                // x64, so a 3-byte payload yields 7 bytes starting 03 00 00 00.
                ms.Write(BitConverter.GetBytes(payload.Length), 0, 4);
                ms.Write(payload, 0, payload.Length);
                return ms.ToArray();
            }



        }


		public static String ToString(this byte[] packet)
		{
			StringBuilder sb = new StringBuilder();
			if (packet != null)
			{
				foreach (var b in packet)
				{
					// Each byte becomes text such as 0x0A followed by a space; a null array gives
					// an empty string.
					sb.Append(String.Format("0x{0:X2} ", b));
				}

			}

			return sb.ToString();


		}


    }
}
