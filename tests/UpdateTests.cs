/*
 * Runs Update.exe under Mono on a fresh temporary tree for each test, since xUnit builds a new
 * instance per test and Dispose deletes the tree. The updater takes the program name, the staging
 * folder and the install folder, either on its command line or from updateParam.ini beside the
 * running executable. The tests check the copy into the install folder, removal of the staging
 * folder, stopping of a running App.exe, a restart from the install folder, and that a failed copy
 * leaves the staging folder for a later run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs Update.exe under Mono as a user does, on folders under a path with a space.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// The Guid keeps test trees apart. The space in the name checks that paths containing
        /// spaces survive argument passing.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "update test " + Guid.NewGuid());
        string Stage { get { return Path.Combine(root, "stage"); } }
        string Install { get { return Path.Combine(root, "install"); } }

        /// <summary>
        /// Staged: a.txt, sub/b.txt and an App.exe that writes started.txt beside itself; installed:
        /// an older a.txt.
        /// </summary>
        public UpdateTests()
        {
            Directory.CreateDirectory(Path.Combine(Stage, "sub"));
            Directory.CreateDirectory(Install);
            File.WriteAllText(Path.Combine(Stage, "a.txt"), "new");
            File.WriteAllText(Path.Combine(Stage, "sub", "b.txt"), "b");
            // App.exe is a shell script that creates started.txt in its own directory, so that
            // file appearing in Install shows the installed copy was started.
            File.WriteAllText(Path.Combine(Stage, "App.exe"), "#!/bin/sh\ntouch \"$(dirname \"$0\")/started.txt\"\n");
            // Without the execute bit, the script could not be started by the updater.
            Process.Start("chmod", "+x \"" + Path.Combine(Stage, "App.exe") + "\"").WaitForExit();
            File.WriteAllText(Path.Combine(Install, "a.txt"), "old");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        string Arguments()
        {
            // Spaces are written as {SPACE} so each path stays a single argument; "/tmp/update
            // test x/stage" becomes "/tmp/update{SPACE}test{SPACE}x/stage".
            return "App.exe " + Stage.Replace(" ", "{SPACE}") + " " + Install.Replace(" ", "{SPACE}");
        }

        static void RunUpdate(string mono, string arguments)
        {
            string updateExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update.exe");
            // Only Update.exe's path is quoted, because the test's base directory may contain
            // spaces; the arguments themselves hold none after encoding.
            ProcessStartInfo info = new ProcessStartInfo(mono, "\"" + updateExe + "\" " + arguments);
            info.UseShellExecute = false;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                // The run must exit with 0, including the run whose copy fails.
                Assert.Equal(0, process.ExitCode);
            }
        }

        /// <summary>
        /// A copy of the Mono runtime in its own folder: the updater looks for updateParam.ini
        /// beside the running executable, which under Mono is the runtime.
        /// </summary>
        string CopyRuntime()
        {
            string runtime = Directory.CreateDirectory(Path.Combine(root, "runtime")).FullName;
            // The runtime is copied under the name "mono", so its folder holds only that runtime
            // and any updateParam.ini a test writes.
            File.Copy("/usr/bin/mono-sgen", Path.Combine(runtime, "mono"));
            return Path.Combine(runtime, "mono");
        }

        void AssertUpdated()
        {
            Assert.Equal("new", File.ReadAllText(Path.Combine(Install, "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(Install, "sub", "b.txt")));
            Assert.False(Directory.Exists(Stage));
            // App.exe is started in the background, so this polls for started.txt up to 50 times
            // 200 ms, which is 10 seconds.
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(Install, "started.txt")); i++)
            {
                Thread.Sleep(200);
            }
            Assert.True(File.Exists(Path.Combine(Install, "started.txt")), "App.exe was not started from the install folder");
        }

        [Fact]
        public void ArgumentsStopTheProgramCopyDeleteStagingAndRestart()
        {
            // A copy of sleep running as App.exe for 300 seconds; the updater has to end it before
            // the test's five-second wait runs out.
            File.Copy("/bin/sleep", Path.Combine(Install, "App.exe"));
            Process running = Process.Start(new ProcessStartInfo(Path.Combine(Install, "App.exe"), "300") { UseShellExecute = false });

            RunUpdate("mono", Arguments());

            Assert.True(running.WaitForExit(5000), "the running App.exe was not stopped");
            AssertUpdated();
        }

        [Fact]
        public void AFailedCopyKeepsTheStagingForTheNextRun()
        {
            // A file of the install folder that a running process still holds cannot be replaced.
            File.Copy("/bin/sleep", Path.Combine(Install, "Helper"));
            File.WriteAllText(Path.Combine(Stage, "Helper"), "new");
            Process helper = Process.Start(new ProcessStartInfo(Path.Combine(Install, "Helper"), "300") { UseShellExecute = false });

            RunUpdate("mono", Arguments());
            // The helper is killed only after the first run, so the second run can replace the
            // file.
            helper.Kill();
            helper.WaitForExit();

            // The first run must keep the staging folder, with its Helper, for the second run to
            // finish the update.
            Assert.True(File.Exists(Path.Combine(Stage, "Helper")), "the staging folder was deleted after a failed copy");
            RunUpdate("mono", Arguments());
            AssertUpdated();
            Assert.Equal("new", File.ReadAllText(Path.Combine(Install, "Helper")));
        }

        [Fact]
        public void UpdateParamIniGivesTheArguments()
        {
            string mono = CopyRuntime();
            // The ini holds exactly the text that would otherwise be passed as arguments.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(mono), "updateParam.ini"), Arguments());

            // With an empty argument list, the ini beside the copied runtime is the only source of
            // the folders.
            RunUpdate(mono, "");

            AssertUpdated();
        }

        [Fact]
        public void NoArgumentsAndNoIniTouchNothing()
        {
            // A freshly copied runtime has no ini, and no arguments are given, so staged and
            // installed files must stay as they were.
            RunUpdate(CopyRuntime(), "");

            Assert.True(File.Exists(Path.Combine(Stage, "App.exe")));
            Assert.Equal("old", File.ReadAllText(Path.Combine(Install, "a.txt")));
        }
    }
}
