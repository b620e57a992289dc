/*
 * Checks the shared library from outside. It saves and loads the INI settings through
 * ConfigurationService, including how Load clamps and cleans values. It runs password and token
 * round trips through CryptoService, and folder checks, moves and listings through
 * DirectoryService. It also tests the retry schedule in ServiceConfig and the event log sink with
 * its extension method. Each test works in folders it takes from TestServer.NewFolder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Common.sftp.connector;
using Serilog;
using Xunit;

namespace SftpConnector.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Writes hand-made INI text and loads it, so tests see what Load makes of raw input rather
        /// than of Save's own output.
        /// </summary>
        private static Common.sftp.connector.Configuration SaveAndLoad(string ini)
        {
            var path = Path.Combine(TestServer.NewFolder(), "settings.ini");
            File.WriteAllText(path, ini);
            return new ConfigurationService(path).Load();
        }

        [Fact]
        public void Settings_are_saved_and_loaded_back()
        {
            var path = Path.Combine(TestServer.NewFolder(), "settings.ini");
            var service = new ConfigurationService(path);
            var config = service.LoadDefaults();
            config.SyncFrequency = 30;
            config.Agencies.Add(new AgencyConfiguration { Code = "A1", InputFolder = "/in", MoveProcessedFiles = true, ProcessedFilesFolder = "/done", SFtpHost = "h", SFtpPort = 2222, SFtpUsername = "u", SFtpPassword = "secret", SFtpFolder = "upload" });
            service.Save(config);

            var loaded = service.Load();
            Assert.Equal(30, loaded.SyncFrequency);
            var agency = Assert.Single(loaded.Agencies);
            // The logon type "normal" is never set in this test. It comes from
            // AgencyConfiguration's default and must survive the save and the load.
            Assert.Equal(("A1", "/in", true, "/done", "h", 2222, "normal", "u", "secret", "upload"),
                (agency.Code, agency.InputFolder, agency.MoveProcessedFiles, agency.ProcessedFilesFolder, agency.SFtpHost, agency.SFtpPort, agency.SFtpLogonType, agency.SFtpUsername, agency.SFtpPassword, agency.SFtpFolder));
        }

        [Fact]
        public void Load_normalises_logon_types_clamps_numbers_and_keeps_one_credential()
        {
            var config = SaveAndLoad(
                "sync.frequency = 0\nlogs.sync.frequency = 10\nlogs.sync.sftp.port = 70000\n" +
                "logs.sync.sftp.logon.type =  Private-Key \nlogs.sync.sftp.password = p\nlogs.sync.sftp.private.key = k\n" +
                "[AGENCY:X]\nsftp.logon.type = telnet\nsftp.password = p\nsftp.private.key = k\nsftp.port = 0\nmove.processed.files = true\n" +
                "[AGENCY:Y]\nsftp.logon.type = PRIVATE-KEY\nsftp.password = p\nsftp.private.key = k\n[OTHER]\nsftp.host = h\n");

            // The expected values trace the clamps: sync.frequency 0 rises to 1,
            // logs.sync.frequency 10 rises to 60, and port 70000 falls to 65535.
            Assert.Equal((1, 60, 65535), (config.SyncFrequency, config.LogsSyncFrequency, config.LogsSyncSFtpPort));
            // " Private-Key " is trimmed and lower-cased to "private-key". With that type the logs
            // password loads as an empty string while the key is kept.
            Assert.Equal(("private-key", "", "k"), (config.LogsSyncSFtpLogonType, config.LogsSyncSFtpPassword, config.LogsSyncSFtpPrivateKey));
            // Only [AGENCY:…] sections become agencies, in file order; the [OTHER] section and its
            // host are ignored.
            Assert.Equal(new[] { "X", "Y" }, config.Agencies.Select(a => a.Code));
            var x = config.Agencies[0];
            // For agency X, the unknown type telnet falls back to "normal", so the password stays
            // and the key becomes null. Port 0 rises to 1. move.processed.files = true still loads
            // as false here, where no processed folder is given.
            Assert.Equal(("normal", "p", null, 1, false), (x.SFtpLogonType, x.SFtpPassword, x.SFtpPrivateKey, x.SFtpPort, x.MoveProcessedFiles));
            var y = config.Agencies[1];
            // For agency Y, upper-case PRIVATE-KEY is matched, and the password is dropped as
            // null. The logs-level password above becomes "" instead.
            Assert.Equal(("private-key", null, "k"), (y.SFtpLogonType, y.SFtpPassword, y.SFtpPrivateKey));
        }

        [Fact]
        public void Sub_logs_follow_the_logs_switch()
        {
            var config = SaveAndLoad("logs.enabled = false\neventlogs.enabled = true\napp.logs.enabled = true\nerror.logs.enabled = true\nlogs.sync.enabled = true\n");
            // logs.enabled = false must turn every sub-switch off, even those set to true in the
            // same file.
            Assert.False(config.LogsEnabled || config.LogsEventLogEnabled || config.LogsAppEnabled || config.LogsErrorsEnabled || config.LogsSyncEnabled);
        }

        [Fact]
        public void Password_is_encrypted_and_decrypted()
        {
            var crypto = new CryptoService();
            var encrypted = crypto.EncryptPassword("p@ss wörd");
            Assert.NotEqual("p@ss wörd", encrypted);
            // Encrypting the same text twice must give different results, yet both must decrypt
            // back to the original.
            Assert.NotEqual(encrypted, crypto.EncryptPassword("p@ss wörd"));
            Assert.Equal("p@ss wörd", crypto.DecryptPassword(encrypted));
            Assert.Equal("token", crypto.DecryptToken(crypto.EncryptToken("token")));
        }

        [Fact]
        public void Decrypting_what_was_not_encrypted_gives_empty()
        {
            var crypto = new CryptoService();
            // Base64 that decodes to 64 zero bytes, and the too-short "AAAA", must both decrypt to
            // empty rather than throw. Empty input must also encrypt to empty.
            Assert.Equal(string.Empty, crypto.DecryptPassword(Convert.ToBase64String(new byte[64])));
            Assert.Equal(string.Empty, crypto.DecryptPassword("AAAA"));
            Assert.Equal(string.Empty, crypto.EncryptPassword(""));
        }

        [Fact]
        public void Folder_is_checked()
        {
            var directories = new DirectoryService();
            var folder = TestServer.NewFolder();
            // The write-access check must leave no file behind in the folder it tests.
            Assert.Equal(TestDirectoryResult.Good, directories.TestDirectory(folder, reqWriteAccess: true));
            Assert.Empty(Directory.GetFiles(folder));
            Assert.Equal(TestDirectoryResult.Error, directories.TestDirectory(Path.Combine(folder, "missing"), reqWriteAccess: false));
            // A missing folder and a null path both answer Error rather than throwing.
            Assert.Equal(TestDirectoryResult.Error, directories.TestDirectory(null, reqWriteAccess: false));
        }

        [Fact]
        public void File_moved_onto_a_taken_name_renames_the_one_there()
        {
            var source = TestServer.NewFolder();
            var target = Path.Combine(TestServer.NewFolder(), "archive", "2024");
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(target, "report.csv"), "old");
            File.WriteAllText(Path.Combine(source, "report.csv"), "new");

            new DirectoryService().MoveFile(new FileInfo(Path.Combine(source, "report.csv")), target);

            Assert.False(File.Exists(Path.Combine(source, "report.csv")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(target, "report.csv")));
            // The file already at the target is renamed to the pattern "report - *.csv", and the
            // moved file takes the original name.
            var renamed = Assert.Single(Directory.GetFiles(target, "report - *.csv"));
            Assert.Equal("old", File.ReadAllText(renamed));
        }

        [Fact]
        public void File_moved_into_a_missing_folder_creates_it()
        {
            var source = TestServer.NewFolder();
            var target = Path.Combine(TestServer.NewFolder(), "a", "b");
            File.WriteAllText(Path.Combine(source, "f.txt"), "x");
            new DirectoryService().MoveFile(new FileInfo(Path.Combine(source, "f.txt")), target);
            Assert.True(File.Exists(Path.Combine(target, "f.txt")));
        }

        [Fact]
        public void Listing_keeps_files_newer_than_the_date_oldest_first()
        {
            var folder = TestServer.NewFolder();
            var now = DateTime.UtcNow;
            foreach (var (name, age) in new[] { ("new.txt", 1), ("old.txt", 60), ("mid.txt", 5) })
            {
                var path = Path.Combine(folder, name);
                File.WriteAllText(path, name);
                // Both creation and write times are set, so the listing sees the same age
                // whichever of the two it reads.
                File.SetCreationTimeUtc(path, now.AddMinutes(-age));
                File.SetLastWriteTimeUtc(path, now.AddMinutes(-age));
            }
            var directories = new DirectoryService();
            // With the cutoff 10 minutes back, old.txt (60 minutes) is dropped, leaving mid.txt (5
            // minutes) then new.txt (1 minute), oldest first.
            Assert.Equal(new[] { "mid.txt", "new.txt" }, directories.List(folder, now.AddMinutes(-10)).Select(f => f.Name));
            Assert.Equal(new[] { "old.txt", "mid.txt", "new.txt" }, directories.ListAll(folder).Select(f => f.Name));
            // A missing folder must list as empty rather than throw.
            Assert.Empty(directories.ListAll(Path.Combine(folder, "missing")));
        }

        [Fact]
        public void Retry_waits_rise_and_then_hold()
        {
            Assert.Equal(0, ServiceConfig.RetryTimeout(0));
            var waits = Enumerable.Range(0, 8).Select(ServiceConfig.RetryTimeout).ToList();
            Assert.Equal(waits.OrderBy(w => w), waits);
            Assert.True(waits[1] > 0);
            // Indexes 6 and 7 both clamp to the last step: Math.Min(7, 5) = 5, which gives 900
            // seconds, so the waits hold from there.
            Assert.Equal(waits[6], waits[7]);
            Assert.True(waits[7] < 24 * 3600);
            Assert.Equal(new[] { "normal", "private-key" }, ServiceConfig.VALID_LOGON_TYPES);
        }

        [Fact]
        public void Event_is_written_to_the_event_log()
        {
            var folder = TestServer.NewFolder();
            // Under Mono this variable makes EventLog keep its entries as files in the given
            // folder, so the test needs no system event log.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            // A unique source name lets Single find only the entry written by this run.
            var source = "Tests " + Guid.NewGuid().ToString("N");
            using (var logger = new LoggerConfiguration().WriteTo.CustomEventLog(source: source, logName: "Application", autoCreateSource: true, outputTemplate: "{Message:lj}", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Information).CreateLogger())
            {
                logger.ForContext("EventID", 2003).Error("upload of {Name} failed", "a.txt");
                // Debug is below the sink's Information level, so no entry may appear for it. If
                // one did, Single would fail.
                logger.ForContext("EventID", 1000).Debug("below the level");
            }

            var entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Single(e => e.Source == source);
            // The template {Message:lj} renders the string property a.txt without quotes. The
            // event id 2003 comes back as InstanceId, a long, so it is compared as 2003L.
            Assert.Equal(("upload of a.txt failed", EventLogEntryType.Error, 2003L), (entry.Message, entry.EntryType, entry.InstanceId));
        }
    }
}
