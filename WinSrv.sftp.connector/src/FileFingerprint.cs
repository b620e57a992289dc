using System;
using System.IO;
using System.Security.Cryptography;

namespace WinSrv.sftp.connector.Service
{
    /// <summary>
    /// What is known of a file's content: its last write time, length and SHA-256 hash.
    /// </summary>
    class FileFingerprint
    {
        public enum ChangeVerdict
        {
            Unchanged,
            MetadataOnly,
            Changed,
            Unknown
        }

        public DateTime LastWriteTimeUtc { get; set; }
        public long Length { get; set; }
        public string ContentHash { get; set; }

        public FileFingerprint()
        { }

        public FileFingerprint(FileInfo aFile)
        {
            LastWriteTimeUtc = aFile.LastWriteTimeUtc;
            Length = aFile.Length;
            ContentHash = TryComputeHashHex(aFile);
        }

        /// <summary>
        /// The hex SHA-256 of the file's content, or null when it cannot be read.
        /// </summary>
        public static string TryComputeHashHex(FileInfo aFile)
        {
            try
            {
                using (var stream = new FileStream(aFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var sha256 = SHA256.Create())
                {
                    return BitConverter.ToString(sha256.ComputeHash(stream)).Replace("-", string.Empty);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unchanged when length and last write time are as before; otherwise the content is
        /// hashed: Changed when there is no previous fingerprint or the hash differs, MetadataOnly
        /// when only the time moved. Unknown, with no fingerprint, when the file cannot be read.
        /// </summary>
        public static ChangeVerdict Classify(FileInfo aFile, FileFingerprint aPrevious, out FileFingerprint aCurrent)
        {
            aCurrent = null;
            var current = new FileFingerprint();
            try
            {
                current.LastWriteTimeUtc = aFile.LastWriteTimeUtc;
                current.Length = aFile.Length;
            }
            catch
            {
                return ChangeVerdict.Unknown;
            }

            if (aPrevious != null && current.Length == aPrevious.Length && current.LastWriteTimeUtc == aPrevious.LastWriteTimeUtc)
            {
                current.ContentHash = aPrevious.ContentHash;
                aCurrent = current;
                return ChangeVerdict.Unchanged;
            }

            current.ContentHash = TryComputeHashHex(aFile);
            if (current.ContentHash == null)
            {
                return ChangeVerdict.Unknown;
            }

            aCurrent = current;
            return aPrevious != null && string.Equals(current.ContentHash, aPrevious.ContentHash, StringComparison.OrdinalIgnoreCase)
                ? ChangeVerdict.MetadataOnly
                : ChangeVerdict.Changed;
        }
    }
}
