/*
 * Plays one audio file through a WaveOutEvent output device. The constructor creates the player,
 * opens the file with an AudioFileReader wrapped in a SampleChannel, and hands that channel to the
 * player. It then records the file's length in whole seconds. Play and Stop go straight to the
 * player, and its PlaybackStopped handler rewinds the reader. Dispose detaches that handler and
 * releases both the player and the reader.
 */
namespace GalriVia
{
    using NAudio.Wave;
    using NAudio.Wave.SampleProviders;
    using System;

    public class MP3Media
    {
        private AudioFileReader reader;
        public IWavePlayer wavePlayer;
        private Action<float> setVolumeDelegate;
        public int Duration;

        public MP3Media(string mediaPath)
        {
            if (this.wavePlayer == null)
            {
                this.CreatePlayer();
            }
            if (this.reader != null)
            {

                this.reader.Dispose();
                this.reader = null;
            }
           
            ISampleProvider provider = this.CreateInputStream(mediaPath);                                                        
            // Init must come after CreateInputStream, because the player pulls its samples from
            // the channel built over the reader. If opening the file throws, the exception leaves
            // the constructor before Init runs.
            this.wavePlayer.Init(provider);

            if (this.reader != null)
            {
                // TotalMinutes is truncated before the multiply, so 3:25.7 gives 3 * 60 + 25 =
                // 205. Hours are counted through TotalMinutes, so 1:02:05 gives 62 * 60 + 5 =
                // 3725.
                this.Duration = ((int)this.reader.TotalTime.TotalMinutes * 60) + this.reader.TotalTime.Seconds;

            }        
        }

        public void Play()
        {
            if (this.wavePlayer != null)
            {
                this.wavePlayer.Play();
            }
        }
        public void Stop()
        {
            if (this.wavePlayer != null)
            {
                this.wavePlayer.Stop();
            }
        }

        public void Dispose()
        {
            if (this.wavePlayer != null)
            {
                // The handler added in CreatePlayer is removed before the player it is attached to
                // is disposed.
                this.wavePlayer.PlaybackStopped -= new EventHandler<StoppedEventArgs>(this.wavePlayer_PlaybackStopped);
                this.wavePlayer.Dispose();
            }
            if (this.reader != null)
            {
                this.reader.Dispose();
                this.reader = null;
            }
        }

        private void wavePlayer_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            // Rewinds the reader, so that a later Play starts again from the beginning.
            if (this.reader != null)
            {
                this.reader.Position = 0L;
            }
        }

        private void CreatePlayer()
        {
            this.wavePlayer = new WaveOutEvent();
            this.wavePlayer.PlaybackStopped += new EventHandler<StoppedEventArgs>(this.wavePlayer_PlaybackStopped);
        }

        private ISampleProvider CreateInputStream(string fileName)
        {
            try
            {

                this.reader = new AudioFileReader(fileName);
                // Passing true makes the channel output stereo even when the file is mono.
                SampleChannel channel = new SampleChannel(this.reader, true);

                this.setVolumeDelegate = delegate(float volume)                 {
                    channel.Volume = volume;                    
                };
                return channel;
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("CreateInputStream: {0}{1}", Environment.NewLine, ex.StackTrace));
                // The caller gets the reader's exception.
                throw;
            }
        }
    }
}
