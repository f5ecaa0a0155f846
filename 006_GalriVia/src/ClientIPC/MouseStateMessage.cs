/*
 * Three mouse state payloads, each with a fixed type tag and a millisecond stamp: pressed buttons
 * reusing PressedKeyInfo, scroll counts in an int array, and cursor location with speed.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GalriVia.ClientIPC
{
    public class MouseStatePressKeyMessage
    {
        public string MessageType = "MouseStatePressKeyMessage";
        public List<PressedKeyInfo> PressedKeysList = new System.Collections.Generic.List<PressedKeyInfo>();
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        public MouseStatePressKeyMessage(List<PressedKeyInfo> pressedKeysList, long timeStamp)
        {
            this.PressedKeysList = pressedKeysList;
            this.TimeStamp = timeStamp;
        }
    }

    public class MouseStateScrollMessage
    {
        public string MessageType = "MouseStateScrollMessage";
        /// <summary>
        /// The four-slot default is replaced by the constructor argument, whose length is not
        /// checked, so an array of any size, or null, is stored.
        /// </summary>
        public int[] ScrollCounts = new int[4];
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;

        public MouseStateScrollMessage(int[] scrollCounts, long timeStamp)
        {
            this.ScrollCounts = scrollCounts;
            this.TimeStamp = timeStamp;
        }
    }

    public class MouseStateMoveMessage
    {
        public string MessageType = "MouseStateMoveMessage";
        /// <summary>
        /// Point and SizeF are value types, so the constructor stores copies of the location and
        /// speed.
        /// </summary>
        public Point MouseLocation;
        public SizeF MouseSpeed;
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;
        public MouseStateMoveMessage(Point mouseLocation, SizeF mouseSpeed, long timeStamp)
        {
            this.MouseLocation = mouseLocation;
            this.MouseSpeed = mouseSpeed;
            this.TimeStamp = timeStamp;
        }
    }
}
