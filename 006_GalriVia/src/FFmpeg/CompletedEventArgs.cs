/*
 * Carries a CompletionStatus as event data, given to the constructor or set later through Status.
 */
using System;

namespace GalriVia.FFmpeg
{
    public class CompletedEventArgs : EventArgs
    {
        public CompletionStatus Status { get; set; }

        public CompletedEventArgs()
        {

        }

        public CompletedEventArgs(CompletionStatus status)
        {
            this.Status = status;
        }
    }
}
