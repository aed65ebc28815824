using MessageChannel;
using Newtonsoft.Json.Linq;
using LanneRo.Commom.Cache;
using LanneRo.Commom.Media;

namespace LanneRo.API
{
    public class SoundAPI
    {
        public object PlaySound(JObject param)
        {
            var filePath = param["filePath"].ToString();
            var soundPlayerName = param["soundPlayer"].ToString();
            // All four keys are required; a non-integer volume throws before playback begins.
            var volumn = int.Parse(param["volumn"].ToString());
            string uuid = param["uuid"].ToString();
            // A new player is created per call, so concurrent sounds each notify the main app with
            // their own uuid.
            SoundPlayer  soundPlayer = SoundPlayer.GetSoundPlayer(soundPlayerName);
            soundPlayer.Volumn = volumn;
            soundPlayer.OnPlayEnded += (error) =>
            {
                DictCache.GetInstance().interactiveAPI.NotifyPlayEnded(uuid, error);
            };
            // Both players return at once, so the reply does not wait for the sound; its end comes
            // through NotifyPlayEnded.
            soundPlayer.Play(filePath);
            return new { data = true };
        }
    }
}
