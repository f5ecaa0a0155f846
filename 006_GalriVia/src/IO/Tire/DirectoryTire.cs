namespace GalriVia.IO.Tire
{
    /// <summary>
    /// A folder tree cut at a given depth; NodeCount counts the nodes below the root.
    /// </summary>
    public class DirectoryTire
    {
        public DirectoryNode Root { get; set; }

        public int NodeCount { get; set; }
    }
}
