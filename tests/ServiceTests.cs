/*
 * Runs the built service end to end against the local SFTP server. Each test writes an .ini with
 * Ini: top-level keys set a one-second sync pass and a logs folder beside the input folder, then
 * one agency section follows. The test starts the service through ServiceDriver and watches files
 * appear or vanish on the server's disk, in the input folder, the archive or the logs. Covered are
 * upload with archiving, pause and continue, state kept across restarts, retry after a failed
 * upload, the disabled switch and upload of the service's own logs.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Common.sftp.connector;
using Xunit;

namespace SftpConnector.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// The password is stored encrypted with CryptoService, as the service reads it. The
        /// archive keys are written only when an archive folder is given, and extra lands among the
        /// top-level keys before the agency section.
        /// </summary>
        private static string Ini(string code, string remote, string input, string archive = null, string extra = "") =>
            $"sync.frequency = 1\nlogs.path = {Path.Combine(input, "..", "logs")}\n{extra}" +
            $"[AGENCY:{code}]\nsftp.host = {TestServer.Host}\nsftp.port = {TestServer.Port}\nsftp.username = {TestServer.User}\n" +
            $"sftp.password = {new CryptoService().EncryptPassword(TestServer.Password)}\nsftp.folder = {remote}\ninput.folder = {input}\n" +
            (archive != null ? $"move.processed.files = True\nprocessed.files.folder = {archive}\n" : "");

        /// <summary>
        /// A fresh code per test, "S" plus 12 hex digits, keeps the agencies of different tests
        /// apart.
        /// </summary>
        private static string NewCode() => "S" + Guid.NewGuid().ToString("N").Substring(0, 12);

        [Fact]
        public void Uploads_moves_to_the_archive_and_answers_commands()
        {
            var (remote, remoteOnDisk) = ServiceDriver.NewRemoteFolder();
            var input = TestServer.NewFolder();
            var archive = Path.Combine(TestServer.NewFolder(), "archive");
            using (var service = new ServiceDriver(ServiceDriver.NewServiceFolder(Ini(NewCode(), remote, input, archive))))
            {
                File.WriteAllText(Path.Combine(input, "a.xml"), "<a/>");
                // The archive copy marks the end of the pass; by then the file must be on the
                // server and gone from the input folder.
                ServiceDriver.WaitFor(() => File.Exists(Path.Combine(archive, "a.xml")), 30);
                Assert.Equal("<a/>", File.ReadAllText(Path.Combine(remoteOnDisk, "a.xml")));
                Assert.False(File.Exists(Path.Combine(input, "a.xml")));

                service.Send("pause");
                ServiceDriver.WaitFor(() => service.Output.Contains("paused"), 10);
                // Three seconds is about three one-second passes, and while paused none of them
                // may take the new file.
                File.WriteAllText(Path.Combine(input, "a.xml"), "<b/>");
                Thread.Sleep(3000);
                Assert.True(File.Exists(Path.Combine(input, "a.xml")));

                service.Send("continue");
                ServiceDriver.WaitFor(() => !File.Exists(Path.Combine(input, "a.xml")), 30);
                Assert.Equal("<b/>", File.ReadAllText(Path.Combine(remoteOnDisk, "a.xml")));
                Assert.Equal("<b/>", File.ReadAllText(Path.Combine(archive, "a.xml")));
                // The second a.xml takes the plain name in the archive, and exactly one renamed
                // copy matching "a - *.xml" sits beside it.
                Assert.Single(Directory.GetFiles(archive, "a - *.xml"));

                // The service reports "shut down" on this other stop command.
                service.Stop("shutdown");
                Assert.Contains("shut down", service.Output);
            }
        }

        [Fact]
        public void Restart_does_not_send_again_what_was_sent_but_sends_a_rewritten_file()
        {
            var (remote, remoteOnDisk) = ServiceDriver.NewRemoteFolder();
            var input = TestServer.NewFolder();
            var folder = ServiceDriver.NewServiceFolder(Ini(NewCode(), remote, input));
            // A new agency starts from the time of its first start, so what was there before is not sent.
            File.WriteAllText(Path.Combine(input, "old.txt"), "old");
            // The write time is set a minute back so the file is older than the agency's first
            // start.
            File.SetLastWriteTimeUtc(Path.Combine(input, "old.txt"), DateTime.UtcNow.AddMinutes(-1));
            using (var service = new ServiceDriver(folder))
            {
                File.WriteAllText(Path.Combine(input, "a.txt"), "one");
                ServiceDriver.WaitFor(() => File.Exists(Path.Combine(remoteOnDisk, "a.txt")), 30);
                // The pass records the upload in its state file only after the file is on the server.
                var state = Path.Combine(folder, "sftp-connector.state");
                // Waiting for the path to appear in the state file, not only on the server, keeps
                // Stop from cutting in before the upload is recorded.
                ServiceDriver.WaitFor(() => File.Exists(state) && File.ReadAllText(state).Contains(Path.Combine(input, "a.txt")), 30);
                Assert.False(File.Exists(Path.Combine(remoteOnDisk, "old.txt")));
                service.Stop();
            }
            // Removing the remote copy makes any resend after the restart visible.
            File.Delete(Path.Combine(remoteOnDisk, "a.txt"));

            using (var service = new ServiceDriver(folder))
            {
                // Several passes run in four seconds, yet a.txt must not return, because the
                // restored state marks it as sent.
                Thread.Sleep(4000);
                Assert.False(File.Exists(Path.Combine(remoteOnDisk, "a.txt")));

                // New content changes the fingerprint, so the rewritten file counts as changed and
                // is sent again.
                File.WriteAllText(Path.Combine(input, "a.txt"), "two");
                ServiceDriver.WaitFor(() => File.Exists(Path.Combine(remoteOnDisk, "a.txt")) && File.ReadAllText(Path.Combine(remoteOnDisk, "a.txt")) == "two", 30);
                service.Stop();
            }
        }

        [Fact]
        public void Failed_upload_is_retried()
        {
            var (remote, remoteOnDisk) = ServiceDriver.NewRemoteFolder();
            var input = TestServer.NewFolder();
            // The agency targets a subfolder that does not exist yet, so uploads fail until it is
            // created.
            using (var service = new ServiceDriver(ServiceDriver.NewServiceFolder(Ini(NewCode(), remote + "/later", input))))
            {
                File.WriteAllText(Path.Combine(input, "a.txt"), "x");
                // The failure shows up as "Error while uploading 'a.txt'" in an errors-*.log under
                // the logs folder.
                ServiceDriver.WaitFor(() => Directory.GetFiles(Path.Combine(input, "..", "logs"), "errors-*.log").Any(f => File.ReadAllText(f).Contains("Error while uploading 'a.txt'")), 30);

                var later = Path.Combine(remoteOnDisk, "later");
                Directory.CreateDirectory(later);
                // Creating the folder and handing it to the SFTP user lets a later pass succeed;
                // 40 s leaves room for the retry.
                System.Diagnostics.Process.Start("chown", $"{TestServer.User} {later}").WaitForExit();
                ServiceDriver.WaitFor(() => File.Exists(Path.Combine(later, "a.txt")), 40);
                service.Stop();
            }
        }

        [Fact]
        public void Disabled_connector_does_nothing()
        {
            var (remote, remoteOnDisk) = ServiceDriver.NewRemoteFolder();
            var input = TestServer.NewFolder();
            // The disabled switch is a top-level key, passed through extra.
            using (var service = new ServiceDriver(ServiceDriver.NewServiceFolder(Ini(NewCode(), remote, input, extra: "disabled = True\n"))))
            {
                File.WriteAllText(Path.Combine(input, "a.txt"), "x");
                // Several one-second passes fit in four seconds, and none may upload anything.
                Thread.Sleep(4000);
                Assert.Empty(Directory.GetFiles(remoteOnDisk));
                service.Stop();
            }
        }
    }

    public class ServiceLogsTests
    {
        [Fact]
        public void Transfer_logs_are_uploaded_when_enabled()
        {
            var (remote, remoteOnDisk) = ServiceDriver.NewRemoteFolder();
            var input = TestServer.NewFolder();
            var code = "L" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // Logs sync has its own SFTP settings with private-key logon. The key file's text is
            // encrypted like a password.
            var logsSync = $"logs.sync.enabled = True\nlogs.sync.frequency = 60\nlogs.sync.sftp.host = {TestServer.Host}\nlogs.sync.sftp.port = {TestServer.Port}\n" +
                $"logs.sync.sftp.username = {TestServer.User}\nlogs.sync.sftp.logon.type = private-key\nlogs.sync.sftp.private.key = {new CryptoService().EncryptPassword(File.ReadAllText(TestServer.PrivateKeyPath))}\nlogs.sync.sftp.folder = {remote}\n";
            // The agency has only an input folder because the test is about logs sync, not agency
            // upload.
            var ini = $"sync.frequency = 1\nlogs.path = {Path.Combine(input, "..", "logs")}\n{logsSync}[AGENCY:{code}]\ninput.folder = {input}\n";
            using (var service = new ServiceDriver(ServiceDriver.NewServiceFolder(ini)))
            {
                // Waits up to 90 s for exactly one sftp-*.log on the server that already holds the
                // start message, so the upload must happen while the service runs, before Stop.
                ServiceDriver.WaitFor(() => Directory.GetFiles(remoteOnDisk, "sftp-*.log").Length == 1 &&
                    File.ReadAllText(Directory.GetFiles(remoteOnDisk, "sftp-*.log")[0]).Contains("Start command received"), 90);
                service.Stop();
            }
        }
    }
}
