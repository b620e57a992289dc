using System;
using System.IO;
using Common.sftp.connector;

namespace WinSrv.sftp.connector.Service
{
    /// <summary>
    /// A file in the upload queue, with its retry schedule and what was sent.
    /// </summary>
    class SftpFile
    {
        public AgencyConfiguration Agency { get; set; }
        public FileInfo LocalFileInfo { get; set; }
        public DateTime EnqueueTimeUtc { get; set; }
        public int RetryIndex { get; set; }
        public DateTime TimeUtcNextRetry { get; set; }
        public bool Uploaded { get; set; }
        public bool RemoveFromQueue { get; set; }
        public DateTime UploadedAtUtc { get; set; }
        public string UploadedContentHash { get; set; }
    }
}
