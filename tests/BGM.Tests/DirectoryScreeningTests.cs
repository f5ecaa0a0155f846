using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GalriVia.IO;
using Xunit;

namespace BGM.Tests
{
    public class DirectoryScreeningTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a fresh root, so tests never share folders; Dispose removes it
        /// with everything below.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "bgm-screen-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Waits up to 10 s for completion, then 100 ms more so a second completion would show in
        /// the count.
        /// </summary>
        private static List<string> Run(DirectoryScreening screening, ConcurrentBag<string> reported)
        {
            int completions = 0;
            List<string> accepted = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                screening.OnScreening = d => reported.Add(d.Name);
                screening.OnScreeningCompleted = list =>
                {
                    // Sorted, so the comparison doesn't depend on the order the folders were
                    // screened in.
                    accepted = list.Select(d => d.Name).OrderBy(n => n).ToList();
                    Interlocked.Increment(ref completions);
                    done.Set();
                };
                screening.Start();
                Assert.True(done.Wait(10000));
                Thread.Sleep(100);
            }
            Assert.Equal(1, completions);
            return accepted;
        }

        [Fact]
        public void ReportsEachFolderAndCompletesOnceWithTheFoldersEveryHandlerAccepts()
        {
            foreach (string path in new[] { "a/a1/a1x", "b", "skip" })
                Directory.CreateDirectory(Path.Combine(root, path));
            DirectoryScreening screening = new DirectoryScreening(root);
            screening.AddScreening(path => !path.EndsWith("skip"));
            screening.AddScreening(path => !path.EndsWith("a1x"));
            ConcurrentBag<string> reported = new ConcurrentBag<string>();

            List<string> accepted = Run(screening, reported);

            // Every folder below root is reported, rejected ones too; root itself is not.
            Assert.Equal(new[] { "a", "a1", "a1x", "b", "skip" }, reported.OrderBy(n => n));
            // Root is accepted, while skip and a1x are not; a1 stays although its child was
            // rejected.
            Assert.Equal(new[] { "a", "a1", "b", Path.GetFileName(root) }.OrderBy(n => n), accepted);
        }

        [Fact]
        public void AFolderWithoutSubfoldersCompletesOnceWithItself()
        {
            Directory.CreateDirectory(root);
            ConcurrentBag<string> reported = new ConcurrentBag<string>();
            Assert.Equal(new[] { Path.GetFileName(root) }, Run(new DirectoryScreening(root), reported));
        }
    }
}
