namespace GalriVia.FFmpeg
{
    /// <summary>
    /// Outcome of one ffmpeg run: Success when the process exits with code 0.
    /// </summary>
    public enum CompletionStatus
    {
        Success,
        Failed
    }
}
