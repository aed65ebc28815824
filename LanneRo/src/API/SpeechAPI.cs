/*
 * Exposes text-to-speech over the message channel through one VoiceSpeech per SpeechAPI instance,
 * and FactorInvoke keeps that instance cached across commands.
 */
using MessageChannel;
using Newtonsoft.Json.Linq;
using LanneRo.Commom.Cache;
using LanneRo.Commom.Speech;
using System;

namespace LanneRo.API
{
    public class SpeechAPI
    {
        VoiceSpeech voiceSpeech = null;
        public SpeechAPI()
        {
            voiceSpeech = new VoiceSpeech();
        }

        /// <summary>
        /// 获取可用的播音器的名称列表
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public object GetSpeechPlays(JObject param)
        {
            return voiceSpeech.GetInstalledPlayers();
        }
        /// <summary>
        /// 播放文本
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public object SpeakText(JObject param)
        {
            var text = param["text"].ToString();
            var playName = param["playerName"].ToString();
            // speed is parsed as a double and matched against 0.5, 1 and 1.5 in SetPlayerParam;
            // volumn is passed on in the 0–100 range.
            var speed = double.Parse(param["speed"].ToString());
            var volumn = int.Parse(param["volumn"].ToString());

            voiceSpeech.SetPlayerParam(playName, speed, volumn);

            voiceSpeech.Speak(text,()=> {
                Console.WriteLine("播放结束");
                var messager = DictCache.GetInstance().messager;
                messager.InvokeAsync("SpeechAPI.SpeakText", new { data = true });
            });
            // Returning null makes FactorInvoke send no immediate reply; the end-of-speech
            // callback above sends { data = true } under the same command name instead.
            return null;
        }
    }
}
