/*
 * Drives an external ffmpeg executable through FFmpegProcess to read a video's duration, cut a
 * clip and save one frame. The constructor writes its path into the static
 * FFmpegConfig.FFmpegPath, so the most recently built analyzer sets the path for every process.
 * GetDuration runs synchronously on the shared ffmpeg field, while Cut and ExtractFrame only build
 * arguments and pass them to Analysis, which runs them on a background task and reports through a
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GalriVia.FFmpeg;
using System.Threading.Tasks;

namespace GalriVia
{
    /// <summary>
    /// FFmpeg分析工具
    /// </summary>
    public class FFmpegAnalyzer : IDisposable
    {
        public CompletedEventHandler Completed;
        private static CompletedEventHandler dg;
        // A bare name: found on PATH, and on Windows ".exe" is appended.
        private string path = "ffmpeg";
        private FFmpegProcess ffmpeg = new FFmpegProcess();
        public FFmpegAnalyzer(string path = null)
        {
            if (!string.IsNullOrEmpty(path))
            {
                this.path = path;
            }
            FFmpegConfig.FFmpegPath = this.path;
        }

        /// <summary>
        /// Returns whole seconds, or 0 when the run reports Success or the output has no Duration
        /// line; the output is parsed only after a run that did not report Success.
        /// </summary>
        public int GetDuration(string video)
        {
            string command = string.Format("-i {0}", Quote(video));
            CompletionStatus status = ffmpeg.RunFFmpeg(command);
            if (CompletionStatus.Success == status)
            {
                return 0;
            }
            // Only hours, minutes and seconds match, so fractions are dropped: "Duration:
            // 01:02:03.50" yields "01:02:03" and then 3723.
            string pattern = @"Duration: [0-9]{2}:[0-9]{2}:[0-9]{2}";
            Match match = Regex.Match(ffmpeg.Output, pattern);
            if (!match.Success)
            {
                return 0;
            }
            return ParseSeconds(match.Value.Replace("Duration: ", ""));
        }

        public void Cut(string video, string target, int start, int duration, Action<Boolean> action)
        {
            // Putting -ss before -i seeks in the input, streams are copied without re-encoding,
            // and -y overwrites an existing target.
            string command = string.Format("-ss {0} -t {1} -i {2} -c:v copy -c:a copy {3} -y", start, duration, Quote(video), Quote(target));
            Analysis(command, action);
        }

        public void ExtractFrame(string video, string target, int second, Action<Boolean> action)
        {
            string command = string.Format("-ss {0} -i {1} -y -f image2 -vframes 1 {2}", second, Quote(video), Quote(target));
            Analysis(command, action);
        }

        public void Analysis(string command, Action<Boolean> action)
        {
            // The action receives true only when the process reports Success, once: the handler
            // leaves the event so that a later run on this analyzer does not call it again. Each run
            // has its own process, so runs at the same time don't share its event or its Cancel.
            FFmpegProcess ffmpeg = new FFmpegProcess();
            CompletedEventHandler handler = null;
            handler = (sender, e) =>
            {
                ffmpeg.Completed -= handler;
                action(CompletionStatus.Success == e.Status);
            };
            ffmpeg.Completed += handler;

            // The task is not awaited, so Analysis returns at once and the action runs later from
            // the completion event.
            new TaskFactory().StartNew(() =>
            {
                ffmpeg.RunFFmpeg(command);
                ffmpeg.Cancel();
            });
        }

        [Obsolete]
        public void Analysis(IList<string> commands)
        {
            // Each call adds another handler to the shared field, so handlers pile up and every
            // completion prints its status once per call made so far.
            ffmpeg.Completed += (sender, e) =>
            {
                Console.WriteLine(e.Status.ToString());
            };

            new TaskFactory().StartNew(() =>
            {
                foreach (string command in commands)
                {
                    ffmpeg.RunFFmpeg(command);
                    ffmpeg.Cancel();
                }
            });
        }

        private static string Quote(string value)
        {
            // A null value becomes an empty quoted argument, and inner double quotes are escaped
            // with a backslash.
            if (value == null)
            {
                return "\"\"";
            }
            return "\"" + value.Replace("\"", "\\\"") + "\"";
        }

        private int ParseSeconds(string time)
        {
            string[] values = time.Split(':');
            // Anything other than three colon-separated parts gives 0, and a part that fails to
            // parse counts as 0; "00:01:30" gives 90.
            if (3 != values.Length)
            {
                return 0;
            }
            int hour = 0;
            int.TryParse(values[0], out hour);
            int minute = 0;
            int.TryParse(values[1], out minute);
            int second = 0;
            int.TryParse(values[2], out second);
            return hour * 3600 + minute * 60 + second;
        }
        /// <summary>
        /// Explicit implementation, reachable only through an IDisposable reference, and it
        /// releases nothing.
        /// </summary>
        void IDisposable.Dispose()
        {

        }
    }

}
