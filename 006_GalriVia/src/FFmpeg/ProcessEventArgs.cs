/*
 * Carries a System.Diagnostics.Process as event data, given to the constructor or assigned later
 * through Process.
 */
using System;

namespace GalriVia.FFmpeg
{
    public class ProcessEventArgs : EventArgs
    {
        public System.Diagnostics.Process Process { get; set; }

        public ProcessEventArgs()
        {

        }

        public ProcessEventArgs(System.Diagnostics.Process process)
        {
            this.Process = process;
        }
    }
}
