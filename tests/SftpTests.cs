/*
 * Exercises SftpService directly against the local SFTP server: connection tests with password and
 * private-key logon, upload, listing and deletion, reconnecting after a disconnect, and an upload
 * that fails on bad credentials. Agency builds a fresh configuration per call. It fills only the
 * secret that matches the logon type and encrypts it with CryptoService.
 */
using System;
using System.IO;
using System.Linq;
using Common.sftp.connector;
using Xunit;

namespace SftpConnector.Tests
{
    public class SftpTests
    {
        private static AgencyConfiguration Agency(string logonType = "normal") => new AgencyConfiguration
        {
            Code = "T" + Guid.NewGuid().ToString("N"),
            SFtpHost = TestServer.Host,
            SFtpPort = TestServer.Port,
            SFtpUsername = TestServer.User,
            SFtpLogonType = logonType,
            SFtpPassword = logonType == "normal" ? new CryptoService().EncryptPassword(TestServer.Password) : null,
            SFtpPrivateKey = logonType == "private-key" ? new CryptoService().EncryptPassword(File.ReadAllText(TestServer.PrivateKeyPath)) : null,
            SFtpFolder = TestServer.Folder,
        };

        [Fact]
        public void Connection_is_tested_with_password_and_private_key()
        {
            var sftp = new SftpService();
            Assert.True(sftp.TestConnection(Agency()));
            Assert.True(sftp.TestConnection(Agency("private-key")));

            var wrong = Agency();
            wrong.SFtpPassword = new CryptoService().EncryptPassword("wrong");
            Assert.False(sftp.TestConnection(wrong));

            var missingFolder = Agency();
            missingFolder.SFtpFolder = "no-such-folder";
            // A remote folder that does not exist fails the connection test, not only a failed
            // login.
            Assert.False(sftp.TestConnection(missingFolder));

            var unknownType = Agency();
            // The logon type is matched case-sensitively: "Normal" is refused while "normal"
            // works.
            unknownType.SFtpLogonType = "Normal";
            Assert.False(sftp.TestConnection(unknownType));
        }

        [Fact]
        public void File_is_uploaded_listed_and_deleted()
        {
            var agency = Agency("private-key");
            // Naming the file after the agency code keeps it unique in the shared remote folder.
            var local = Path.Combine(TestServer.NewFolder(), agency.Code + ".xml");
            File.WriteAllText(local, "<a/>");
            var sftp = new SftpService();

            Assert.True(sftp.UploadFile(agency, new FileInfo(local)));
            Assert.Contains(agency.Code + ".xml", sftp.List(agency));

            // Files are deleted by bare name, relative to the agency's remote folder.
            sftp.DeleteFiles(agency, new[] { agency.Code + ".xml" });
            Assert.DoesNotContain(agency.Code + ".xml", sftp.List(agency));
        }

        [Fact]
        public void Upload_after_a_lost_connection_reconnects()
        {
            var agency = Agency();
            var local = Path.Combine(TestServer.NewFolder(), agency.Code + ".txt");
            File.WriteAllText(local, "x");
            var sftp = new SftpService();
            Assert.True(sftp.Connect(agency));
            sftp.Disconnect(agency);

            // After an explicit Disconnect, UploadFile connects again by itself.
            Assert.True(sftp.UploadFile(agency, new FileInfo(local)));
            sftp.DeleteFiles(agency, new[] { agency.Code + ".txt" });
        }

        [Fact]
        public void Upload_with_a_wrong_password_fails()
        {
            var agency = Agency();
            agency.SFtpPassword = new CryptoService().EncryptPassword("wrong");
            var local = Path.Combine(TestServer.NewFolder(), "f.txt");
            File.WriteAllText(local, "x");
            // A failed login comes back as false rather than as an exception.
            Assert.False(new SftpService().UploadFile(agency, new FileInfo(local)));
        }
    }
}
