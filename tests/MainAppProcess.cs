using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MessageChannel;
using Xunit;

// The stand-in main app listens on one fixed port, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs stubs/MainApp under Mono as the README starts it, collects the lines it prints and
    /// types lines on its input; disposing ends its input, which stops it.
    /// </summary>
    class MainAppProcess : IDisposable
    {
        readonly Process process;
        readonly List<string> lines = new List<string>();

        public MainAppProcess()
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MainApp.exe"));
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            process.OutputDataReceived += (sender, e) =>
            {
                lock (lines)
                {
                    lines.Add(e.Data ?? "");
                    Monitor.PulseAll(lines);
                }
            };
            process.BeginOutputReadLine();
            WaitFor(line => line.StartsWith("listening"));
        }

        /// <summary>
        /// Types "appkey Class.Method json" once the stand-in has seen that app key connect.
        /// </summary>
        public void Type(string line)
        {
            WaitFor(l => l == line.Split(' ')[0] + " connected");
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
        }

        /// <summary>
        /// The first printed line that matches, waiting up to 20 seconds for it.
        /// </summary>
        public string WaitFor(Func<string, bool> match)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            lock (lines)
            {
                string found;
                while ((found = lines.FirstOrDefault(match)) == null && DateTime.Now < end)
                {
                    Monitor.Wait(lines, TimeSpan.FromMilliseconds(200));
                }
                Assert.True(found != null, "MainApp printed no such line:\n" + string.Join("\n", lines));
                return found;
            }
        }

        public int Count(Func<string, bool> match)
        {
            lock (lines)
            {
                return lines.Count(match);
            }
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            process.WaitForExit(10000);
        }
    }

    /// <summary>
    /// Records what a Messager raises.
    /// </summary>
    class MessageEvents : IMessageEvent
    {
        public readonly SemaphoreSlim connected = new SemaphoreSlim(0);
        public readonly SemaphoreSlim discounted = new SemaphoreSlim(0);
        public readonly BlockingCollection<string> notified = new BlockingCollection<string>();

        /// <summary>
        /// A Messager for the app key, once it has raised Connected.
        /// </summary>
        public Messager Connect(string appKey)
        {
            Messager messager = new Messager(appKey, this);
            Assert.True(connected.Wait(20000), appKey + " did not connect");
            return messager;
        }

        public void Connected()
        {
            connected.Release();
        }

        public void ConnectDiscount()
        {
            discounted.Release();
        }

        public void NotifyMessage(string cmd, string data)
        {
            notified.Add(cmd + " " + data);
        }
    }
}
