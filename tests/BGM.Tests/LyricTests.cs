using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

namespace BGM.Tests
{
    public class LyricTests
    {
        /// <summary>
        /// The mask XORed over the compressed body. It repeats every 16 bytes, so the array must
        /// stay 16 long to match the i % 16 below.
        /// </summary>
        static readonly byte[] Key = { 0x40, 0x47, 0x61, 0x77, 0x5e, 0x32, 0x74, 0x47, 0x51, 0x36, 0x31, 0x2d, 0xce, 0xd2, 0x6e, 0x69 };

        // The test's own encoder of the player's lyric file format.
        static void WriteLyricFile(string path, string text)
        {
            MemoryStream packed = new MemoryStream();
            // leaveOpen is true so packed outlives the zlib stream. Disposing the stream first
            // flushes its last block and checksum, which ToArray needs.
            using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                byte[] utf8 = Encoding.UTF8.GetBytes(text);
                zlib.Write(utf8, 0, utf8.Length);
            }
            byte[] body = packed.ToArray();
            // The key wraps: body[16] is XORed with Key[0] again.
            for (int i = 0; i < body.Length; i++) body[i] ^= Key[i % 16];
            // The four ASCII bytes "krc1" head the file unmasked; only the body after them is
            // XORed.
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes("krc1").Concat(body).ToArray());
        }

        static string TempDir()
        {
            // Each test gets a fresh folder, so parallel tests never share files.
            string dir = Path.Combine(Path.GetTempPath(), "bgm-lyric-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void LyricSourceReadsTheFileThatKuGouIniPointsAtAndShowsNoLineWithoutPosition()
        {
            string root = TempDir();
            // Environment variables are process-wide, so the old value is restored in finally for
            // other tests that read it.
            string saved = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            try
            {
                LyricSource source = new LyricSource();
                // The source is built before the variable changes, so the settings path has to be
                // looked up after construction, not in the constructor.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
                string lyricDir = Path.Combine(root, "歌词缓存");
                Directory.CreateDirectory(lyricDir);
                string ini = Path.Combine(root, "config", "KuGou8", "KuGou.ini");
                Directory.CreateDirectory(Path.GetDirectoryName(ini));
                // The settings file is GB2312 with CRLF lines, and the folder name holds Chinese
                // characters that must survive that encoding.
                File.WriteAllText(ini, "[Setting]\r\nLyricPath=" + lyricDir + "\r\n", Encoding.GetEncoding("gb2312"));

                string language = Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "{\"content\":[{\"lyricContent\":[[\"di yi\"],[\"di er\"]],\"type\":0},{\"lyricContent\":[[\"first\"],[\"second\"]],\"type\":1}]}"));
                // A second file whose name does not start with the title. Its [total:1] would show
                // if it were picked instead.
                WriteLyricFile(Path.Combine(lyricDir, "别的 - 歌-1.krc"), "[total:1]\r\n");
                // The text opens with a BOM and an [ar:] tag. Word timings such as <0,500,0> are
                // dropped, so the first line reads 第一行.
                WriteLyricFile(Path.Combine(lyricDir, "歌手 - 歌名-5f3a.krc"),
                    "\uFEFF[ar:歌手]\r\n[total:185000]\r\n[language:" + language + "]\r\n"
                    + "[1000,2500]<0,500,0>第一<500,2000,0>行\r\n[3500,2000]<0,2000,0>第二行\r\n");

                Assert.True(source.AttachToProcess(Environment.ProcessId));
                // Surrounding spaces are trimmed before the title becomes the song key.
                source.SetTitle(" 歌手 - 歌名 ");
                string translation = "x";
                double duration = -1, position = -1;
                // The attached process holds no player position, so the text is empty and position
                // stays -1.
                Assert.Equal("", source.GetTrackInfo(ref translation, ref duration, ref position));
                Assert.Equal(-1.0, position);

                // lyricFile is private and is read by reflection, so renaming the field breaks
                // this test.
                LyricSource.LyricFile file = (LyricSource.LyricFile)typeof(LyricSource)
                    .GetField("lyricFile", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(source);
                Assert.Equal("歌手 - 歌名", file.songKey);
                Assert.Equal(185000, file.totalDuration);
                Assert.Equal(new[] { "第一行", "第二行" }, file.Lines.ConvertAll(l => l.text));
                Assert.Equal(new[] { "first", "second" }, file.Translations.ConvertAll(t => t.text));

                // The player has exited: its id names no process any more.
                Process exited = Process.Start("true");
                exited.WaitForExit();
                source.AttachToProcess(exited.Id);
                // Position starts at 0, so the -1 below shows the call resets it.
                position = 0;
                Assert.Equal("", source.GetTrackInfo(ref translation, ref duration, ref position));
                Assert.Equal(-1.0, position);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void LyricFileTimesLinesAfterTheLanguageTagOnly()
        {
            string language = "[language:" + Convert.ToBase64String(Encoding.UTF8.GetBytes(
                "{\"content\":[{\"lyricContent\":[[\"one\"]],\"type\":0}]}")) + "]";

            // Without a [language:] tag no line is timed, but [total:] is still read.
            LyricSource.LyricFile untagged = new LyricSource.LyricFile("k", "[total:9000]\r\n[0,1000]a\r\n");
            Assert.Empty(untagged.Lines);
            Assert.Equal(9000, untagged.totalDuration);

            // The untimed "no time" line is skipped, and index counts timed lines only. endTime is
            // 1500 + 2000 = 3500.
            LyricSource.LyricFile file = new LyricSource.LyricFile("k", language + "\r\n[500,1000]a\r\nno time\r\n[1500,2000]b\r\n");
            Assert.Equal("one", file.Translations[0].text);
            Assert.Equal(2, file.Lines.Count);
            Assert.Equal(1, file.Lines[1].index);
            Assert.Equal(1500, file.Lines[1].startTime);
            Assert.Equal(3500, file.Lines[1].endTime);
            Assert.Equal(3500, file.totalDuration); // no [total:]: the last line's end
        }

        [Fact]
        public void DecoderGivesEmptyTextForABadFile()
        {
            string root = TempDir();
            try
            {
                string plain = Path.Combine(root, "plain.krc");
                // Plain LRC with no "krc1" head, decoded to "" rather than throwing.
                File.WriteAllText(plain, "[00:01.00]not encoded");
                string broken = Path.Combine(root, "broken.krc");
                // The head is present but the body is not zlib, which also gives "".
                File.WriteAllBytes(broken, Encoding.ASCII.GetBytes("krc1 garbage that is no zlib"));

                LyricFileDecoder decoder = new LyricFileDecoder();
                Assert.Equal("", decoder.Decode(plain));
                Assert.Equal("", decoder.Decode(broken));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void LyricLineFinderReadsTheLineForATimeFromAnLrcUrl()
        {
            int port = CoreTests.FreePort();
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // A thread of its own: the downloader's one-second timeout leaves no room to wait for a pool thread.
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Stop is called, and the thread ends there.
                    try { context = server.GetContext(); } catch { return; }
                    // Any path other than /song.lrc serves the second lyric.
                    byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/song.lrc"
                        ? "[ti:Song]\r\n[00:01.00]Hello[x-trans]你好\r\n[00:05.00]World[x-trans]世界\r\n[00:09.00]End\r\n[00:12.00]\r\n"
                        : "[ti:Other]\r\n[00:01.00][00:05.00]Hello\r\n[00:07]Seven at 10:30\r\n[00:09.50]Last[x-trans]最后\r\n");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            try
            {
                string url = "http://127.0.0.1:" + port + "/song.lrc";
                LyricLineFinder finder = new LyricLineFinder();
                string translation;
                // At 0.5 s the first timestamp has not been reached, so nothing shows.
                Assert.Equal("", finder.GetLyricAtTime(url, "0.5", out translation));
                Assert.Equal("Hello", finder.GetLyricAtTime(url, "1", out translation));
                Assert.Equal("你好", translation);
                Assert.Equal("World", finder.GetLyricAtTime(url, "6", out translation));
                Assert.Equal("世界", translation);
                // The last timestamps: fewer than three pieces follow them.
                Assert.Equal("End", finder.GetLyricAtTime(url, "9", out translation));
                // [00:12.00] carries empty text, so from 12 s on the result is empty.
                Assert.Equal("", finder.GetLyricAtTime(url, "12", out translation));
                Assert.Equal("", finder.GetLyricAtTime(url, "13", out translation));

                url = "http://127.0.0.1:" + port + "/other.lrc";
                // Between two stacked timestamps at the start.
                Assert.Equal("", finder.GetLyricAtTime(url, "3", out translation));
                // A timestamp with no fraction, and a clock time in the text.
                Assert.Equal("Seven at 10:30", finder.GetLyricAtTime(url, "7", out translation));
                // Past the last timestamp.
                Assert.Equal("Last", finder.GetLyricAtTime(url, "10", out translation));
                Assert.Equal("最后", translation);
                // CurrentCulture is per thread, and it is restored in finally so later code on
                // this thread keeps its culture.
                CultureInfo culture = CultureInfo.CurrentCulture;
                try
                {
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    Assert.Equal("Last", finder.GetLyricAtTime(url, "9.5", out translation));
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Exposes the protected FindPattern for plain byte arrays.
        /// </summary>
        class Scanner : ProcessMemoryScanner
        {
            public Scanner() : base(0) { }
            public IntPtr Find(string buffer, string pattern) => FindPattern(Encoding.ASCII.GetBytes(buffer), Encoding.ASCII.GetBytes(pattern));
        }

        [Fact]
        public void FindPatternGivesTheFirstOffsetAndMinusOneForNone()
        {
            Scanner scanner = new Scanner();
            Assert.Equal(new IntPtr(2), scanner.Find("xxABCAyyABCA", "ABCA"));
            // A partial match at 6 fails on its third byte. The scan must restart inside it to
            // find the match at 8.
            Assert.Equal(new IntPtr(8), scanner.Find("xABCxxABABCA", "ABCA"));
            // "ABCB" differs only in its last byte and is not a match.
            Assert.Equal(new IntPtr(-1), scanner.Find("xxABCByy", "ABCA"));
            // A match at offset 0 gives IntPtr.Zero, so zero means found and only -1 means none.
            Assert.Equal(IntPtr.Zero, scanner.Find("ABCAyy", "ABCA"));
        }
    }
}
