/*
 * Wraps a SAPI SpVoice to list installed voices, choose one, set rate and volume, and speak text.
 * The callback given to Speak is stored in a field and run when the voice raises EndStream, so
 * each Speak call replaces the callback of the one before. SetPlayerParam has to run before Speak
 * for the chosen voice, rate and volume to apply to that text.
 */
using DotNetSpeech;
using System;
using System.Collections.Generic;

namespace LanneRo.Commom.Speech
{
    public class VoiceSpeech
    {

        /// <summary>
        /// Created with its end-of-speech and sentence events by the constructor.
        /// </summary>
        private SpVoice voice;

        /// <summary>
        /// Only the most recent callback is kept, and it is not cleared after it runs.
        /// </summary>
        private Action playEnded = null;

        public VoiceSpeech()
        {
            voice = new SpVoice();
            voice.EndStream += Voice_EndStream;
            voice.Sentence += Voice_Sentence;
        }
        private void Voice_EndStream(int StreamNumber, object StreamPosition)
        {
            if (this.playEnded != null)
            {
                playEnded();
            }
        }

        private void Voice_Sentence(int StreamNumber, object StreamPosition, int CharacterPosition, int Length)
        {

        }
        /// <summary>
        /// 获取当前已经安装的播音库
        /// </summary>
        /// <returns></returns>
        public List<string> GetInstalledPlayers()
        {
            // Returns an empty list rather than throwing when no SpVoice exists.
            if (voice == null)
            {
                return new List<string>();
            }
            List<string> players = new List<string>();
            ISpeechObjectTokens voices = this.voice.GetVoices(string.Empty, string.Empty);
            int count = voices.Count;
            for (int i = 0; i < count; i++)
            {
                // Voices are identified by their description text, the same string that
                // SetPlayerName and SetPlayerParam compare against.
                string voiceName = voices.Item(i).GetDescription(0);
                players.Add(voiceName);
            }
            return players;
        }
        public bool Speak(string text, Action playended)
        {
            if (voice == null)
            {
                return false;
            }
            // Stored before calling Speak so that the EndStream handler can find it.
            this.playEnded = playended;
            try
            {
                // True only when the value Speak returns equals 1; any exception from SAPI is
                // swallowed and reported as false.
                return this.voice.Speak(text, SpeechVoiceSpeakFlags.SVSFDefault) == 1;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Selects the first voice whose description equals name exactly (case-sensitive) and
        /// returns whether one was found.
        /// </summary>
        public bool SetPlayerName(string name)
        {
            ISpeechObjectTokens voices = this.voice.GetVoices(string.Empty, string.Empty);
            int count = voices.Count;
            bool find = false;
            for (int i = 0; i < count; i++)
            {
                string voiceName = voices.Item(i).GetDescription(0);
                if (voiceName.Equals(name))
                {
                    this.voice.Voice =  voices.Item(i);
                    find = true;
                    break;
                }
            }
            return find;
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="libName">播音库</param>
        /// <param name="speed">播放速度 0.5|1|1.5</param>
        /// <param name="volumn">音量0-100</param>
        /// <returns></returns>
        public bool SetPlayerParam(string libName,double? speed, double? volumn)
        {
            if(voice == null)
            {
                return false;
            }
            // If no description matches libName, the current voice stays selected and the method
            // still returns true.
            ISpeechObjectTokens voices = this.voice.GetVoices(string.Empty, string.Empty);
            int count = voices.Count;
            for (int i = 0; i < count; i++)
            {
                string voiceName = voices.Item(i).GetDescription(0);
                if (voiceName.Equals(libName))
                {
                    this.voice.Voice = voices.Item(i);
                    break;
                }
            }
            if (speed !=null)
            {
                 // Only 0.5, 1 and 1.5 are recognised, mapping to SAPI rates -5, 0 and 5. Any
                 // other speed leaves the rate unchanged, so 1.25 has no effect.
                 switch (speed.Value)
                   {
                    case 0.5:
                        this.voice.Rate = -5;
                        break;
                    case 1:
                        this.voice.Rate = 0;
                        break;
                    case 1.5:
                        this.voice.Rate = 5;
                        break;
                   }
            }
            if(volumn!= null)
            {
                // The cast drops the fractional part, so 70.9 sets volume 70.
                this.voice.Volume = (int)volumn.Value;
            }
            return true;
        }
    }
}
