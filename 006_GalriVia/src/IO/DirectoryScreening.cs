/*
 * Walks a directory tree and collects every directory that passes all registered handlers. Start
 * builds a two-level tree off the calling thread, walks inner nodes in order and gives each leaf
 * its own task. Each finished branch or leaf bumps a shared counter, and completion fires once it
 * reaches the tree's node count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalriVia.IO.Tire;

namespace GalriVia.IO
{
    public class DirectoryScreening
    {
        private readonly DirectoryInfo _directory;

        /// <summary>
        /// All handlers must return true for a directory's full path for it to be kept.
        /// </summary>
        private readonly IList<DirectoryScreeningHandler> _screenings = new List<DirectoryScreeningHandler>();


        /// <summary>
        /// Several tasks add to this list, so every add locks it.
        /// </summary>
        private readonly IList<DirectoryInfo> _directories = new List<DirectoryInfo>();


        private int _current;
        /// <summary>
        /// Node count of the tree; completion is raised once the shared counter reaches it.
        /// </summary>
        private int _total;

        public Action<DirectoryInfo> OnScreening;
        public Action<IList<DirectoryInfo>> OnScreeningCompleted;

        public DirectoryScreening(string directory)
        {
            _directory = new DirectoryInfo(directory);
        }

        public void AddScreening(DirectoryScreeningHandler handler)
        {
            if (handler != null)
                _screenings.Add(handler);
        }

        public void Start()
        {
            new TaskFactory().StartNew(() =>
            {
                DirectoryTire tire = _directory.GetDirectorieTire(2);
                _total = tire.NodeCount;
                Screening(tire.Root);
            });
        }

        private void Screening(DirectoryNode node)
        {
            // Inner children are recursed on this thread and counted afterwards, while leaf
            // children go to tasks that count themselves when done.
            if (node.HasChild)
            {
                ScreeningSelf(node.Directory);
                foreach (DirectoryNode directoryNode in node.Children)
                {
                    if (directoryNode.HasChild)
                    {
                        Screening(directoryNode);
                        Check();
                    }
                    else
                        ScreeningAsync(directoryNode.Directory);
                }
            }
            else
                ScreeningAsync(node.Directory);
        }

        private void Screening(DirectoryInfo directoryInfo)
        {
            try
            {
                DirectoryInfo[] directorys = directoryInfo.GetDirectories(-1, true);
                foreach (DirectoryInfo subDirectoryInfo in directorys)
                {
                    if (OnScreening != null)
                        OnScreening(subDirectoryInfo);
                    ScreeningSelf(subDirectoryInfo);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so ScreeningAsync still calls Check and
                // the count still advances.
                ConsoleBLL.LogError(ex);
            }
        }

        private void ScreeningAsync(DirectoryInfo directoryInfo)
        {
            new TaskFactory().StartNew(() =>
            {
                Screening(directoryInfo);
                Check();
            });
        }

        private void ScreeningSelf(DirectoryInfo directoryInfo)
        {
            bool accepted = true;
            foreach (DirectoryScreeningHandler screening in _screenings)
                accepted = accepted && screening(directoryInfo.FullName);
            if (accepted)
            {
                lock (_directories)
                    _directories.Add(directoryInfo);
            }
        }

        private void Check()
        {
            // Leaf tasks finish concurrently, so the increment is atomic; with _total 5, calls
            // that get 5 or higher raise completion.
            int current = Interlocked.Increment(ref _current);
            ConsoleBLL.WriteLine(string.Format("{0}/{1}", current, _total), ConsoleColor.Red);
            if (current >= _total)
            {
                if (OnScreeningCompleted != null)
                    OnScreeningCompleted(_directories);
            }
        }
    }
}
