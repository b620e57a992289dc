/*
 * Launches the built service under mono in a scratch folder and drives it through its standard
 * input. NewServiceFolder copies the assemblies and config files from the repository's bin folder
 * and writes the .ini beside them. The constructor starts the process there, appends each stdout
 * line to a shared buffer under a lock, and blocks until the output contains "started". Tests send
 * commands with Send, end the process with Stop and poll any condition with WaitFor. Dispose kills
 * the process if it is still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace SftpConnector.Tests
{
    /// <summary>
    /// Runs the built service from a folder of its own, with its .ini there, as README starts it,
    /// and types the service manager's commands into it.
    /// </summary>
    internal sealed class ServiceDriver : IDisposable
    {
        private readonly Process fProcess;
        /// <summary>
        /// The process's output-reading thread fills this while tests read it, so every access
        /// locks on it.
        /// </summary>
        private readonly StringBuilder fOutput = new StringBuilder();

        public static string NewServiceFolder(string ini)
        {
            var folder = TestServer.NewFolder();
            foreach (var file in Directory.GetFiles(Path.Combine(TestServer.RepoRoot, "bin")))
            {
                // Only .dll, .exe and .config files are copied, and the suffix checks are
                // case-sensitive.
                if (file.EndsWith(".dll") || file.EndsWith(".exe") || file.EndsWith(".config"))
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            // The service reads this .ini name from its working folder.
            File.WriteAllText(Path.Combine(folder, "ELBETIA.sftp.connector.ini"), ini);
            return folder;
        }

        /// <summary>
        /// A fresh remote folder on the local SFTP server: its SFTP path and where it lies on disk.
        /// </summary>
        public static (string sftpPath, string onDisk) NewRemoteFolder()
        {
            var name = Guid.NewGuid().ToString("N");
            // The folder is created straight on the server's disk under the test user's home, and
            // chown then hands it to that user so the SFTP account can write into it.
            var onDisk = Path.Combine("/home", TestServer.User, TestServer.Folder, name);
            Directory.CreateDirectory(onDisk);
            // WaitForExit keeps the method from returning before the ownership change is done.
            Process.Start("chown", $"{TestServer.User} {onDisk}").WaitForExit();
            // The SFTP path is relative (upload/<guid>), while onDisk is the absolute local path
            // of the same folder.
            return (TestServer.Folder + "/" + name, onDisk);
        }

        public ServiceDriver(string folder)
        {
            fProcess = Process.Start(new ProcessStartInfo("mono", "WinSrv.sftp.connector.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            fProcess.OutputDataReceived += (sender, e) => { lock (fOutput) fOutput.AppendLine(e.Data); };
            fProcess.BeginOutputReadLine();
            // Blocks for up to 30 s until the output mentions "started", and throws
            // TimeoutException otherwise.
            WaitFor(() => Output.Contains("started"), 30);
        }

        public string Output { get { lock (fOutput) return fOutput.ToString(); } }

        public void Send(string command) => fProcess.StandardInput.WriteLine(command);

        public void Stop(string command = "stop")
        {
            Send(command);
            // Waits 30 s for the process to end; the exception carries all output so far to show
            // why it did not.
            if (!fProcess.WaitForExit(30000))
                throw new TimeoutException("the service did not end: " + Output);
        }

        public static void WaitFor(Func<bool> condition, int seconds)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            // The condition is checked before the deadline, so one that already holds returns at
            // once. A 30 s limit gives about 150 checks, one every 200 ms.
            while (!condition())
            {
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("condition not met in " + seconds + " s");
                Thread.Sleep(200);
            }
        }

        public void Dispose()
        {
            // Kill is called only on a process still running, since Kill on an exited process
            // throws.
            if (!fProcess.HasExited)
                fProcess.Kill();
            fProcess.Dispose();
        }
    }
}
