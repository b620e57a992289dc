/*
 * Watches each configured agency's input folder and one log-sync folder, and uploads new or
 * changed files over SFTP, exposing Topshelf host commands to start, stop, pause, continue and
 * shut down. Two one-shot timers drive two parallel pipelines; each tick does the same steps: list
 * recent files, classify them against stored fingerprints, queue changed files with retry backoff,
 * upload the due ones, re-queue files that changed after upload, and drop entries queued for over
 * a day. Both pipelines share the KnownFiles fingerprint map, which is guarded by _knownFilesLock
 * and written to a state file after any tick that changed it. Per-agency high-water dates live in
 * the registry and only shape the fingerprint seeding done at startup. Every tick restarts its own
 * timer at the end, and only while the running flag is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Timers;
using Common.sftp.connector;
using Common.sftp.connector.Extensions;
using Microsoft.Win32;
using Topshelf;

namespace WinSrv.sftp.connector.Service
{
    /// <summary>
    /// Holds two independent pipelines, agency data and log sync. They share only the fingerprint
    /// state, the state store and the registry helpers. Each pipeline owns its own directory
    /// service, SFTP service, queue and first-scan flag. Each tick body locks its own directory
    /// service instance, so a data tick and a log tick can run at the same time and contend only on
    /// _knownFilesLock and lock(this).
    /// </summary>
    class WinService
    {
        /// <summary>
        /// Both timers are one-shot because AutoReset is false. Each tick handler restarts its own
        /// timer when it ends, so a slow tick never overlaps the next tick of the same kind.
        /// </summary>
        private Timer UploadTimer { get; set; }
        private Timer LogsSyncTimer { get; set; }
        private DirectoryService DataDirectory { get; set; }
        private SftpService DataSftp { get; set; }
        /// <summary>
        /// Per-agency high-water mark: the newest last-write time of any file uploaded
        /// successfully. It only moves forward and is mirrored to the registry. After the
        /// constructor it is only written; its startup value decides which existing files get
        /// seeded as already known.
        /// </summary>
        private Dictionary<string, DateTime> LastUpdateDateUtc { get; set; }
        /// <summary>
        /// Pending data uploads for all agencies. Entries are matched by full path without regard
        /// to case. An entry leaves the list once it is uploaded, once it is flagged
        /// RemoveFromQueue, or once it has been queued for more than one day.
        /// </summary>
        private List<SftpFile> FilesToUpload { get; set; } = new List<SftpFile>();
        private DirectoryService LogsSyncDirectory { get; set; }
        private SftpService LogsSyncSftp { get; set; }
        /// <summary>
        /// Log-sync counterpart of LastUpdateDateUtc, stored in the registry under the
        /// "SftpLogsSync" code.
        /// </summary>
        private DateTime LastLogsSyncUpdateDateUtc { get; set; }
        private List<SftpFile> LogsToUpload { get; set; } = new List<SftpFile>();
        /// <summary>
        /// Fingerprint buckets keyed by agency code plus "SftpLogsSync"; each bucket maps a full
        /// file path to the last fingerprint recorded for it. The map is loaded from the state file
        /// at construction and written back by PersistKnownFiles. Every helper that touches it
        /// locks _knownFilesLock, because both timer threads use it.
        /// </summary>
        private Dictionary<string, Dictionary<string, FileFingerprint>> KnownFiles { get; set; }
        private FileStateStore StateStore { get; set; }
        /// <summary>
        /// Guards KnownFiles and the bucket dictionaries inside it. DetectChanges,
        /// UpdateKnownFingerprint and PersistKnownFiles do their file reading, hashing or
        /// state-store writing outside this lock, and hold it only for the dictionary work.
        /// </summary>
        private readonly object _knownFilesLock = new object();
        /// <summary>
        /// Stays false until a tick body finishes without an exception. While it is false, the tick
        /// scans the whole seven-day retention window instead of the last 24 hours, so files
        /// changed while the service was not running are found on the first pass.
        /// </summary>
        private bool _initialDataScanComplete;
        private bool _initialLogsScanComplete;
        private ConfigurationService ConfigurationService { get; set; }
        /// <summary>
        /// Read and written only under lock(this). Tick handlers check it on entry and again before
        /// restarting their timer.
        /// </summary>
        private bool IsServiceRunning { get; set; }
        /// <summary>
        /// Builds all state and wires both tick handlers, but starts nothing; the timers run only
        /// after Start or Continue. KnownFiles must be loaded before BootstrapKnownFilesIfMissing
        /// runs, because that method adds a bucket only for codes the state file lacks.
        /// </summary>
        public WinService()
        {
            ConfigurationService = new ConfigurationService(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ELBETIA.sftp.connector.ini"));

            StateStore = new FileStateStore(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sftp-connector.state"));
            KnownFiles = StateStore.Load();

            DataDirectory = new DirectoryService();
            DataSftp = new SftpService();
		    LastUpdateDateUtc = new Dictionary<string, DateTime>();
            foreach (AgencyConfiguration Config in Configuration.Ini.Agencies)
            {
                // A missing or unreadable registry date makes the agency count as new. The current
                // time is used and saved, so if the state file also has no bucket, every file
                // already in the folder within the seven-day window is seeded as known and is not
                // uploaded.
                DateTime? SavedLastUpdateDateUtc = ReadSavedUpdateDateUtc(Config.Code);
                if (SavedLastUpdateDateUtc != null)
                {
                    LastUpdateDateUtc.Add(Config.Code, SavedLastUpdateDateUtc.Value);
                }
                else
                {
                    LastUpdateDateUtc.Add(Config.Code, DateTime.UtcNow);
                    SaveLastUpdateDateUtc(Config.Code, LastUpdateDateUtc[Config.Code]);
                }

                // Seeding happens only when the state file has no bucket for this code. An
                // existing bucket keeps its stored fingerprints, and the registry date then has no
                // effect.
                BootstrapKnownFilesIfMissing(Config.Code, Config.InputFolder, LastUpdateDateUtc[Config.Code]);
            }

		    try
		    {
                // A failure to create the folder is only logged, and construction goes on.
                if (!Directory.Exists(Configuration.Ini.LogsPath))
                {
                    Logs.LogWarning(SftpEventId.FolderDoesNotExist, $"Logs folder '{Configuration.Ini.LogsPath}' does not exist. Trying to create the logs folder.");
                    Directory.CreateDirectory(Configuration.Ini.LogsPath);
                    Logs.LogInfo(SftpEventId.FolderCreated, $"'{Configuration.Ini.LogsPath}' folder created successfully.");
                }
            }
		    catch (Exception ex)
		    {
                Logs.Emit(SftpEventId.FolderCreationError, ex, $"Error while trying to create the logs folder '{Configuration.Ini.LogsPath}'.");
            }

            LogsSyncDirectory = new DirectoryService();
            LogsSyncSftp = new SftpService();

		    try
		    {
                // This is the folder the log-sync tick lists and uploads from. As with the logs
                // folder, a creation failure is logged and does not stop construction.
                if (!Directory.Exists(Configuration.Ini.LogsSyncTempFolder))
                {
                    Logs.LogWarning(SftpEventId.FolderDoesNotExist, $"Logs sync folder '{Configuration.Ini.LogsSyncTempFolder}' does not exist. Trying to create the logs sync folder.");
                    Directory.CreateDirectory(Configuration.Ini.LogsSyncTempFolder);
                    Logs.LogInfo(SftpEventId.FolderCreated, $"'{Configuration.Ini.LogsSyncTempFolder}' folder created successfully.");
                }
            }
		    catch (Exception ex)
		    {
                Logs.Emit(SftpEventId.FolderCreationError, ex, $"Error while trying to create the logs sync folder '{Configuration.Ini.LogsSyncTempFolder}'.");
            }

            // Synthetic agency for the log pipeline, attached to every queued log file and passed
            // to LogsSyncSftp.UploadFile. Its Code repeats the "SftpLogsSync" literal, which is
            // also used below as bucket key and registry suffix. GetValidAgencyCodes lists the
            // same literal so the data tick does not prune the log bucket as an orphan.
            AgencyConfiguration LogConfig = new AgencyConfiguration
            {
                Code = "SftpLogsSync",
                InputFolder = Configuration.Ini.LogsSyncTempFolder,
                MoveProcessedFiles = false,
                ProcessedFilesFolder = string.Empty,
                SFtpHost = Configuration.Ini.LogsSyncSFtpHost,
                SFtpPort = Configuration.Ini.LogsSyncSFtpPort,
                SFtpLogonType = Configuration.Ini.LogsSyncSFtpLogonType,
                SFtpUsername = Configuration.Ini.LogsSyncSFtpUsername,
                SFtpPassword = Configuration.Ini.LogsSyncSFtpPassword,
                SFtpPrivateKey = Configuration.Ini.LogsSyncSFtpPrivateKey,
                SFtpFolder = Configuration.Ini.LogsSyncSFtpFolder
            };

            DateTime? LogsSavedLastUpdateDateUtc = ReadSavedUpdateDateUtc("SftpLogsSync");
            if (LogsSavedLastUpdateDateUtc != null)
            {
                LastLogsSyncUpdateDateUtc = LogsSavedLastUpdateDateUtc.Value;
            }
            else
            {
                LastLogsSyncUpdateDateUtc = DateTime.UtcNow;
                SaveLastUpdateDateUtc("SftpLogsSync", LastLogsSyncUpdateDateUtc);
            }

            BootstrapKnownFilesIfMissing("SftpLogsSync", Configuration.Ini.LogsSyncTempFolder, LastLogsSyncUpdateDateUtc);

            // The frequency is in seconds and is multiplied into milliseconds: a null
            // LogsSyncFrequency gives 300 * 1000 = 300 000 ms, or five minutes. The timer is
            // created even when log sync is disabled; Start and Continue decide whether it runs.
            LogsSyncTimer = new Timer(1000 * (Program.Config.LogsSyncFrequency ?? 300))
            {
                AutoReset = false
            };
            LogsSyncTimer.Elapsed += (sender, eventArgs) =>
            {
                // Returning here, and at the Disabled check below, skips the restart at the end of
                // the handler. The timer then stays stopped until Start or Continue starts it
                // again.
                lock (this)
                {
                    if (!IsServiceRunning)
                    {
                        return;
                    }
                }

                lock (Program.Config)
                {
                    if (Program.Config.Disabled)
                    {
                        return;
                    }
                }

                bool IsStateChanged = false;
                try
                {
                    lock (LogsSyncDirectory)
                    {
                        // On the first scan, scanCutoffUtc equals the retention cutoff, so every
                        // file written in the last seven days is classified. Later scans classify
                        // only files written in the last 24 hours. CurrentFiles still covers all
                        // seven days, so PruneKnownFiles keeps the fingerprints of files between
                        // one and seven days old.
                        DateTime retentionCutoffUtc = GetRetentionCutoffUtc();
                        DateTime scanCutoffUtc = _initialLogsScanComplete
                            ? GetRecurringScanCutoffUtc()
                            : retentionCutoffUtc;

                        // This pass covers every bucket, the data buckets included; both ticks
                        // call it.
                        if (PruneAgedOutFingerprints(retentionCutoffUtc))
                        {
                            IsStateChanged = true;
                        }

                        var CurrentFiles = ApplyAgeCutoff(LogsSyncDirectory.ListAll(Configuration.Ini.LogsSyncTempFolder), retentionCutoffUtc).ToList();
                        var ChangedFiles = CurrentFiles
                            .Where(f => f != null && f.LastWriteTimeUtc > scanCutoffUtc)
                            .ToList();
                        // Fingerprints for Changed and MetadataOnly files are stored before any
                        // upload. Only files with a Changed verdict come back as UnknownFiles to
                        // be queued.
                        var (UnknownFiles, ObservedFingerprints) = DetectChanges("SftpLogsSync", ChangedFiles);

                        if (ApplyFingerprints("SftpLogsSync", ObservedFingerprints))
                        {
                            IsStateChanged = true;
                        }

                        if (UnknownFiles.Any())
                        {
                            foreach (FileInfo logFile in UnknownFiles)
                            {
                                // A path already in the queue is not added twice. Its entry
                                // instead gets the fresh FileInfo and a reset retry state and
                                // enqueue time, which also restarts its one-day limit.
                                if (!LogsToUpload.Any(pf => pf.LocalFileInfo.FullName.Equals(logFile.FullName, StringComparison.OrdinalIgnoreCase)))
                                {
                                    DateTime utcNow;
                                    // RetryIndex starts at -1 so that the first failure's
                                    // pre-increment yields 0. The first attempt falls due
                                    // RetryTimeout(0) seconds after enqueueing, treated as seconds
                                    // by AddSeconds.
                                    LogsToUpload.Add(new SftpFile()
                                    {
                                        Agency = LogConfig,
                                        LocalFileInfo = logFile,
                                        EnqueueTimeUtc = utcNow = DateTime.UtcNow,
                                        RetryIndex = -1,
                                        TimeUtcNextRetry = utcNow.AddSeconds(ServiceConfig.RetryTimeout(0)),
                                        Uploaded = false,
                                        RemoveFromQueue = false,
                                        UploadedAtUtc = DateTime.MinValue
                                    });
                                }
                                else
                                {
                                    SftpFile PreviousLogFile = LogsToUpload.FirstOrDefault(f => f.LocalFileInfo.FullName.Equals(logFile.FullName, StringComparison.OrdinalIgnoreCase));
                                    if (PreviousLogFile != null)
                                    {
                                        PreviousLogFile.LocalFileInfo = logFile;
                                        PreviousLogFile.EnqueueTimeUtc = DateTime.UtcNow;
                                        PreviousLogFile.RetryIndex = -1;
                                        PreviousLogFile.TimeUtcNextRetry = DateTime.UtcNow.AddSeconds(ServiceConfig.RetryTimeout(0));
                                    }
                                }
                            }
                        }

                        if (LogsToUpload.Any())
                        {
                            DateTime utcNow = DateTime.UtcNow;
                            // DueLogFiles is a deferred LINQ query. Each enumeration (Any, the
                            // upload loop and the Uploaded pass below) re-runs the filter and the
                            // oldest-first sort over the list's current contents.
                            var DueLogFiles = LogsToUpload.Where(f => f.TimeUtcNextRetry <= utcNow)
                                                          .OrderBy(f => f.LocalFileInfo.GetLastModifiedUtcOrDefault());
                            if (DueLogFiles.Any())
                            {
                                foreach (SftpFile LogFile in DueLogFiles)
                                {
                                    try
                                    {
                                        // UploadedAtUtc gets the start time, not the finish time,
                                        // so a write that lands during the transfer still counts
                                        // as after the upload in WasModifiedAfterUpload.
                                        DateTime uploadStart = DateTime.UtcNow;
                                        FileInfo snapshotFile = null;
                                        DateTime? uploadedFileLastWriteUtc = null;

                                        // A new FileInfo reads the file's current state rather
                                        // than the values cached at scan time. If that read
                                        // throws, the queued FileInfo and its last known time are
                                        // used instead. The log pipeline tries this once; the data
                                        // pipeline retries.
                                        try
                                        {
                                            snapshotFile = new FileInfo(LogFile.LocalFileInfo.FullName);
                                            uploadedFileLastWriteUtc = snapshotFile.GetLastModifiedUtc();
                                        }
                                        catch
                                        {
                                            snapshotFile = LogFile.LocalFileInfo;
                                            uploadedFileLastWriteUtc = snapshotFile.TryGetLastModifiedUtc();
                                        }

                                        // This pre-upload hash becomes UploadedContentHash, the
                                        // baseline that WasModifiedAfterUpload compares the file
                                        // against.
                                        string preUploadHash = FileFingerprint.TryComputeHashHex(snapshotFile);

                                        LogFile.Uploaded = LogsSyncSftp.UploadFile(LogFile.Agency, LogFile.LocalFileInfo, true);
                                        if (LogFile.Uploaded)
                                        {
                                            LogFile.UploadedAtUtc = uploadStart;
                                            LogFile.UploadedContentHash = preUploadHash;
                                            if (snapshotFile != null && uploadedFileLastWriteUtc != null)
                                            {
                                                LogFile.LocalFileInfo = snapshotFile;
                                                // Records a fingerprint built from the uploaded
                                                // snapshot, so the next scan classifies the file
                                                // against what was sent.
                                                if (UpdateKnownFingerprint("SftpLogsSync", snapshotFile))
                                                {
                                                    IsStateChanged = true;
                                                }
                                            }
                                            // The mark only moves forward. For example, with 08:00
                                            // stored, uploading a file written at 09:15 saves
                                            // 09:15; a later upload of a file written at 07:30
                                            // leaves 09:15 in place.
                                            if (snapshotFile != null && uploadedFileLastWriteUtc != null &&
                                                uploadedFileLastWriteUtc.Value > LastLogsSyncUpdateDateUtc)
                                            {
                                                LastLogsSyncUpdateDateUtc = uploadedFileLastWriteUtc.Value;
                                                SaveLastUpdateDateUtc("SftpLogsSync", uploadedFileLastWriteUtc.Value);
                                            }
                                        }
                                        else
                                        {
                                            // Worked example: after the first failure RetryIndex
                                            // goes from -1 to 0 and the next try waits
                                            // RetryTimeout(0) seconds from this tick's utcNow.
                                            // After a second failure it waits RetryTimeout(1).
                                            LogFile.TimeUtcNextRetry = utcNow.AddSeconds(ServiceConfig.RetryTimeout(++LogFile.RetryIndex));
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        LogFile.TimeUtcNextRetry = utcNow.AddSeconds(ServiceConfig.RetryTimeout(++LogFile.RetryIndex));
                                        Logs.Emit(SftpEventId.FileUploadError, exception, $"Error processing {LogFile.LocalFileInfo.FullName} log file.");
                                    }
                                }

                                // An uploaded file whose content or timestamp changed after the
                                // upload started is reset to a fresh queue entry with Uploaded
                                // false. The RemoveAll below then keeps it for another upload.
                                foreach (SftpFile LogFile in DueLogFiles.Where(f => f.Uploaded))
                                {
                                    if (WasModifiedAfterUpload(LogFile, out FileInfo currentLogInfo))
                                    {
                                        if (currentLogInfo != null)
                                        {
                                            LogFile.LocalFileInfo = currentLogInfo;
                                        }
                                        LogFile.EnqueueTimeUtc = DateTime.UtcNow;
                                        LogFile.RetryIndex = -1;
                                        LogFile.TimeUtcNextRetry = DateTime.UtcNow.AddSeconds(ServiceConfig.RetryTimeout(0));
                                        LogFile.Uploaded = false;
                                        LogFile.UploadedAtUtc = DateTime.MinValue;
                                        LogFile.UploadedContentHash = null;
                                        if (currentLogInfo != null && UpdateKnownFingerprint("SftpLogsSync", currentLogInfo))
                                        {
                                            IsStateChanged = true;
                                        }
                                    }
                                }
                                // Failed entries stay in the queue for their next retry; only
                                // entries still marked Uploaded leave.
                                LogsToUpload.RemoveAll(f => f.Uploaded);
                            }

                            // Entries enqueued a day or more ago are dropped with a warning,
                            // however many retries they had; for example, an entry queued at 09:00
                            // and still pending at 09:05 the next day. Their bucket fingerprints
                            // are left in place.
                            DateTime yesterdayUtc = DateTime.UtcNow.AddDays(-1);
                            var OldLogFiles = LogsToUpload.Where(f => f.EnqueueTimeUtc <= yesterdayUtc).ToList();
                            if (OldLogFiles.Any())
                            {
                                foreach (SftpFile LogFile in OldLogFiles)
                                {
                                    Logs.LogWarning(SftpEventId.Warning, $"'{LogFile.LocalFileInfo.FullName}' log file was removed from the upload queue because it exceeded one day in the queue.");
                                }
                                LogsToUpload.RemoveAll(f => f.EnqueueTimeUtc <= yesterdayUtc);
                            }
                        }

                        // Runs over CurrentFiles, the seven-day listing, so fingerprints of files
                        // deleted or aged out of that listing are removed. An empty listing clears
                        // the whole bucket.
                        if (PruneKnownFiles("SftpLogsSync", CurrentFiles))
                        {
                            IsStateChanged = true;
                        }

                        // Set only when the body finishes without throwing, so an exception keeps
                        // the next tick on the seven-day window.
                        _initialLogsScanComplete = true;
                    }
                }
                catch (Exception exception)
                {
                    Logs.Emit(SftpEventId.TransferError, exception, $"Error processing log files for upload to sFTP servers.");
                }

                // Persisted outside the directory lock and only after a real change, so a quiet
                // tick does not rewrite the state file.
                if (IsStateChanged)
                {
                    PersistKnownFiles();
                }

                // Restarting under lock(this) pairs with Stop, Pause and Shutdown clearing the
                // flag under the same lock.
                lock (this)
                {
                    if (IsServiceRunning)
                    {
                        LogsSyncTimer.Start();
                    }
                }
            };

            // SyncFrequency is in seconds; a null value gives 10 * 1000 = 10 000 ms between the
            // end of one data tick and the start of the next.
            UploadTimer = new Timer(1000 * (Program.Config.SyncFrequency ?? 10))
            {
                AutoReset = false
            };
            UploadTimer.Elapsed += (sender, eventArgs) =>
            {
                lock (this)
                {
                    if (!IsServiceRunning)
                    {
                        return;
                    }
                }

                lock (Program.Config)
                {
                    if (Program.Config.Disabled)
                    {
                        return;
                    }
                }

                bool IsStateChanged = false;
                try
                {
                    lock (DataDirectory)
                    {
                        DateTime retentionCutoffUtc = GetRetentionCutoffUtc();
                        DateTime scanCutoffUtc = _initialDataScanComplete
                            ? GetRecurringScanCutoffUtc()
                            : retentionCutoffUtc;

                        if (PruneAgedOutFingerprints(retentionCutoffUtc))
                        {
                            IsStateChanged = true;
                        }

                        // Only the data tick removes buckets whose codes are no longer configured.
                        // Codes are compared without regard to case, and "SftpLogsSync" is always
                        // valid.
                        if (PruneUnknownAgencyBuckets(GetValidAgencyCodes()))
                        {
                            IsStateChanged = true;
                        }

                        foreach (AgencyConfiguration Config in Configuration.Ini.Agencies)
                        {
                            // Uses the same two windows as the log tick, applied per agency, with
                            // each agency's bucket keyed by its Code.
                            var CurrentFiles = ApplyAgeCutoff(DataDirectory.ListAll(Config.InputFolder), retentionCutoffUtc).ToList();
                            var ChangedFiles = CurrentFiles
                                .Where(f => f != null && f.LastWriteTimeUtc > scanCutoffUtc)
                                .ToList();
                            var (UnknownFiles, ObservedFingerprints) = DetectChanges(Config.Code, ChangedFiles);

                            if (ApplyFingerprints(Config.Code, ObservedFingerprints))
                            {
                                IsStateChanged = true;
                            }

                            if (UnknownFiles.Any())
                            {
                                foreach (FileInfo file in UnknownFiles)
                                {
                                    if (!FilesToUpload.Any(pf => pf.LocalFileInfo.FullName.Equals(file.FullName, StringComparison.OrdinalIgnoreCase)))
                                    {
                                        DateTime utcNow;
                                        FilesToUpload.Add(new SftpFile()
                                        {
                                            Agency = Config,
                                            LocalFileInfo = file,
                                            EnqueueTimeUtc = utcNow = DateTime.UtcNow,
                                            RetryIndex = -1,
                                            TimeUtcNextRetry = utcNow.AddSeconds(ServiceConfig.RetryTimeout(0)),
                                            Uploaded = false,
                                            RemoveFromQueue = false,
                                            UploadedAtUtc = DateTime.MinValue
                                        });
                                    }
                                    else
                                    {
                                        SftpFile PreviousFile = FilesToUpload.FirstOrDefault(f => f.LocalFileInfo.FullName.Equals(file.FullName, StringComparison.OrdinalIgnoreCase));
                                        if (PreviousFile != null)
                                        {
                                            PreviousFile.LocalFileInfo = file;
                                            PreviousFile.EnqueueTimeUtc = DateTime.UtcNow;
                                            PreviousFile.RetryIndex = -1;
                                            PreviousFile.TimeUtcNextRetry = DateTime.UtcNow.AddSeconds(ServiceConfig.RetryTimeout(0));
                                            Logs.LogInfo(SftpEventId.Information, $"The currently queued file '{PreviousFile.LocalFileInfo.FullName}' from agency '{PreviousFile.Agency.Code}' has been modified since the last round of processing. Its upload parameters will be reset as a new file.");
                                        }
                                    }
                                }
                            }

                            // Pruning runs for each agency right after its scan, against that
                            // agency's own seven-day listing.
                            if (PruneKnownFiles(Config.Code, CurrentFiles))
                            {
                                IsStateChanged = true;
                            }
                        }

                        if (FilesToUpload.Any())
                        {
                            DateTime utcNow = DateTime.UtcNow;
                            // Also a deferred query that re-runs on each enumeration. The later
                            // Where(f => f.Uploaded) pass finds exactly the entries whose upload
                            // succeeded in this tick's loop, because failed or exception entries
                            // have Uploaded false.
                            var DueFiles = FilesToUpload.Where(f => f.TimeUtcNextRetry <= utcNow)
                                                        .OrderBy(f => f.LocalFileInfo.GetLastModifiedUtcOrDefault());
                            if (DueFiles.Any())
                            {
                                foreach (SftpFile File in DueFiles)
                                {
                                    try
                                    {
                                        DateTime uploadStart = DateTime.UtcNow;
                                        FileInfo snapshotFile = null;
                                        DateTime? uploadedFileLastWriteUtc = null;

                                        // Up to three reads, waiting 500 ms and then 1000 ms
                                        // between them. Success breaks out of the loop. A third
                                        // failure falls back to the queued FileInfo, and the loop
                                        // then ends because attempt reaches 3.
                                        for (int attempt = 0; attempt < 3; attempt++)
                                        {
                                            try
                                            {
                                                snapshotFile = new FileInfo(File.LocalFileInfo.FullName);
                                                uploadedFileLastWriteUtc = snapshotFile.GetLastModifiedUtc();
                                                break;
                                            }
                                            catch
                                            {
                                                if (attempt < 2)
                                                {
                                                    System.Threading.Thread.Sleep(500 * (attempt + 1));
                                                    continue;
                                                }

                                                snapshotFile = File.LocalFileInfo;
                                                uploadedFileLastWriteUtc = snapshotFile.TryGetLastModifiedUtc();
                                            }
                                        }

                                        string preUploadHash = snapshotFile != null
                                            ? FileFingerprint.TryComputeHashHex(snapshotFile)
                                            : null;

                                        // The upload uses the queued FileInfo, and its result
                                        // alone sets Uploaded. The snapshot only feeds the stored
                                        // hash, the fingerprint and the high-water mark.
                                        File.Uploaded = DataSftp.UploadFile(File.Agency, File.LocalFileInfo, false);
                                        if (File.Uploaded)
                                        {
                                            File.UploadedAtUtc = uploadStart;
                                            File.UploadedContentHash = preUploadHash;
                                            if (snapshotFile != null && uploadedFileLastWriteUtc != null)
                                            {
                                                File.LocalFileInfo = snapshotFile;
                                                if (UpdateKnownFingerprint(File.Agency.Code, snapshotFile))
                                                {
                                                    IsStateChanged = true;
                                                }
                                            }
                                            if (snapshotFile != null && uploadedFileLastWriteUtc != null &&
                                                uploadedFileLastWriteUtc.Value > LastUpdateDateUtc[File.Agency.Code])
                                            {
                                                LastUpdateDateUtc[File.Agency.Code] = uploadedFileLastWriteUtc.Value;
                                                SaveLastUpdateDateUtc(File.Agency.Code, uploadedFileLastWriteUtc.Value);
                                            }
                                        }
                                        else if (System.IO.File.Exists(File.LocalFileInfo.FullName))
                                        {
                                            File.TimeUtcNextRetry = utcNow.AddSeconds(ServiceConfig.RetryTimeout(++File.RetryIndex));
                                        }
                                        else
                                        {
                                            Logs.LogWarning(SftpEventId.Warning, $"'{File.LocalFileInfo.FullName}' file from agency '{File.Agency.Code}' was removed from the upload queue because it does not exist anymore in the input folder.");
                                            File.RemoveFromQueue = true;
                                            if (RemoveKnownFingerprint(File.Agency.Code, File.LocalFileInfo.FullName))
                                            {
                                                IsStateChanged = true;
                                            }
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        File.TimeUtcNextRetry = utcNow.AddSeconds(ServiceConfig.RetryTimeout(++File.RetryIndex));
                                        Logs.Emit(SftpEventId.FileUploadError, exception, $"Error processing {File.LocalFileInfo.FullName} file for agency '{File.Agency.Code}'.");
                                    }
                                }

                                foreach (SftpFile File in DueFiles.Where(f => f.Uploaded))
                                {
                                    // The continue below skips the move, so a file that changed
                                    // after upload stays in the input folder for its re-upload.
                                    if (WasModifiedAfterUpload(File, out FileInfo currentFileInfo))
                                    {
                                        if (currentFileInfo != null)
                                        {
                                            File.LocalFileInfo = currentFileInfo;
                                        }
                                        File.EnqueueTimeUtc = DateTime.UtcNow;
                                        File.RetryIndex = -1;
                                        File.TimeUtcNextRetry = DateTime.UtcNow.AddSeconds(ServiceConfig.RetryTimeout(0));
                                        File.Uploaded = false;
                                        File.UploadedAtUtc = DateTime.MinValue;
                                        File.UploadedContentHash = null;
                                        if (currentFileInfo != null && UpdateKnownFingerprint(File.Agency.Code, currentFileInfo))
                                        {
                                            IsStateChanged = true;
                                        }
                                        Logs.LogInfo(SftpEventId.Information, $"'{File.LocalFileInfo.FullName}' file from agency '{File.Agency.Code}' changed just after upload and will be re-queued for processing. Its upload parameters will be reset as a new file.");
                                        continue;
                                    }

                                    AgencyConfiguration AgencyConfig = Configuration.Ini.Agencies.FirstOrDefault(a => a.Code == File.Agency.Code);
                                    if (AgencyConfig.MoveProcessedFiles)
                                    {
                                        // The path is captured before the move so the fingerprint
                                        // is removed under the input-folder key it was stored
                                        // under.
                                        string movedPath = File.LocalFileInfo.FullName;
                                        DataDirectory.MoveFile(File.LocalFileInfo, AgencyConfig.ProcessedFilesFolder);
                                        if (RemoveKnownFingerprint(File.Agency.Code, movedPath))
                                        {
                                            IsStateChanged = true;
                                        }
                                    }
                                }
                                // Removes uploaded entries that were not re-queued, plus entries
                                // for files that no longer exist.
                                FilesToUpload.RemoveAll(f => f.Uploaded || f.RemoveFromQueue);
                            }

                            DateTime yesterdayUtc = DateTime.UtcNow.AddDays(-1);
                            var OldFiles = FilesToUpload.Where(f => f.EnqueueTimeUtc <= yesterdayUtc).ToList();
                            if (OldFiles.Any())
                            {
                                foreach (SftpFile File in OldFiles)
                                {
                                    Logs.LogWarning(SftpEventId.Warning, $"'{File.LocalFileInfo.FullName}' file from agency '{File.Agency.Code}' was removed from the upload queue because it exceeded one day in the queue.");
                                }
                                FilesToUpload.RemoveAll(f => f.EnqueueTimeUtc <= yesterdayUtc);
                            }
                        }

                        _initialDataScanComplete = true;
                    }
                }
                catch (Exception exception)
                {
                    Logs.Emit(SftpEventId.TransferError, exception, $"Error processing files for upload to sFTP servers.");
                }

                if (IsStateChanged)
                {
                    PersistKnownFiles();
                }

                lock (this)
                {
                    if (IsServiceRunning)
                    {
                        UploadTimer.Start();
                    }
                }
            };
        }

        /// <summary>
        /// Creates a bucket for a code the state file lacks. It seeds the bucket with fingerprints
        /// of top-level files written after the seven-day cutoff and no later than
        /// aLastUpdateDateUtc; those count as already handled, while newer files stay unseeded and
        /// get queued by the first scan. Example: with a date of 10:00, a file written at 09:00 is
        /// seeded and one written at 11:00 is not. The early return inside the lock also skips
        /// PersistKnownFiles.
        /// </summary>
        private void BootstrapKnownFilesIfMissing(string aCode, string aFolder, DateTime aLastUpdateDateUtc)
        {
            lock (_knownFilesLock)
            {
                if (KnownFiles.ContainsKey(aCode))
                {
                    return;
                }

                var Seed = new Dictionary<string, FileFingerprint>(StringComparer.OrdinalIgnoreCase);
                try
                {
                    if (!string.IsNullOrWhiteSpace(aFolder) && Directory.Exists(aFolder))
                    {
                        DateTime retentionCutoffUtc = GetRetentionCutoffUtc();
                        var Files = new DirectoryInfo(aFolder).GetFiles("*.*", SearchOption.TopDirectoryOnly);
                        foreach (FileInfo file in Files)
                        {
                            try
                            {
                                // Errors on a single file are swallowed, so one unreadable file
                                // leaves only itself unseeded.
                                if (file.LastWriteTimeUtc <= retentionCutoffUtc)
                                {
                                    continue;
                                }
                                if (file.LastWriteTimeUtc <= aLastUpdateDateUtc)
                                {
                                    Seed[file.FullName] = new FileFingerprint(file);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    Logs.Emit(SftpEventId.RemoteFileListError, exception, $"Error bootstrapping known-files cache from '{aFolder}' folder.");
                }
                // The bucket is stored even when it is empty or only partly filled after an error,
                // so bootstrap does not run again for this code while the bucket exists.
                KnownFiles[aCode] = Seed;
            }

            PersistKnownFiles();
        }

        /// <summary>
        /// Seven-day retention window: files written at or before this cutoff are ignored by scans,
        /// and their fingerprints are pruned.
        /// </summary>
        private static DateTime GetRetentionCutoffUtc()
        {
            return DateTime.UtcNow.AddDays(-7);
        }

        /// <summary>
        /// 24-hour window used by every scan after the first successful one.
        /// </summary>
        private static DateTime GetRecurringScanCutoffUtc()
        {
            return DateTime.UtcNow.AddHours(-24);
        }

        /// <summary>
        /// Drops null entries and files written at or before the cutoff. A file whose timestamp
        /// read throws is kept, so a read error does not hide it from classification. The result is
        /// lazy, and the callers materialise it with ToList.
        /// </summary>
        private static IEnumerable<FileInfo> ApplyAgeCutoff(IEnumerable<FileInfo> files, DateTime cutoffUtc)
        {
            if (files == null)
            {
                return Enumerable.Empty<FileInfo>();
            }
            return files.Where(f =>
            {
                if (f == null)
                {
                    return false;
                }
                try
                {
                    return f.LastWriteTimeUtc > cutoffUtc;
                }
                catch
                {
                    return true;
                }
            });
        }

        /// <summary>
        /// Classifies each file against a copy of the code's bucket taken under the lock, so
        /// FileFingerprint.Classify runs without holding _knownFilesLock and the bucket itself
        /// stays unchanged; ApplyFingerprints writes the results afterwards. It returns the files
        /// to queue (Changed) and the fingerprints to store (Changed and MetadataOnly). A null
        /// input gives two empty results.
        /// </summary>
        private (List<FileInfo> Unknown, Dictionary<string, FileFingerprint> Observed) DetectChanges(string aCode, IEnumerable<FileInfo> aCurrentFiles)
        {
            var Unknown = new List<FileInfo>();
            var Observed = new Dictionary<string, FileFingerprint>(StringComparer.OrdinalIgnoreCase);

            if (aCurrentFiles == null)
            {
                return (Unknown, Observed);
            }

            Dictionary<string, FileFingerprint> Known;
            lock (_knownFilesLock)
            {
                if (KnownFiles.TryGetValue(aCode, out Dictionary<string, FileFingerprint> Existing) && Existing != null)
                {
                    Known = new Dictionary<string, FileFingerprint>(Existing, StringComparer.OrdinalIgnoreCase);
                }
                else
                {
                    Known = new Dictionary<string, FileFingerprint>(StringComparer.OrdinalIgnoreCase);
                }
            }

            foreach (FileInfo file in aCurrentFiles)
            {
                if (file == null)
                {
                    continue;
                }

                Known.TryGetValue(file.FullName, out FileFingerprint previous);

                FileFingerprint fp;
                FileFingerprint.ChangeVerdict verdict = FileFingerprint.Classify(file, previous, out fp);

                switch (verdict)
                {
                    case FileFingerprint.ChangeVerdict.Unchanged:
                        break;

                    // Stored so the next scan compares against the new metadata, but not queued
                    // for upload.
                    case FileFingerprint.ChangeVerdict.MetadataOnly:
                        if (fp != null)
                        {
                            Observed[file.FullName] = fp;
                        }
                        break;

                    case FileFingerprint.ChangeVerdict.Changed:
                        Unknown.Add(file);
                        if (fp != null)
                        {
                            Observed[file.FullName] = fp;
                        }
                        break;

                    // Neither queued nor stored, so the file is classified again on the next scan
                    // if it is still inside the scan window.
                    case FileFingerprint.ChangeVerdict.Unknown:
                        Logs.LogWarning(SftpEventId.LocalFileLocked, $"Could not fingerprint '{file.FullName}' for agency '{aCode}'. Skipping change detection for this file until the next scan.");
                        break;
                }
            }

            return (Unknown, Observed);
        }

        /// <summary>
        /// Merges the observed fingerprints into the bucket, creating the bucket if it is missing,
        /// and skips empty keys and null values. Returns true only when an entry was added or
        /// differed, so callers persist only real changes.
        /// </summary>
        private bool ApplyFingerprints(string aCode, Dictionary<string, FileFingerprint> aFingerprints)
        {
            if (aFingerprints == null || aFingerprints.Count == 0)
            {
                return false;
            }

            bool IsStateChanged = false;

            lock (_knownFilesLock)
            {
                if (!KnownFiles.TryGetValue(aCode, out Dictionary<string, FileFingerprint> CurrentState) || CurrentState == null)
                {
                    CurrentState = new Dictionary<string, FileFingerprint>(StringComparer.OrdinalIgnoreCase);
                    KnownFiles[aCode] = CurrentState;
                }

                foreach (KeyValuePair<string, FileFingerprint> kvp in aFingerprints)
                {
                    if (string.IsNullOrEmpty(kvp.Key) || kvp.Value == null)
                    {
                        continue;
                    }

                    if (CurrentState.TryGetValue(kvp.Key, out FileFingerprint Existing) && Existing != null &&
                        FingerprintsEqual(Existing, kvp.Value))
                    {
                        continue;
                    }

                    CurrentState[kvp.Key] = kvp.Value;
                    IsStateChanged = true;
                }
            }

            return IsStateChanged;
        }

        /// <summary>
        /// Equal only when length, last-write time and content hash all match, with hashes compared
        /// without regard to case. A null on either side counts as different, so a stored null
        /// entry is always overwritten.
        /// </summary>
        private static bool FingerprintsEqual(FileFingerprint a, FileFingerprint b)
        {
            if (a == null || b == null)
            {
                return false;
            }

            return a.Length == b.Length &&
                   a.LastWriteTimeUtc == b.LastWriteTimeUtc &&
                   string.Equals(a.ContentHash, b.ContentHash, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds a fingerprint from the file's current time, length and hash outside the lock,
        /// then stores it. Returns false when the file is null, when reading its metadata throws,
        /// or when the stored fingerprint is already equal.
        /// </summary>
        private bool UpdateKnownFingerprint(string aCode, FileInfo aFile)
        {
            if (aFile == null)
            {
                return false;
            }

            DateTime lastWriteUtc;
            long length;
            try
            {
                lastWriteUtc = aFile.LastWriteTimeUtc;
                length = aFile.Length;
            }
            catch
            {
                return false;
            }

            var fp = new FileFingerprint
            {
                LastWriteTimeUtc = lastWriteUtc,
                Length = length,
                ContentHash = FileFingerprint.TryComputeHashHex(aFile)
            };

            lock (_knownFilesLock)
            {
                if (!KnownFiles.TryGetValue(aCode, out Dictionary<string, FileFingerprint> CurrentState) || CurrentState == null)
                {
                    CurrentState = new Dictionary<string, FileFingerprint>(StringComparer.OrdinalIgnoreCase);
                    KnownFiles[aCode] = CurrentState;
                }

                if (CurrentState.TryGetValue(aFile.FullName, out FileFingerprint Existing) && Existing != null &&
                    FingerprintsEqual(Existing, fp))
                {
                    return false;
                }

                CurrentState[aFile.FullName] = fp;
                return true;
            }
        }

        /// <summary>
        /// Decides whether an uploaded file changed after its upload began. It rereads the file up
        /// to three times, waiting 500 ms and then 1000 ms; a third failure leaves both outputs
        /// null. The hash comparison wins when it is possible; otherwise it falls back to existence
        /// and timestamps.
        /// </summary>
        private static bool WasModifiedAfterUpload(SftpFile aFile, out FileInfo currentFileInfo)
        {
            currentFileInfo = null;
            DateTime? currentLastWriteUtc = null;

            for (int attempt = 0; attempt < 3; attempt++)
            {
                try
                {
                    currentFileInfo = new FileInfo(aFile.LocalFileInfo.FullName);
                    currentLastWriteUtc = currentFileInfo.GetLastModifiedUtc();
                }
                catch
                {
                    if (attempt < 2)
                    {
                        System.Threading.Thread.Sleep(500 * (attempt + 1));
                        continue;
                    }

                    currentFileInfo = null;
                    currentLastWriteUtc = null;
                }

                break;
            }

            // When both hashes are available, only content counts. A rewrite with identical bytes
            // but a newer timestamp is therefore not treated as modified.
            if (currentFileInfo != null && !string.IsNullOrEmpty(aFile.UploadedContentHash))
            {
                string currentHash = FileFingerprint.TryComputeHashHex(currentFileInfo);
                if (currentHash != null)
                {
                    return !string.Equals(currentHash, aFile.UploadedContentHash, StringComparison.OrdinalIgnoreCase);
                }
            }

            // Without a readable timestamp, a file that still exists counts as modified and is
            // re-queued, while a missing file counts as unmodified and leaves the queue as
            // uploaded. Otherwise, an upload started at 10:00:00 and a last write at 10:00:02 give
            // true.
            bool exists = System.IO.File.Exists(aFile.LocalFileInfo.FullName);
            if (currentFileInfo == null || currentLastWriteUtc == null)
            {
                return exists;
            }
            return aFile.UploadedAtUtc < currentLastWriteUtc.Value;
        }

        /// <summary>
        /// Drops entries whose fingerprint is null or whose last-write time is at or before the
        /// cutoff, in every bucket. Returns true if any entry was removed.
        /// </summary>
        private bool PruneAgedOutFingerprints(DateTime cutoffUtc)
        {
            bool IsStateChanged = false;

            lock (_knownFilesLock)
            {
                foreach (Dictionary<string, FileFingerprint> state in KnownFiles.Values)
                {
                    if (state == null || state.Count == 0)
                    {
                        continue;
                    }

                    var Stale = state.Where(kvp => kvp.Value == null || kvp.Value.LastWriteTimeUtc <= cutoffUtc)
                                     .Select(kvp => kvp.Key)
                                     .ToList();
                    foreach (string key in Stale)
                    {
                        state.Remove(key);
                        IsStateChanged = true;
                    }
                }
            }

            return IsStateChanged;
        }

        /// <summary>
        /// Removes whole buckets whose code is not in validCodes; a null set removes nothing.
        /// </summary>
        private bool PruneUnknownAgencyBuckets(HashSet<string> validCodes)
        {
            if (validCodes == null)
            {
                return false;
            }

            bool IsStateChanged = false;

            lock (_knownFilesLock)
            {
                var Orphans = KnownFiles.Keys.Where(k => !validCodes.Contains(k)).ToList();
                foreach (string key in Orphans)
                {
                    KnownFiles.Remove(key);
                    IsStateChanged = true;
                }
            }

            return IsStateChanged;
        }

        /// <summary>
        /// The set ignores case, always contains "SftpLogsSync", and skips null agencies and empty
        /// codes.
        /// </summary>
        private static HashSet<string> GetValidAgencyCodes()
        {
            var codes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "SftpLogsSync"
            };

            if (Configuration.Ini?.Agencies != null)
            {
                foreach (AgencyConfiguration cfg in Configuration.Ini.Agencies)
                {
                    if (!string.IsNullOrEmpty(cfg?.Code))
                    {
                        codes.Add(cfg.Code);
                    }
                }
            }

            return codes;
        }

        /// <summary>
        /// Removes one path from a bucket. Returns false when the path is empty, the bucket is
        /// missing, or the path is not present.
        /// </summary>
        private bool RemoveKnownFingerprint(string aCode, string aFullPath)
        {
            if (string.IsNullOrEmpty(aFullPath))
            {
                return false;
            }

            lock (_knownFilesLock)
            {
                if (!KnownFiles.TryGetValue(aCode, out Dictionary<string, FileFingerprint> state) || state == null)
                {
                    return false;
                }

                return state.Remove(aFullPath);
            }
        }

        /// <summary>
        /// Drops every stored path that is absent from aCurrentFiles, comparing paths without
        /// regard to case. A null or empty list clears the bucket, and a missing or empty bucket
        /// returns false.
        /// </summary>
        private bool PruneKnownFiles(string aCode, IEnumerable<FileInfo> aCurrentFiles)
        {
            lock (_knownFilesLock)
            {
                if (!KnownFiles.TryGetValue(aCode, out Dictionary<string, FileFingerprint> state) || state == null || state.Count == 0)
                {
                    return false;
                }

                var currentPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                if (aCurrentFiles != null)
                {
                    foreach (FileInfo file in aCurrentFiles)
                    {
                        if (file != null && !string.IsNullOrEmpty(file.FullName))
                        {
                            currentPaths.Add(file.FullName);
                        }
                    }
                }

                var toRemove = state.Keys.Where(p => !currentPaths.Contains(p)).ToList();
                foreach (string path in toRemove)
                {
                    state.Remove(path);
                }

                return toRemove.Count > 0;
            }
        }

        /// <summary>
        /// Copies both dictionary levels under the lock and saves the copy outside it, so the state
        /// store's I/O does not hold _knownFilesLock. The FileFingerprint objects themselves are
        /// shared with the copy, not cloned.
        /// </summary>
        private void PersistKnownFiles()
        {
            Dictionary<string, Dictionary<string, FileFingerprint>> snapshot;
            lock (_knownFilesLock)
            {
                snapshot = new Dictionary<string, Dictionary<string, FileFingerprint>>(StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, Dictionary<string, FileFingerprint>> agencyKvp in KnownFiles)
                {
                    var copy = new Dictionary<string, FileFingerprint>(StringComparer.OrdinalIgnoreCase);
                    if (agencyKvp.Value != null)
                    {
                        foreach (KeyValuePair<string, FileFingerprint> fileKvp in agencyKvp.Value)
                        {
                            copy[fileKvp.Key] = fileKvp.Value;
                        }
                    }
                    snapshot[agencyKvp.Key] = copy;
                }
            }
            StateStore.Save(snapshot);
        }

        /// <summary>
        /// Reads a per-code value named LastUpdateDate__ followed by the code, from a key under
        /// HKEY_LOCAL_MACHINE. A key that exists without that value also returns null.
        /// </summary>
        private DateTime? ReadSavedUpdateDateUtc(string aCode)
        {
            try
            {
                // A missing registry key or value yields null, so the constructor seeds "now" for
                // a new agency.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ELBETIA\Connectors\Incidents"))
                {
                    if (key != null)
                    {
                        DateTime LastUpdateDate = DateTime.MinValue;

                        object SavedLastUpdateDate = key.GetValue($"LastUpdateDate__{aCode}");
                        // The value is stored with the "U" universal full format, so it
                        // round-trips only at whole-second precision; any stored value that fails
                        // to parse also yields null.
                        if (SavedLastUpdateDate != null && DateTime.TryParseExact(SavedLastUpdateDate.ToString(), "U", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out LastUpdateDate))
                        {
                            return LastUpdateDate.ToUniversalTime();
                        }
                    }

                    return null;
                }
            }
            catch (Exception exception)
            {
                Logs.Emit(SftpEventId.ConfigurationLoadError, exception);
            }
			// Null is also reached when reading the registry throws, and callers then treat the
			// agency as new and start from the current time.
			return null;
        }
        /// <summary>
        /// Writes under the same key and value name that ReadSavedUpdateDateUtc reads, using
        /// Registry.SetValue, which creates the key if needed. A failure is only logged: the
        /// in-memory mark still moves, and the previous registry value stays.
        /// </summary>
        private void SaveLastUpdateDateUtc(string aCode, DateTime aLastUpdateDate)
        {
            try
            {
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ELBETIA\Connectors\Incidents", $"LastUpdateDate__{aCode}", aLastUpdateDate.ToString("U", System.Globalization.CultureInfo.InvariantCulture));
            }
            catch (Exception exception)
            {
                Logs.Emit(SftpEventId.ConfigurationSaveError, exception);
            }
        }
        /// <summary>
        /// The flag is set before the timers start, so the first tick does not exit at its running
        /// check. The log timer starts only when LogsSyncEnabled is set. Returning true reports the
        /// command as handled to the Topshelf host.
        /// </summary>
        public bool Start(HostControl hostControl)
        {
            Logs.LogInfo(SftpEventId.ServiceStarted, $"{nameof(WinService)} v{Assembly.GetExecutingAssembly().GetName().Version} - " + $"Start command received.");
            lock (this)
            {
                IsServiceRunning = true;
            }
            UploadTimer.Start();
            if (Configuration.Ini.LogsSyncEnabled)
            {
            LogsSyncTimer.Start();
            }
            return true;
        }

        /// <summary>
        /// The timers are stopped first and the flag is cleared afterwards. A tick already running
        /// finishes its body, and because it then sees the flag cleared, it does not restart its
        /// timer.
        /// </summary>
        public bool Stop(HostControl hostControl)
        {
            Logs.LogInfo(SftpEventId.ServiceStopped, $"{nameof(WinService)} v{Assembly.GetExecutingAssembly().GetName().Version} - " + $"Stop command received.");
            UploadTimer.Stop();
            LogsSyncTimer.Stop();
            lock (this)
            {
                IsServiceRunning = false;
            }
            return true;
        }
        /// <summary>
        /// Same steps as Stop. The queues, fingerprints and first-scan flags stay in memory, so
        /// after Continue the next ticks resume with them and scan only the last 24 hours.
        /// </summary>
        public bool Pause(HostControl hostControl)
        {
            Logs.LogInfo(SftpEventId.ServicePaused, $"{nameof(WinService)} v{Assembly.GetExecutingAssembly().GetName().Version} - " + $"Pause command received.");
            UploadTimer.Stop();
            LogsSyncTimer.Stop();
            lock (this)
            {
                IsServiceRunning = false;
            }
            return true;
        }

        /// <summary>
        /// Mirrors Start: the flag is set before the timers are started, and the log timer runs
        /// only when LogsSyncEnabled is set.
        /// </summary>
        public bool Continue(HostControl hostControl)
        {
            Logs.LogInfo(SftpEventId.ServiceResumed, $"{nameof(WinService)} v{Assembly.GetExecutingAssembly().GetName().Version} - " + $"Continue command received.");
            lock (this)
            {
                IsServiceRunning = true;
            }
            UploadTimer.Start();
            if (Configuration.Ini.LogsSyncEnabled)
            {
            LogsSyncTimer.Start();
            }
            return true;
        }

        /// <summary>
        /// Same steps as Stop. Nothing is persisted here; the state file is written only at the end
        /// of ticks that changed it and during bootstrap.
        /// </summary>
        public bool Shutdown(HostControl hostControl)
        {
            Logs.LogInfo(SftpEventId.ServiceShutdownInitiated, $"{nameof(WinService)} v{Assembly.GetExecutingAssembly().GetName().Version} - " + $"Shutdown command received.");
            UploadTimer.Stop();
            LogsSyncTimer.Stop();
            lock (this)
            {
                IsServiceRunning = false;
            }
            return true;
        }
    }
}
