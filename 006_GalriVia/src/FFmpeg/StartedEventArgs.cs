/*
 * Carries an FFmpegProcess as event data, given to the constructor or assigned later through
 * Process.
 */
using System;

namespace GalriVia.FFmpeg
{
    public class StartedEventArgs : EventArgs
    {
        public FFmpegProcess Process { get; set; }

        public StartedEventArgs()
        {

        }

        public StartedEventArgs(FFmpegProcess process)
        {
            this.Process = process;
        }
    }
}
