using System;

namespace LanneRo.Commom.Media
{
    /// <summary>
    /// 声音播放器
    /// </summary>
    public abstract class SoundPlayer
    {
        /// <summary>
        /// 播放音频完成
        /// </summary>
        public abstract event Action<bool> OnPlayEnded;
        /// <summary>
        /// 获取播放器
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static SoundPlayer GetSoundPlayer(string name)
        {
            // Only the exact name "default" selects MediaPlayer; every other name, including null,
            // falls back to NAudio.
            if (name == "default")
            {
                return new MediaSoundPlayer();
            }
            else
            {
                return new NAudioSoundPlayer();
            }
        }

        /// <summary>
        /// 播放音频
        /// </summary>
        /// <param name="fileName"></param>
        public abstract void Play(string fileName);
        /// <summary>
        /// Volume percentage from 0 to 100, read when Play starts.
        /// </summary>
        public int Volumn { get; set; }
    }
}
