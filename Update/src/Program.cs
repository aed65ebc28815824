/*
 * Applies a staged update: it gets an executable name, a staging folder and an install folder,
 * ends any running process of that name, copies the staged tree over the install folder, and
 * starts the executable from the install folder. The staging folder is deleted only when
 * copyFailed stays false through the whole copy; both Main and directoryCopy set it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Update {
    class Program {
        // Set when a staged file or folder could not be copied; the staging folder is then kept.
        static bool copyFailed = false;
        static void Main(string[] args) {
            String exeName = "";
            String sourceDirectory = "";
            String targetDirectory = "";
            // Arguments are used first; otherwise updateParam.ini beside this executable supplies
            // the same three values, separated by spaces. Because spaces split the values, paths
            // write them as {SPACE}, so C:\My{SPACE}App becomes C:\My App.
            if (args.Length == 3) {
                exeName = args[0];
                sourceDirectory = args[1].Replace("{SPACE}", " ");
                targetDirectory = args[2].Replace("{SPACE}", " ");
            } else {
                String paramCfgPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + @"\updateParam.ini";
                if (File.Exists(paramCfgPath)) {
                    String[] cfgs = File.ReadAllText(paramCfgPath, System.Text.Encoding.UTF8).Split(new String[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    // Any other count of values leaves exeName empty, so Main returns without
                    // doing anything.
                    if (cfgs.Length == 3) {
                        exeName = cfgs[0];
                        sourceDirectory = cfgs[1].Replace("{SPACE}", " ");
                        targetDirectory = cfgs[2].Replace("{SPACE}", " ");
                    }
                }
            }
            if (String.IsNullOrEmpty(exeName)) {
                return;
            }
            // Process names have no extension, so app.exe is looked up as app.
            Process[] process = Process.GetProcessesByName(exeName.Replace(".exe", ""));
            if (process != null && process.Length > 0) {
                foreach (Process p in process) {
                    p.Kill();
                }
            }
            // Short pause after the kills, before the running program's files are overwritten.
            Thread.Sleep(500);
            try {
                directoryCopy(sourceDirectory, targetDirectory);
            } catch {
                copyFailed = true;
            }
            if (!copyFailed) {
                Directory.Delete(sourceDirectory, true);
            }
            Process.Start(targetDirectory + "\\" + exeName);
        }
        public static void directoryCopy(String sourceDirectory, String targetDirectory) {
            // When either folder is missing, nothing is copied and no failure is recorded.
            if (Directory.Exists(sourceDirectory) && Directory.Exists(targetDirectory)) {
                DirectoryInfo sourceDirectoryInfo = new DirectoryInfo(sourceDirectory);
                foreach (FileInfo file in sourceDirectoryInfo.GetFiles()) {
                    try {
                        // Overwrites existing files; a file that cannot be copied is skipped, the
                        // rest still go on and the staging folder is kept for the next run.
                        File.Copy(sourceDirectory + "\\" + file.Name, targetDirectory + "\\" + file.Name, true);
                    } catch {
                        copyFailed = true;
                    }
                }
                foreach (DirectoryInfo directoryInfo in sourceDirectoryInfo.GetDirectories()) {
                    String subSource = directoryInfo.FullName;
                    String subTarget = targetDirectory + "\\" + directoryInfo.Name;
                    try {
                        // The subfolder is created before the recursive call, so that call passes
                        // its existence check; if creation fails, that subtree is skipped.
                        Directory.CreateDirectory(subTarget);
                    } catch {
                        copyFailed = true;
                    }
                    directoryCopy(subSource, subTarget);
                }
            }
        }
    }
}
