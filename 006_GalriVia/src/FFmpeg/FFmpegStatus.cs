namespace GalriVia.FFmpeg
{
    /// <summary>
    /// Progress of a running conversion, carried by StatusUpdatedEventArgs; nothing reads a member of it.
    /// </summary>
    public class FFmpegStatus
    {
    }
}
