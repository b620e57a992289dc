using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.sftp.connector;

namespace WinSrv.sftp.connector.Service
{
    /// <summary>
    /// Keeps the fingerprints of the files already seen, by code and full path, in a text file:
    /// a line "code" + tab + code opens each bucket (so an empty bucket is kept), and each file is a
    /// line "file", write time ticks, length, hash and path, split by tabs.
    /// </summary>
    class FileStateStore
    {
        private readonly string fPath;

        public FileStateStore(string aPath)
        {
            fPath = aPath;
        }

        /// <summary>
        /// The buckets read from the file; empty when it is missing or cannot be read.
        /// </summary>
        public Dictionary<string, Dictionary<string, FileFingerprint>> Load()
        {
            var state = new Dictionary<string, Dictionary<string, FileFingerprint>>(StringComparer.OrdinalIgnoreCase);
            try
            {
                if (!File.Exists(fPath))
                {
                    return state;
                }

                Dictionary<string, FileFingerprint> bucket = null;
                foreach (string line in File.ReadAllLines(fPath))
                {
                    string[] fields = line.Split(new[] { '\t' }, 5);
                    if (fields[0] == "code" && fields.Length == 2)
                    {
                        bucket = new Dictionary<string, FileFingerprint>(StringComparer.OrdinalIgnoreCase);
                        state[fields[1]] = bucket;
                    }
                    else if (fields[0] == "file" && fields.Length == 5 && bucket != null)
                    {
                        bucket[fields[4]] = new FileFingerprint
                        {
                            LastWriteTimeUtc = new DateTime(long.Parse(fields[1]), DateTimeKind.Utc),
                            Length = long.Parse(fields[2]),
                            ContentHash = fields[3].Length > 0 ? fields[3] : null
                        };
                    }
                }
            }
            catch (Exception exception)
            {
                Logs.Emit(SftpEventId.ConfigurationLoadError, exception, $"Error while reading the state file '{fPath}'.");
                state.Clear();
            }
            return state;
        }

        public void Save(Dictionary<string, Dictionary<string, FileFingerprint>> aState)
        {
            try
            {
                var lines = new List<string>();
                foreach (KeyValuePair<string, Dictionary<string, FileFingerprint>> bucket in aState)
                {
                    lines.Add("code\t" + bucket.Key);
                    lines.AddRange(bucket.Value.Select(file => $"file\t{file.Value.LastWriteTimeUtc.Ticks}\t{file.Value.Length}\t{file.Value.ContentHash}\t{file.Key}"));
                }
                File.WriteAllLines(fPath, lines);
            }
            catch (Exception exception)
            {
                Logs.Emit(SftpEventId.ConfigurationSaveError, exception, $"Error while writing the state file '{fPath}'.");
            }
        }
    }
}
