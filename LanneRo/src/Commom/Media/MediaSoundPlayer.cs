/*
 * Plays a file with WPF's MediaPlayer, which is created and driven on the application dispatcher
 * thread. It reports the end through OnPlayEnded: false after normal completion, true on failure.
 */
using System;
using System.Windows.Media;

namespace LanneRo.Commom.Media
{
    public class MediaSoundPlayer : SoundPlayer
    {
        public override event Action<bool> OnPlayEnded;
        private MediaPlayer player = null;

        public MediaSoundPlayer()
        {
           System.Windows.Application.Current.Dispatcher.Invoke(() =>
           {
               player = new MediaPlayer();
               player.MediaEnded += Player_MediaEnded;
               player.MediaFailed += Player_MediaFailed;
           });
        }

        private void Player_MediaFailed(object sender, ExceptionEventArgs e)
        {
            // The player is closed before the handler runs, in both the failed case and the ended
            // case.
            player.Close();
            if(OnPlayEnded!= null)
            {
                OnPlayEnded(true);
            }
        }

        private void Player_MediaEnded(object sender, EventArgs e)
        {
            player.Close();
            if (OnPlayEnded != null)
            {
                OnPlayEnded(false);
            }
        }

        public override void Play(string fileName)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // Volumn on its 0–100 scale maps to MediaPlayer's 0.0–1.0 scale; for example, 40
                // becomes 0.4.
                player.Volume = (this.Volumn/100d);
                player.Open(new Uri(fileName, UriKind.RelativeOrAbsolute));
                player.Play(); 
            });
        }
    }
}
