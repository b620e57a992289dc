/*
 * Holds the fixed settings of the local SFTP test server and helpers that find the repository
 * root, its private key and fresh temporary folders.
 */
using System;
using System.IO;

namespace SftpConnector.Tests
{
    /// <summary>
    /// The local SFTP server that scripts/sftp-server.sh starts, and scratch folders for tests.
    /// </summary>
    internal static class TestServer
    {
        public const string Host = "127.0.0.1";
        public const string User = "sftptest";
        public const string Password = "sftptest-pass";
        public const string Folder = "upload";
        /// <summary>
        /// SFTP_PORT overrides the default 2222; a non-numeric value makes int.Parse throw.
        /// </summary>
        public static int Port => int.Parse(Environment.GetEnvironmentVariable("SFTP_PORT") ?? "2222");

        public static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // Walks up from the test binaries until it finds the folder holding the solution
                // file.
                while (!File.Exists(Path.Combine(dir.FullName, "SftpConnector.slnx")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static string PrivateKeyPath => Path.Combine(RepoRoot, ".sftp", "id_ed25519");

        public static string NewFolder()
        {
            // A new GUID per call keeps scratch folders from colliding.
            var path = Path.Combine(Path.GetTempPath(), "sftp-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
