using System.Collections.Generic;
using System.IO;

namespace GalriVia.IO.Tire
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// The folder tree with depth levels, the root being the first: the folders of the last
        /// level are leaves even when they have subfolders.
        /// </summary>
        public static DirectoryTire GetDirectorieTire(this DirectoryInfo directory, int depth)
        {
            DirectoryTire tire = new DirectoryTire();
            tire.Root = CreateNode(directory, depth - 1, tire);
            return tire;
        }

        private static DirectoryNode CreateNode(DirectoryInfo directory, int depth, DirectoryTire tire)
        {
            DirectoryNode node = new DirectoryNode(directory);
            if (depth > 0)
            {
                foreach (DirectoryInfo child in directory.GetDirectories())
                {
                    node.Children.Add(CreateNode(child, depth - 1, tire));
                    tire.NodeCount++;
                }
            }
            return node;
        }

        /// <summary>
        /// The subfolders down to depth levels below the folder (-1: all), the folder itself first
        /// when includeSelf.
        /// </summary>
        public static DirectoryInfo[] GetDirectories(this DirectoryInfo directory, int depth, bool includeSelf)
        {
            List<DirectoryInfo> directories = new List<DirectoryInfo>();
            if (includeSelf)
                directories.Add(directory);
            if (depth != 0)
            {
                foreach (DirectoryInfo child in directory.GetDirectories())
                    directories.AddRange(child.GetDirectories(depth - 1, true));
            }
            return directories.ToArray();
        }
    }
}
