// Stand-in for the main desktop app, a host program that is not part of this project: a WebSocket
// server on ws://localhost:27529/ that tells clients apart by their "appkey", prints what they
// send, answers their Invoke calls and sends them the Notify commands typed on standard input as
// "<appkey> <Class.Method> <json>". It stops at the end of its input.
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace MainApp
{
    class Program
    {
        static void Main(string[] args)
        {
            var server = new WebSocketServer("ws://localhost:27529");
            server.AddWebSocketService<Client>("/");
            server.Start();
            Console.WriteLine("listening on ws://localhost:27529/");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                Client client;
                if (parts.Length == 3 && Client.clients.TryGetValue(parts[0], out client))
                {
                    client.Notify(parts[1], parts[2]);
                }
                else
                {
                    Console.WriteLine("type <appkey> <Class.Method> <json> for a connected appkey");
                }
            }
            server.Stop();
        }
    }

    class Client : WebSocketBehavior
    {
        public static ConcurrentDictionary<string, Client> clients = new ConcurrentDictionary<string, Client>();
        // "appkey Class.Method" of every Notify sent, so the client's reply to it is answered.
        static ConcurrentDictionary<string, bool> notified = new ConcurrentDictionary<string, bool>();
        string appKey;

        protected override void OnOpen()
        {
            appKey = Context.QueryString["appkey"];
            clients[appKey] = this;
            Console.WriteLine(appKey + " connected");
        }

        public void Notify(string cmd, string json)
        {
            notified[appKey + " " + cmd] = true;
            Send(JsonConvert.SerializeObject(new { type = "Notify", cmd, data = json }));
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            Console.WriteLine(appKey + " " + e.Data);
            JObject msg = JObject.Parse(e.Data);
            if (msg["type"].ToString() != "Invoke")
            {
                return;
            }
            string method = msg["data"]["method"].ToString();
            object reply;
            if (method == "soundAPI.notifyPlayEnded" || notified.ContainsKey(appKey + " " + method))
            {
                var data = new { success = true, data = msg["data"]["data"].ToString(Formatting.None) };
                reply = new { type = "Invoke", requestId = msg["requestId"], data };
            }
            else
            {
                reply = new { type = "Invoke", requestId = msg["requestId"], data = (object)null, error = "unknown method " + method };
            }
            Send(JsonConvert.SerializeObject(reply));
        }
    }
}
