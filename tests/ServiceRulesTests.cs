/*
 * Tests two service parts without starting the service. One is FileFingerprint.Classify, which
 * compares a file on disk with a stored fingerprint, returns a verdict and hands back a fresh
 * fingerprint. The other is FileStateStore, which saves per-bucket maps of path to fingerprint and
 * loads them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WinSrv.sftp.connector.Service;
using Xunit;
using Verdict = WinSrv.sftp.connector.Service.FileFingerprint.ChangeVerdict;

namespace SftpConnector.Tests
{
    public class ServiceRulesTests
    {
        [Fact]
        public void Classify_tells_content_changes_from_metadata_changes()
        {
            var path = Path.Combine(TestServer.NewFolder(), "a.txt");
            File.WriteAllText(path, "one");
            var time = DateTime.UtcNow.AddMinutes(-5);
            // An explicit write time lets the test compare exact values and later put the same
            // time on rewritten content.
            File.SetLastWriteTimeUtc(path, time);

            // With no stored fingerprint the file counts as changed, and the new fingerprint holds
            // its length, time and hash.
            Assert.Equal(Verdict.Changed, FileFingerprint.Classify(new FileInfo(path), null, out var first));
            Assert.Equal((3L, time), (first.Length, first.LastWriteTimeUtc));
            Assert.Equal(first.ContentHash, FileFingerprint.TryComputeHashHex(new FileInfo(path)));
            // 64 hex characters, so the hash is a 256-bit digest in hex.
            Assert.Equal(64, first.ContentHash.Length);

            Assert.Equal(Verdict.Unchanged, FileFingerprint.Classify(new FileInfo(path), first, out _));

            File.SetLastWriteTimeUtc(path, time.AddMinutes(1));
            // The stored hash is lowercased to show that hash comparison ignores case. Only the
            // write time differs, so the verdict is MetadataOnly and the returned fingerprint
            // carries the new time.
            var lowerCase = new FileFingerprint { LastWriteTimeUtc = first.LastWriteTimeUtc, Length = first.Length, ContentHash = first.ContentHash.ToLowerInvariant() };
            Assert.Equal(Verdict.MetadataOnly, FileFingerprint.Classify(new FileInfo(path), lowerCase, out var touched));
            Assert.Equal(time.AddMinutes(1), touched.LastWriteTimeUtc);

            File.WriteAllText(path, "three");
            // The time is the same as the stored one but the length and content differ, so a
            // matching time alone does not hide a real change.
            File.SetLastWriteTimeUtc(path, time.AddMinutes(1));
            Assert.Equal(Verdict.Changed, FileFingerprint.Classify(new FileInfo(path), touched, out _));

            File.Delete(path);
            // A deleted file gives Unknown and no fingerprint rather than Changed, and its hash is
            // null.
            Assert.Equal(Verdict.Unknown, FileFingerprint.Classify(new FileInfo(path), touched, out var gone));
            Assert.Null(gone);
            Assert.Null(FileFingerprint.TryComputeHashHex(new FileInfo(path)));
        }

        [Fact]
        public void State_file_keeps_fingerprints_and_empty_buckets()
        {
            var path = Path.Combine(TestServer.NewFolder(), "sftp-connector.state");
            var store = new FileStateStore(path);
            Assert.Empty(store.Load());

            // Milliseconds are included to check that the saved time keeps sub-second precision.
            var time = new DateTime(2026, 1, 2, 3, 4, 5, 678, DateTimeKind.Utc);
            store.Save(new Dictionary<string, Dictionary<string, FileFingerprint>>
            {
                ["A1"] = new Dictionary<string, FileFingerprint> { ["/in/a b.txt"] = new FileFingerprint { LastWriteTimeUtc = time, Length = 42, ContentHash = "ABC" }, ["/in/c.txt"] = new FileFingerprint { LastWriteTimeUtc = time } },
                ["SftpLogsSync"] = new Dictionary<string, FileFingerprint>(),
            });

            var loaded = new FileStateStore(path).Load();
            // Lookups in another case succeed, so bucket keys and file paths are matched
            // case-insensitively after loading. A bucket saved empty is still present.
            Assert.Empty(loaded["sftplogssync"]);
            var a = loaded["a1"]["/IN/A B.TXT"];
            Assert.Equal((time, 42L, "ABC"), (a.LastWriteTimeUtc, a.Length, a.ContentHash));
            // A fingerprint saved without a hash loads with a null hash.
            Assert.Null(loaded["A1"]["/in/c.txt"].ContentHash);

            // A file record with a non-numeric field makes Load return an empty map, dropping even
            // the A1 bucket declared on the line before.
            File.WriteAllText(path, "code\tA1\nfile\tnot-a-number\t1\t\t/x\n");
            Assert.Empty(new FileStateStore(path).Load());
        }
    }
}
