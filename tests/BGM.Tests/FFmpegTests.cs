using System;
using System.IO;
using System.Threading;
using GalriVia;
using GalriVia.FFmpeg;
using Xunit;

namespace BGM.Tests
{
    public class FFmpegTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "bgm-ffmpeg-" + Guid.NewGuid().ToString("N"));
        private readonly string clip;

        public FFmpegTests()
        {
            Directory.CreateDirectory(folder);
            clip = Path.Combine(folder, "clip.mp4");
            // FFmpegPath is static. It is set here and in Dispose so a test that changes it can't
            // leak into the next one.
            FFmpegConfig.FFmpegPath = "ffmpeg";
            // a 2 s clip with picture and sound, made by ffmpeg itself
            Assert.Equal(CompletionStatus.Success, new FFmpegProcess().RunFFmpeg(
                "-v error -f lavfi -i testsrc=duration=2:size=160x120:rate=10 -f lavfi -i sine=duration=2 -c:v mpeg4 -c:a aac -y \"" + clip + "\""));
        }

        public void Dispose()
        {
            FFmpegConfig.FFmpegPath = "ffmpeg";
            Directory.Delete(folder, true);
        }

        [Fact]
        public void GetDurationReadsTheClipsSecondsWithTheDefaultPath()
        {
            Assert.Equal(2, new FFmpegAnalyzer().GetDuration(clip));
        }

        [Fact]
        public void ExtractFrameAndCutWriteTheirFilesAndEachCallsBackOnce()
        {
            FFmpegAnalyzer analyzer = new FFmpegAnalyzer();
            string frame = Path.Combine(folder, "frame.png"), cut = Path.Combine(folder, "cut.mp4");
            int frameCalls = 0, cutCalls = 0;
            bool frameOk = false, cutOk = false;
            // Each callback releases once, so each Wait consumes exactly one callback.
            using (SemaphoreSlim done = new SemaphoreSlim(0))
            {
                analyzer.ExtractFrame(clip, frame, 1, ok => { frameOk = ok; Interlocked.Increment(ref frameCalls); done.Release(); });
                Assert.True(done.Wait(10000));
                // A 1 s cut starting at 0; its duration is checked at the end.
                analyzer.Cut(clip, cut, 0, 1, ok => { cutOk = ok; Interlocked.Increment(ref cutCalls); done.Release(); });
                Assert.True(done.Wait(10000));
                Assert.True(frameOk && cutOk);
                // two runs at once on the same analyzer: each action gets its own run's result
                analyzer.ExtractFrame(Path.Combine(folder, "missing.mp4"), frame, 0, ok => { frameOk = ok; Interlocked.Increment(ref frameCalls); done.Release(); });
                analyzer.Cut(clip, cut, 0, 1, ok => { cutOk = ok; Interlocked.Increment(ref cutCalls); done.Release(); });
                // Two releases are needed; a missing or doubled callback shows up in the counts
                // below.
                Assert.True(done.Wait(10000) && done.Wait(10000));
            }
            Assert.False(frameOk);
            Assert.True(cutOk);
            Assert.Equal(2, frameCalls);
            Assert.Equal(2, cutCalls);
            // The frame written in the first round must survive the failed second extraction.
            Assert.True(new FileInfo(frame).Length > 0);
            Assert.Equal(1, new FFmpegAnalyzer().GetDuration(cut));
        }

        [Fact]
        public void AMissingFileOrFFmpegGivesZeroAndFalse()
        {
            string missing = Path.Combine(folder, "missing.mp4");
            // A missing input gives 0 rather than an exception.
            Assert.Equal(0, new FFmpegAnalyzer().GetDuration(missing));
            bool? result = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                new FFmpegAnalyzer().ExtractFrame(missing, Path.Combine(folder, "f.png"), 0, ok => { result = ok; done.Set(); });
                Assert.True(done.Wait(10000));
            }
            Assert.False(result);
            // A path argument that leads to no executable also gives 0.
            Assert.Equal(0, new FFmpegAnalyzer(Path.Combine(folder, "no-ffmpeg")).GetDuration(clip));
        }
    }
}
