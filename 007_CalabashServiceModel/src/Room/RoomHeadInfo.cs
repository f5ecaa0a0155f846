/*
 * Room head entry with an id, an original image link and a name; id always starts as an empty
 * string, and GetIdInt converts it to a non-negative integer.
 */
namespace CalabashServiceModel.Room
{
    /// <summary>
    /// 房间头信息
    /// </summary>
    public class RoomHeadInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public string id;
        /// <summary>
        /// 原始头像链接
        /// </summary>
        public string oriUrl;
        /// <summary>
        /// 用户昵称
        /// </summary>
        public string name;


        public RoomHeadInfo(string name = "", string oriUrl = "")
        {
            this.id = "";
            this.name = name;
            this.oriUrl = oriUrl;
        }

        public int GetIdInt()
        {
            int idInt = -1;
            // Non-numeric, overflowing or negative ids all give -1, so "42" yields 42 while "-5"
            // and "abc" yield -1.
            if (int.TryParse(this.id, out idInt) && idInt >= 0)
            {
                return idInt;
            }
            return -1;
        }
    }
}
