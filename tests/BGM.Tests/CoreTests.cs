using System;
using System.IO;
using GalriVia;
using Xunit;

// Tests share process-wide state (Log.basePath, the web proxy, named blocks): run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BGM.Tests
{
    public class CoreTests
    {
        [Fact]
        public void Base64RoundTripsUtf8Text()
        {
            string encoded = Encrypt.ToBase64("歌词 lyric");
            Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("歌词 lyric")), encoded);
            Assert.Equal("歌词 lyric", Encrypt.FromBase64(encoded));
        }
    }
}
