/*
 * Groups a display format string, its style items and a queue of style items; the constructor sets
 * only the queue and leaves the format and the item list null.
 */
using System.Collections.Generic;

namespace CalabashServiceModel.Danmu
{
    /// <summary>
    /// 弹幕的格式定义制定类
    /// </summary>
    public class ShowStyleList
    {
        /// <summary>
        /// 显示格式
        /// </summary>
        public string showStyleFormat;
        public List<ShowStyleItem> showStyleItems;

        public Queue<ShowStyleItem> list;

        public ShowStyleList(Queue<ShowStyleItem> list)
        {
            this.list = list;
        }

        public static string ToString()
        {
            return "";
        }

        public static ShowStyleList GetShowStyleList(BaseItem baseItem)
        {
            return null;
        }
    }
}
