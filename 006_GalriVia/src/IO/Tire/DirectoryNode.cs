using System.Collections.Generic;
using System.IO;

namespace GalriVia.IO.Tire
{
    /// <summary>
    /// A folder of a DirectoryTire with its subfolders in the tire.
    /// </summary>
    public class DirectoryNode
    {
        public DirectoryInfo Directory { get; private set; }

        public IList<DirectoryNode> Children { get; } = new List<DirectoryNode>();

        public bool HasChild => Children.Count > 0;

        public DirectoryNode(DirectoryInfo directory)
        {
            this.Directory = directory;
        }
    }
}
