/*
 * Converts numeric values to and from byte arrays with BitConverter, so the byte order is the
 * machine's own, and formats arrays for logging. Each method that turns bytes into a value reads
 * from index 0 and ignores any trailing bytes.
 */
using System;
using System.Linq;
using System.Text;

namespace GalriVia
{
    public class ByteUtils
    {
        public static byte[] LongToBytes(long value)
        {
            return BitConverter.GetBytes(value);
        }

        public static long BytesToLong(byte[] bytes)
        {
            return BitConverter.ToInt64(bytes, 0);
        }

        public static byte[] IntToBytes(int value)
        {
            return BitConverter.GetBytes(value);
        }

        public static int BytesToInt(byte[] bytes)
        {
            return BitConverter.ToInt32(bytes, 0);
        }


        public static byte[] Int16ToBytes(short value)
        {
            return BitConverter.GetBytes(value);
        }

        public static short BytesToInt16(byte[] bytes)
        {
            return BitConverter.ToInt16(bytes, 0);
        }

        public static byte[] ByteToBytes(byte value)
        {
            return new byte[] { value };
        }

        public static byte BytesToByte(byte[] bytes)
        {
            return bytes[0];
        }

        /// <summary>
        /// Null gives an empty string, an empty array gives "[]", and { 1, 2, 255 } gives "[1, 2,
        /// 255]".
        /// </summary>
        public static string Output(byte[] bytes)
        {
            if (bytes == null)
            {
                return "";
            }

            else
            {
                return string.Format("[{0}]", string.Join<byte>(", ", bytes));
            }


        }
    }
}
