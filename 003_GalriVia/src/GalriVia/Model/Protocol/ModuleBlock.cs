/*
 * Module record whose identity is its Id: GetHashCode returns the Id and Equals compares Ids,
 * ignoring Name, Alias and ProcessName.
 */
namespace GalriVia.Model.Protocol
{
    public class ModuleBlock
    {
        //唯一值
        public int Id { get; set; }
        //名称
        public string Name { get; set; }
        //别名
        public string Alias { get; set; }
        //主进程名称
        public string ProcessName { get; set; }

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
            // This is an exact runtime-type check, so a subclass instance never equals a plain
            // ModuleBlock, even with the same Id.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            return (obj as ModuleBlock).GetHashCode() == GetHashCode();
        }
    }
}
