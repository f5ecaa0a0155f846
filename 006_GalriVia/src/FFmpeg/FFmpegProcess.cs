using System;
using System.ComponentModel;
using System.Diagnostics;

namespace GalriVia.FFmpeg
{
    /// <summary>
    /// Runs ffmpeg (FFmpegConfig.FFmpegPath) to the end and keeps what it wrote to its error stream.
    /// </summary>
    public class FFmpegProcess
    {
        private Process process;

        public event CompletedEventHandler Completed;

        /// <summary>
        /// The error stream of the last run, where ffmpeg writes its log and the input's details.
        /// </summary>
        public string Output { get; private set; } = "";

        public CompletionStatus RunFFmpeg(string args)
        {
            CompletionStatus status = CompletionStatus.Failed;
            ProcessStartInfo info = new ProcessStartInfo(FFmpegConfig.FFmpegPath, args);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            // ffmpeg reads keys from its input; a pipe keeps it off the console.
            info.RedirectStandardInput = true;
            info.RedirectStandardError = true;
            try
            {
                using (Process started = Process.Start(info))
                {
                    this.process = started;
                    this.Output = started.StandardError.ReadToEnd();
                    started.WaitForExit();
                    this.process = null;
                    if (started.ExitCode == 0)
                        status = CompletionStatus.Success;
                }
            }
            catch (Win32Exception ex)
            {
                // ffmpeg not found
                this.Output = ex.Message;
            }
            Completed?.Invoke(this, new CompletedEventArgs(status));
            return status;
        }

        /// <summary>
        /// Ends the running ffmpeg, if any.
        /// </summary>
        public void Cancel()
        {
            Process running = this.process;
            try
            {
                if (running != null)
                    running.Kill();
            }
            catch (InvalidOperationException)
            {
                // already ended
            }
        }
    }
}
