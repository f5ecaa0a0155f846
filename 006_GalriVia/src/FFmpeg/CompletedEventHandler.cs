namespace GalriVia.FFmpeg
{
    /// <summary>
    /// Handler of FFmpegProcess.Completed.
    /// </summary>
    public delegate void CompletedEventHandler(object sender, CompletedEventArgs e);
}
