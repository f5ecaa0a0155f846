/*
 * Gathers received bytes in a growable array so that partial messages can be appended and later
 * consumed from the front. WriteBytes appends and grows the capacity to at least double when space
 * runs out, Remove drops bytes from the front, and Clear releases the array. Length counts the
 * valid bytes, while Data exposes the whole backing array, including any unused tail.
 */
using System;


namespace GalriVia.ClientIPC.PacketWrapper
{
    public class PacketBuffer
    {

        private byte[] packetBuffer; //报文缓冲块
        private int bufferLength;//缓冲区的有效长度
        private int capacity;//报文缓冲区容量

        public byte[] Data
        {
            get
            {
                return packetBuffer;
            }

        }

        public int Length
        {
            get
            {
                return bufferLength;
            }
        }

        public int Capacity
        {
            get
            {
                return capacity;
            }
        }

        /// <summary>
        /// Returns a copy of only the valid bytes, without the spare capacity that Data includes.
        /// </summary>
        public byte[] UnCompelete 
        {
            get
            {
                byte[] uncompelete = new byte[bufferLength];
                Buffer.BlockCopy(packetBuffer, 0, uncompelete, 0, bufferLength);
                return uncompelete;
            }
        
        }

        /// <summary>
        /// 构造器
        /// </summary>
        public PacketBuffer()
        {
            packetBuffer = null;
            capacity = 0;
            bufferLength = 0;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="data">数据内容</param>
        /// <param name="length">数据内容长度</param>
        public PacketBuffer(byte[] data, int length)
            : this()
        {
            packetBuffer = new byte[length];
            capacity = length;
            Buffer.BlockCopy(data, 0, packetBuffer, 0, length);
            bufferLength = length;
        }

        /// <summary>
        /// Example: with capacity 10, 8 bytes held and 5 more to write, the request is 13, which is
        /// under 20, so the buffer grows to 20; a request for 25 grows it to exactly 25.
        /// </summary>
        private void EnsureCapacity(int count)
        {
            if (count <= capacity)
            {
                return;
            }
            //2倍容量操作
            if (count < 2 * capacity)
            {
                count = 2 * capacity;
            }
            byte[] newBuffer = new byte[count];
            capacity = count;
            Buffer.BlockCopy(packetBuffer, 0, newBuffer, 0, bufferLength);
            packetBuffer = newBuffer;
        }


        public void WriteBytes(byte[] source, int offset, int count)
        {
            if (packetBuffer == null)
            {
                // The first write sizes the array to exactly that write, so EnsureCapacity below
                // returns without copying.
                packetBuffer = new byte[count];
                bufferLength = 0;
                capacity = count;
            }
            EnsureCapacity(bufferLength + count);
            Buffer.BlockCopy(source, offset, packetBuffer, bufferLength, count);
            bufferLength += count;
        }

        public void Remove(int length)
        {
            if (packetBuffer == null)
            {
                return;
            }

            // Removing as many bytes as are held, or more, empties the buffer but keeps the array
            // and its capacity.
            if (bufferLength <= length)
            {
                System.Array.Clear(packetBuffer, 0, bufferLength);
                this.bufferLength = 0;
                return;
            }
            else
            {
                // The new array has the old size, so Capacity is unchanged. For example, with 10
                // bytes held, Remove(4) moves bytes 4 to 9 to positions 0 to 5 and leaves Length
                // at 6.
                byte[] temp = new byte[packetBuffer.Length];
                Buffer.BlockCopy(packetBuffer, length, temp, 0, bufferLength - length);
                bufferLength -= length;
                packetBuffer = temp;
            }
        }

        public void Clear()
        {
            if (packetBuffer != null)
            {

                System.Array.Clear(packetBuffer, 0, bufferLength);
                packetBuffer = null;
                this.capacity = 0;
                this.bufferLength = 0;
            }
        }

    }
}
