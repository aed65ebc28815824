// Stand-in for the outside assembly DotNetSpeech, the SAPI speech interop that no package registry
// serves: only what VoiceSpeech uses, handing the work to Debian's espeak-ng. The voices are the
// VoiceName column of "espeak-ng --voices"; Speak runs espeak-ng and waits for it to end.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DotNetSpeech
{
    public enum SpeechVoiceSpeakFlags
    {
        SVSFDefault = 0
    }

    public delegate void EndStreamHandler(int StreamNumber, object StreamPosition);

    public delegate void SentenceHandler(int StreamNumber, object StreamPosition, int CharacterPosition, int Length);

    public class SpObjectToken
    {
        private readonly string name;

        public SpObjectToken(string name)
        {
            this.name = name;
        }

        public string GetDescription(int Locale)
        {
            return name;
        }
    }

    public interface ISpeechObjectTokens
    {
        int Count { get; }

        SpObjectToken Item(int Index);
    }

    class SpObjectTokens : ISpeechObjectTokens
    {
        public List<SpObjectToken> tokens = new List<SpObjectToken>();

        public int Count { get { return tokens.Count; } }

        public SpObjectToken Item(int Index)
        {
            return tokens[Index];
        }
    }

    public class SpVoice
    {
        public event EndStreamHandler EndStream;
        public event SentenceHandler Sentence;

        private int streamNumber = 0;

        /// <summary>
        /// Null speaks with espeak-ng's default voice.
        /// </summary>
        public SpObjectToken Voice { get; set; }

        /// <summary>
        /// -10 to 10; 0 is espeak-ng's 175 words per minute, each step 15 more or fewer.
        /// </summary>
        public int Rate { get; set; }

        /// <summary>
        /// 0 to 100, passed as espeak-ng's amplitude.
        /// </summary>
        public int Volume { get; set; } = 100;

        /// <summary>
        /// Every installed voice; the two attribute filters are not applied.
        /// </summary>
        public ISpeechObjectTokens GetVoices(string RequiredAttributes, string OptionalAttributes)
        {
            SpObjectTokens voices = new SpObjectTokens();
            string[] lines = EspeakNg("--voices", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // The first line is the header "Pty Language Age/Gender VoiceName File Other Languages".
            for (int i = 1; i < lines.Length; i++)
            {
                string[] columns = lines[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                voices.tokens.Add(new SpObjectToken(columns[3]));
            }
            return voices;
        }

        /// <summary>
        /// Speaks the text to its end, raises EndStream and returns the stream number, 1 for the
        /// first call.
        /// </summary>
        public int Speak(string Text, SpeechVoiceSpeakFlags Flags)
        {
            int stream = ++streamNumber;
            Sentence?.Invoke(stream, 0, 0, Text.Length);
            string arguments = "-s " + (175 + Rate * 15) + " -a " + Volume;
            if (Voice != null)
            {
                // Voice names are listed with "_" for their spaces.
                arguments += " -v \"" + Voice.GetDescription(0).Replace('_', ' ') + "\"";
            }
            EspeakNg(arguments + " --stdin", Text);
            EndStream?.Invoke(stream, Text.Length);
            return stream;
        }

        private static string EspeakNg(string arguments, string input)
        {
            ProcessStartInfo info = new ProcessStartInfo("espeak-ng", arguments);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
