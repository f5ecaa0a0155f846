namespace GalriVia.FFmpeg
{
    /// <summary>
    /// Where the ffmpeg executable is found; a bare name is looked up on PATH.
    /// </summary>
    public static class FFmpegConfig
    {
        public static string FFmpegPath { get; set; } = "ffmpeg";
    }
}
