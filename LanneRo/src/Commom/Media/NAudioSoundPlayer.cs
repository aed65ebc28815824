using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using System;
using System.Threading.Tasks;

namespace LanneRo.Commom.Media
{
    public class NAudioSoundPlayer : SoundPlayer
    {
        private AudioFileReader _reader;
        private VolumeSampleProvider _volumeProvider;
        private WaveOutEvent player = null;
        public override event Action<bool> OnPlayEnded;

        /// <summary>
        /// Returns at once; a pool thread polls every 200 ms until playback stops, then raises
        /// OnPlayEnded before the reader and device are disposed.
        /// </summary>
        public override void Play(string fileName)
        {
            // Played on a pool thread, so the dispatcher that runs the command is not blocked.
            Task.Run(() =>
            {
                using (var reader = new MediaFoundationReader(fileName))
                {
                    using (var player = new WaveOutEvent())
                    {
                        this.player = player;

                        // 初始化播放设备
                        player.Init(reader);
                        // 开始播放
                        player.Volume = (this.Volumn /100f);
                        player.Play();

                        // 保持程序运行直到播放结束
                        try
                        {
                            while (player.PlaybackState == PlaybackState.Playing)
                            {
                                System.Threading.Thread.Sleep(200);
                            }

                            if (OnPlayEnded != null)
                            {
                                OnPlayEnded.Invoke(false);
                            }

                        }
                        catch
                        {
                            if (OnPlayEnded != null)
                            {
                                OnPlayEnded(true);
                            }
                        }
                    }
                }
            });

        }

    }
}
