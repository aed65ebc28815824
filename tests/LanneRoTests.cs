/*
 * Each test starts the main app process, connects a Messager under its own app key and publishes
 * it the way window loading does, then dispatches a command through FactorInvoke. It checks the
 * Invoke messages that the main app printed, or the ApiResult that InteractiveAPI returned.
 * InvokeData waits for the printed line of one method and parses the payload that the helper sent.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LanneRo.API;
using LanneRo.Commom.Cache;
using LanneRo.Model.Entity;
using LanneRo.ReqAPI;
using MessageChannel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The helper's commands through FactorInvoke, as MainWindow dispatches them, against
    /// stubs/MainApp.
    /// </summary>
    public class LanneRoTests
    {
        /// <summary>
        /// Connects and publishes the messager as MainWindow's Window_Loaded does.
        /// </summary>
        static void Load(string appKey)
        {
            // Connect blocks until Connected is raised, for up to 20 seconds, so both objects
            // below are built on a live connection.
            Messager messager = new MessageEvents().Connect(appKey);
            DictCache.GetInstance().interactiveAPI = new InteractiveAPI(messager);
            DictCache.GetInstance().messager = messager;
        }

        /// <summary>
        /// The data of the Invoke call for method that the stand-in printed.
        /// </summary>
        static JToken InvokeData(MainAppProcess mainApp, string appKey, string method)
        {
            // The main app prints each message it receives as "<appkey> <json>". For "VoicesTest",
            // the JSON therefore starts at index 11 (ten characters plus the space), which is what
            // Substring(appKey.Length + 1) skips.
            string line = mainApp.WaitFor(l => l.StartsWith(appKey + " {") && l.Contains("\"method\":\"" + method + "\""));
            return JObject.Parse(line.Substring(appKey.Length + 1))["data"]["data"];
        }

        [Fact]
        public void GetSpeechPlaysSendsTheInstalledVoices()
        {
            using (MainAppProcess mainApp = new MainAppProcess())
            {
                Load("VoicesTest");

                FactorInvoke.Invoke("SpeechAPI.GetSpeechPlays", new JObject());

                JToken data = InvokeData(mainApp, "VoicesTest", "SpeechAPI.GetSpeechPlays");
                // The reply must list the voice under its listed name, with underscores kept,
                // inside a "result" array.
                Assert.Contains("English_(America)", data["result"].Values<string>());
            }
        }

        [Fact]
        public void SpeakTextRepliesOnlyWhenSpeechHasEnded()
        {
            using (MainAppProcess mainApp = new MainAppProcess())
            {
                Load("SpeakTest");

                // The voice is named as GetSpeechPlays lists it; speed and volumn travel as plain
                // JSON fields.
                FactorInvoke.Invoke("SpeechAPI.SpeakText", JObject.Parse("{text:'hello',playerName:'English_(America)',speed:1.5,volumn:80}"));

                // WaitFor allows up to 20 seconds, so the Invoke may arrive only after speaking
                // has finished.
                Assert.Equal("{\"data\":true}", InvokeData(mainApp, "SpeakTest", "SpeechAPI.SpeakText").ToString(Formatting.None));
                // After half a second, exactly one SpeakText Invoke must have been printed, so a
                // second reply to the same command fails the test.
                Thread.Sleep(500);
                Assert.Equal(1, mainApp.Count(l => l.Contains("\"method\":\"SpeechAPI.SpeakText\"")));
            }
        }

        [Fact]
        public async Task NotifyPlayEndedReachesTheMainApp()
        {
            using (MainAppProcess mainApp = new MainAppProcess())
            {
                Load("SoundTest");

                // The main app answers "soundAPI.notifyPlayEnded" without any prior Notify and
                // returns the call's data as compact JSON text.
                ApiResult result = await DictCache.GetInstance().interactiveAPI.NotifyPlayEnded("sound-1", true);

                Assert.True(result.success);
                Assert.Equal("{\"uuid\":\"sound-1\",\"error\":true}", result.data);
            }
        }

        [Fact]
        public void CommandWithoutMethodThrows()
        {
            // No main app is started: a command name without a method part must throw
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => FactorInvoke.Invoke("SpeechAPI", new JObject()));
        }
    }
}
