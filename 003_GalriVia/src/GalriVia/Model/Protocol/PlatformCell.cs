/*
 * Platform record compared by Id alone: equal Ids mean equal cells and equal hashes, whatever Name
 * and Alias hold, and objects of another runtime type, subclasses included, never compare equal.
 */
namespace GalriVia.Model.Protocol
{
    //用于标识平台
    public class PlatformCell
    {
        //唯一值
        public int Id { get; set; }
        //名称
        public string Name { get; set; }
        //别名
        public string Alias { get; set; }

        public override int GetHashCode()
        {
            return Id;
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }

            return (obj as PlatformCell).GetHashCode() == GetHashCode();
        }
    }
}
