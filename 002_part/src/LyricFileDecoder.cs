using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Decodes the player's lyric files: the header "krc1", then the rest XOR-ed with a 16-byte key,
/// which gives zlib-deflated UTF-8 text with CRLF lines.
/// </summary>
public class LyricFileDecoder
{
    // The key of the public file format, as open-source lyric tools document it.
    private static readonly byte[] key = new byte[16] { 0x40, 0x47, 0x61, 0x77, 0x5e, 0x32, 0x74, 0x47, 0x51, 0x36, 0x31, 0x2d, 0xce, 0xd2, 0x6e, 0x69 };

    /// <summary>
    /// Returns the lyric text, or "" for a file that is not in this format. An
    /// UnauthorizedAccessException passes through to the caller.
    /// </summary>
    public string Decode(string path)
    {
        try
        {
            byte[] data = File.ReadAllBytes(path);
            if (data.Length < 4 || Encoding.ASCII.GetString(data, 0, 4) != "krc1")
            {
                return "";
            }

            for (int i = 4; i < data.Length; i++)
            {
                data[i] ^= key[(i - 4) % 16];
            }

            using (ZLibStream zlib = new ZLibStream(new MemoryStream(data, 4, data.Length - 4), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(zlib, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
        catch (UnauthorizedAccessException)
        {
            throw;
        }
        catch (Exception)
        {
            return "";
        }
    }
}
