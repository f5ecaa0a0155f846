/*
 * Holds a plugin's Id, Name and Alias; Equals and GetHashCode rest on Id alone, so two cells of
 * the same exact type with equal Ids are equal whatever their Name or Alias.
 */
namespace GalriVia.Model.Protocol
{
    public class PluginCell
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Alias { get; set; }

        public override int GetHashCode()
        {
            return this.Id;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            return (obj as PluginCell).GetHashCode() == this.GetHashCode();
        }
    }
}
