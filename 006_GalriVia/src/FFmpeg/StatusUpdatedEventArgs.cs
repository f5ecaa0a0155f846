/*
 * Carries an FFmpegStatus as event data, given to the constructor or assigned later through
 * Status.
 */
using System;

namespace GalriVia.FFmpeg
{
    public class StatusUpdatedEventArgs : EventArgs
    {
        public FFmpegStatus Status { get; set; }

        public StatusUpdatedEventArgs()
        {

        }

        public StatusUpdatedEventArgs(FFmpegStatus status)
        {
            this.Status = status;
        }
    }
}
