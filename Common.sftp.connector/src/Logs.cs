using Serilog;
using Serilog.Core;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using static Common.sftp.connector.Configuration;


namespace Common.sftp.connector;

/// <summary>
/// Constants for Sftp Log Event IDs.
/// </summary>
public static class SftpEventId
{
    // SFTP Connection Events (1000-1099)
    /// <summary>
    /// Attempting connection to SFTP server.
    /// </summary>
    public const int ConnectionAttempt = 1000;

    /// <summary>
    /// Successfully connected to SFTP server.
    /// </summary>
    public const int ConnectionEstablished = 1001;

    /// <summary>
    /// SFTP connection closed.
    /// </summary>
    public const int ConnectionClosed = 1002;

    /// <summary>
    /// Authentication Success.
    /// </summary>
    public const int AuthenticationSuccess = 1010;

    /// <summary>
    /// Authentication Failed.
    /// </summary>
    public const int AuthenticationFailed = 1011;

    /// <summary>
    /// Connection Timeout.
    /// </summary>
    public const int ConnectionTimeout = 1020;

    /// <summary>
    /// Connection Lost.
    /// </summary>
    public const int ConnectionLost = 1021;

    /// <summary>
    /// Connection Error.
    /// </summary>
    public const int ConnectionError = 1022;

    /// <summary>
    /// DisConnection Error.
    /// </summary>
    public const int DisconnectionError = 1023;

    /// <summary>
    /// Reconnection attempt.
    /// </summary>
    public const int ReconnectionAttempt = 1030;

    /// <summary>
    /// Reconnection success.
    /// </summary>
    public const int ReconnectionSuccess = 1031;

    // SFTP File Transfer Events (2000-2999)
    /// <summary>
    /// File upload started.
    /// </summary>
    public const int FileUploadStarted = 2000;

    /// <summary>
    /// File upload completed.
    /// </summary>
    public const int FileUploadCompleted = 2001;

    /// <summary>
    /// File upload cancelled.
    /// </summary>
    public const int FileUploadCancelled = 2002;

    /// <summary>
    /// File upload error.
    /// </summary>
    public const int FileUploadError = 2003;

    /// <summary>
    /// Large file detected.
    /// </summary>
    public const int LargeFile = 2004;

    /// <summary>
    /// Start of file deletion on remote server.
    /// </summary>
    public const int FileDeleteStarted = 2010;

    /// <summary>
    /// File deleted on remote server.
    /// </summary>
    public const int FileDeleteCompleted = 2011;

    /// <summary>
    /// File deletion cancelled.
    /// </summary>
    public const int FileDeleteCancelled = 2012;

    /// <summary>
    /// File deletion error.
    /// </summary>
    public const int FileDeleteError = 2013;

    /// <summary>
    /// File download started.
    /// </summary>
    public const int FileDownloadStarted = 2020;

    /// <summary>
    /// File download completed.
    /// </summary>
    public const int FileDownloadCompleted = 2021;

    /// <summary>
    /// File download cancelled.
    /// </summary>
    public const int FileDownloadCancelled = 2022;

    /// <summary>
    /// File download error.
    /// </summary>
    public const int FileDownloadError = 2023;

    /// <summary>
    /// File deletion on remote server.
    /// </summary>
    public const int RemoteFileDeleted = 2030;

    /// <summary>
    /// File renamed on remote server.
    /// </summary>
    public const int RemoteFileRenamed = 2031;

    /// <summary>
    /// File integrity verified.
    /// </summary>
    public const int FileIntegrityVerified = 2040;

    /// <summary>
    /// File integrity failed.
    /// </summary>
    public const int FileIntegrityFailed = 2041;

    /// <summary>
    /// Resuming file transfer.
    /// </summary>
    public const int TransferResumed = 2050;

    /// <summary>
    /// Start of processing a files transfer queue.
    /// </summary>
    public const int TransferQueueStarted = 2060;

    /// <summary>
    /// End of processing a files transfer queue.
    /// </summary>
    public const int TransferQueueCompleted = 2061;

    /// <summary>
    /// Error in processing a files transfer queue.
    /// </summary>
    public const int TransferError = 2062;

    /// <summary>
    /// Copying file to processed folder on sync client.
    /// </summary>
    public const int FileCopyError = 2070;

    // Synchronization Events (3000-3999)
    /// <summary>
    /// Synchronization started.
    /// </summary>
    public const int SyncStarted = 3000;

    /// <summary>
    /// Synchronization completed.
    /// </summary>
    public const int SyncCompleted = 3001;

    /// <summary>
    /// Synchronization cancelled.
    /// </summary>
    public const int SyncCancelled = 3002;

    /// <summary>
    /// Synchronization error.
    /// </summary>
    public const int SyncError = 3003;

    /// <summary>
    /// File detected on remote server during sync.
    /// </summary>
    public const int RemoteFileDetected = 3010;

    /// <summary>
    /// File modified on remote server during sync.
    /// </summary>
    public const int RemoteFileModified = 3011;

    /// <summary>
    /// File deletion detected on remote server.
    /// </summary>
    public const int RemoteFileDeletionDetected = 3012;

    /// <summary>
    /// Conflict between local and remote file detected.
    /// </summary>
    public const int SyncConflictDetected = 3020;

    /// <summary>
    /// Sync conflict automatically resolved.
    /// </summary>
    public const int SyncConflictAutoResolved = 3021;

    /// <summary>
    /// Manual conflict resolution required.
    /// </summary>
    public const int SyncConflictManualRequired = 3022;

    /// <summary>
    /// Remote directory created during sync.
    /// </summary>
    public const int RemoteDirectoryCreated = 3030;

    /// <summary>
    /// Remote directory deleted during sync.
    /// </summary>
    public const int RemoteDirectoryDeleted = 3031;

    /// <summary>
    /// Scheduled sync execution.
    /// </summary>
    public const int ScheduledSyncExecuted = 3040;

    /// <summary>
    /// Scheduled sync skipped (e.g., a sync was already on progress).
    /// </summary>
    public const int ScheduledSyncSkipped = 3041;

    /// <summary>
    /// Get remote file list error.
    /// </summary>
    public const int RemoteFileListError = 3050;

    // Error Events (4000-4999)
    /// <summary>
    /// Generic network error.
    /// </summary>
    public const int NetworkError = 4000;

    /// <summary>
    /// SFTP server unavailable.
    /// </summary>
    public const int ServerUnavailable = 4001;

    /// <summary>
    /// Permission denied (SFTP).
    /// </summary>
    public const int PermissionDenied = 4002;

    /// <summary>
    /// Insufficient space on remote server.
    /// </summary>
    public const int InsufficientSpace = 4003;

    /// <summary>
    /// File not found on remote server.
    /// </summary>
    public const int RemoteFileNotFound = 4004;

    /// <summary>
    /// Directory not found on remote server.
    /// </summary>
    public const int RemoteDirectoryNotFound = 4005;

    /// <summary>
    /// Remote storage quota exceeded.
    /// </summary>
    public const int QuotaExceeded = 4006;

    /// <summary>
    /// Unsupported SFTP operation.
    /// </summary>
    public const int OperationNotSupported = 4007;

    /// <summary>
    /// SFTP/SSH protocol error.
    /// </summary>
    public const int ProtocolError = 4008;

    /// <summary>
    /// Host key verification failed.
    /// </summary>
    public const int CertificateError = 4009;

    /// <summary>
    /// Encoding error in file names.
    /// </summary>
    public const int EncodingError = 4010;

    /// <summary>
    /// Maximum retry attempts exceeded.
    /// </summary>
    public const int RetryLimitExceeded = 4020;

    /// <summary>
    /// Critical error requiring manual intervention.
    /// </summary>
    public const int CriticalError = 4999;

    // Configuration Events (5000-5099)
    /// <summary>
    /// Configuration loaded successfully.
    /// </summary>
    public const int ConfigurationLoaded = 5000;

    /// <summary>
    /// Configuration updated.
    /// </summary>
    public const int ConfigurationUpdated = 5001;

    /// <summary>
    /// Configuration load error.
    /// </summary>
    public const int ConfigurationLoadError = 5002;
    
    /// <summary>
    /// Configuration save error.
    /// </summary>
    public const int ConfigurationSaveError = 5003;

    /// <summary>
    /// Temporary files cleanup.
    /// </summary>
    public const int TempFilesCleanup = 5010;

    /// <summary>
    /// Cached log rotation.
    /// </summary>
    public const int LogRotation = 5011;

    /// <summary>
    /// Cache cleared.
    /// </summary>
    public const int CacheCleared = 5012;

    /// <summary>
    /// Diagnostics executed.
    /// </summary>
    public const int DiagnosticsRun = 5020;

    /// <summary>
    /// Update available.
    /// </summary>
    public const int UpdateAvailable = 5030;

    /// <summary>
    /// Update installed.
    /// </summary>
    public const int UpdateInstalled = 5031;

    /// <summary>
    /// Error starting service.
    /// </summary>
    public const int ServiceStartError = 5040;

    /// <summary>
    /// Error stopping service.
    /// </summary>
    public const int ServiceStopError = 5041;

    // Local File Management Events (6000-6999)
    /// <summary>
    /// Local file watcher started.
    /// </summary>
    public const int LocalFileWatcherStarted = 6000;

    /// <summary>
    /// Local file watcher stopped.
    /// </summary>
    public const int LocalFileWatcherStopped = 6001;

    /// <summary>
    /// New file detected in local folder.
    /// </summary>
    public const int LocalFileDetected = 6010;

    /// <summary>
    /// Local file modified.
    /// </summary>
    public const int LocalFileModified = 6011;

    /// <summary>
    /// Local file locked/not accessible.
    /// </summary>
    public const int LocalFileLocked = 6012;

    /// <summary>
    /// Local file unlocked.
    /// </summary>
    public const int LocalFileUnlocked = 6013;

    /// <summary>
    /// File moved to processed folder.
    /// </summary>
    public const int FileMovedToProcessed = 6020;

    /// <summary>
    /// File moved to error folder.
    /// </summary>
    public const int FileMovedToError = 6021;

    /// <summary>
    /// File moved to archive folder.
    /// </summary>
    public const int FileMovedToArchive = 6022;

    /// <summary>
    /// Start of moving file to one folder to another.
    /// </summary>
    public const int FileMovingToFolder = 6023;

    /// <summary>
    /// File moved to quarantine folder.
    /// </summary>
    public const int FileMovedToQuarantine = 6024;

    /// <summary>
    /// File renamed due to duplication.
    /// </summary>
    public const int FileRenamedDuplicate = 6030;

    /// <summary>
    /// File renamed according to pattern.
    /// </summary>
    public const int FileRenamedPattern = 6031;

    /// <summary>
    /// File timestamp added.
    /// </summary>
    public const int FileRenamedTimestamp = 6032;

    /// <summary>
    /// File backup created.
    /// </summary>
    public const int FileBackupCreated = 6040;

    /// <summary>
    /// File backup restored.
    /// </summary>
    public const int FileBackupRestored = 6041;

    /// <summary>
    /// File marked for retry.
    /// </summary>
    public const int FileMarkedForRetry = 6050;

    /// <summary>
    /// File retry attempt.
    /// </summary>
    public const int FileRetryAttempt = 6051;

    /// <summary>
    /// File retry successful.
    /// </summary>
    public const int FileRetrySuccess = 6052;

    /// <summary>
    /// File retry limit exceeded.
    /// </summary>
    public const int FileRetryLimitExceeded = 6053;

    /// <summary>
    /// Local file deleted.
    /// </summary>
    public const int LocalFileDeleted = 6060;

    /// <summary>
    /// Local file moved after processing.
    /// </summary>
    public const int LocalFileMovedAfterProcessing = 6061;

    /// <summary>
    /// Local file compression started.
    /// </summary>
    public const int LocalFileCompressionStarted = 6070;

    /// <summary>
    /// Local file compressed.
    /// </summary>
    public const int LocalFileCompressed = 6071;

    /// <summary>
    /// Local file decompression started.
    /// </summary>
    public const int LocalFileDecompressionStarted = 6072;

    /// <summary>
    /// Local file decompressed.
    /// </summary>
    public const int LocalFileDecompressed = 6073;

    /// <summary>
    /// Local file validation passed.
    /// </summary>
    public const int LocalFileValidationPassed = 6080;

    /// <summary>
    /// Local file validation failed.
    /// </summary>
    public const int LocalFileValidationFailed = 6081;

    /// <summary>
    /// File matches monitoring pattern.
    /// </summary>
    public const int FilePatternMatched = 6090;

    /// <summary>
    /// File does not match monitoring pattern.
    /// </summary>
    public const int FilePatternNotMatched = 6091;

    /// <summary>
    /// Local processing folder cleanup.
    /// </summary>
    public const int ProcessingFolderCleanup = 6100;

    /// <summary>
    /// Local archive folder cleanup.
    /// </summary>
    public const int ArchiveFolderCleanup = 6101;

    /// <summary>
    /// Low disk space warning.
    /// </summary>
    public const int LocalStorageSpaceWarning = 6110;

    /// <summary>
    /// Critically low disk space.
    /// </summary>
    public const int LocalStorageSpaceCritical = 6111;

    /// <summary>
    /// Error moving local file.
    /// </summary>
    public const int LocalFileErrorMoving = 6120;

    /// <summary>
    /// Local folder does not exist.
    /// </summary>
    public const int FolderDoesNotExist = 6130;

    /// <summary>
    /// Error creating local folder.
    /// </summary>
    public const int FolderCreationError = 6131;

    /// <summary>
    /// Local folder created.
    /// </summary>
    public const int FolderCreated = 6132;

    /// <summary>
    /// Local file exists.
    /// </summary>
    public const int LocalFileExists = 6140;

    // Service Events (7000-7999)

    /// <summary>
    /// Service started successfully.
    /// </summary>
    public const int ServiceStarted = 7010;

    /// <summary>
    /// Service stopped.
    /// </summary>
    public const int ServiceStopped = 7011;

    /// <summary>
    /// Service paused.
    /// </summary>
    public const int ServicePaused = 7012;

    /// <summary>
    /// Service resumed.
    /// </summary>
    public const int ServiceResumed = 7013;

    /// <summary>
    /// Service shutdown initiated.
    /// </summary>
    public const int ServiceShutdownInitiated = 7014;


    // General Events (8000-8999)
    /// <summary>
    /// Generic unexpected error.
    /// </summary>
    public const int UnexpectedError = 8000;

    /// <summary>
    /// General warning.
    /// </summary>
    public const int Warning = 8100;

    /// <summary>
    /// General informational message.
    /// </summary>
    public const int Information = 8200;
}

/// <summary>
/// Centralized logging class using Serilog.
/// </summary>
public class Logs
{
    /// <summary>
    /// Indentation to align debug messages.
    /// </summary>
    private const string DEBUG_INDENTATION = "                    ";

    /// <summary>
    /// Sync object for initialization.
    /// </summary>
    private static readonly object fSync = new object();

    /// <summary>
    /// Logger instance (shared across threads).
    /// </summary>
    private static Logger? fLogger;

    /// <summary>
    /// Gets the logger instance.
    /// </summary>
    public static Logger Logger
    {
        // The assignments below are done under fSync, so concurrent first calls build one logger.
        get
        {
            // The inner null check repeats this one under the lock, so the AppDomain lookup runs
            // on every call until a logger has been found or built.
            if (fLogger == null)
            {
                lock (fSync)
                {
                    // Check if the logger is provided by the dll consumer
                    if (fLogger == null)
                    {
                        // Try to get a global logger if provided via AppDomain
                        fLogger = AppDomain.CurrentDomain.GetData("Logger") as Logger;
                    }

                    // The fallback has no sinks configured, so every entry written through it is
                    // discarded.
                    if (fLogger == null)
                    {
                        // If not set, initialize a default logger
                        fLogger = new LoggerConfiguration().CreateLogger();
                    }
                }
            }

            // The logger is cached once it is set. A logger stored in the AppDomain after this
            // point is never picked up.
            return fLogger;
        }
    }

    /// <summary>
    /// Builds the logger that a program publishes under "Logger": the application, error and
    /// event logs, and the hourly transfer log in the logs-sync temp folder that the service
    /// uploads, each as the settings say.
    /// </summary>
    public static Logger CreateLogger(Configuration aConfig)
    {
        // Debug is the floor for every sink; the error and event-log sinks raise their own
        // minimum level.
        var logConfiguration = new LoggerConfiguration().MinimumLevel.Debug().Enrich.FromLogContext();

        if (aConfig.LogsEnabled)
        {
            if (aConfig.LogsAppEnabled)
            {
                // Rolls daily and also when a file reaches 104857600 bytes (100 MB); retention
                // counts files, so size rollovers use up the day count.
                logConfiguration.WriteTo.File(
                    path: Path.Combine(aConfig.LogsPath, "app-.log"),
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:lj} [EventID:{EventID}] {Properties}{NewLine}{Exception}",
                    fileSizeLimitBytes: 104857600L,
                    retainedFileCountLimit: aConfig.LogsAppRetainedFileDays,
                    rollingInterval: RollingInterval.Day,
                    shared: true,
                    flushToDiskInterval: TimeSpan.FromSeconds(1)
                );
            }

            if (aConfig.LogsErrorsEnabled)
            {
                // Has no size limit, so an error log file only rolls over by day.
                logConfiguration.WriteTo.File(
                    path: Path.Combine(aConfig.LogsPath, "errors-.log"),
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Error,
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:lj} [EventID:{EventID}] {Properties}{NewLine}{Exception}",
                    retainedFileCountLimit: aConfig.LogsErrorsRetainedFileDays,
                    rollingInterval: RollingInterval.Day,
                    shared: true,
                    flushToDiskInterval: TimeSpan.FromSeconds(1)
                );
            }

            if (aConfig.LogsEventLogEnabled)
            {
                logConfiguration.WriteTo.CustomEventLog(
                    source: "Contoso SFTP Connector",
                    logName: "Application",
                    autoCreateSource: true,
                    outputTemplate: "{Message:lj}{NewLine}{Properties}{NewLine}{Exception}",
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Information);
            }

            if (aConfig.LogsSyncEnabled)
            {
                // Rolls every hour and keeps 24 files, about one day of transfer logs unless
                // size rollovers add files.
                logConfiguration.WriteTo.File(
                    path: Path.Combine(aConfig.LogsSyncTempFolder, "sftp-.log"),
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:lj} [EventID:{EventID}] {Properties}{NewLine}{Exception}",
                    fileSizeLimitBytes: 104857600L,
                    retainedFileCountLimit: 24,
                    rollingInterval: RollingInterval.Hour,
                    shared: true,
                    flushToDiskInterval: TimeSpan.FromSeconds(1)
                );
            }
        }

        return logConfiguration.CreateLogger();
    }

    /// <inheritdoc cref="LogError(int, Exception, string?, bool, string, string, int)" />
    public static void LogError(int eventId, Exception? exception, string? message = default, bool forceToLog = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        // Logging is skipped when Ini.LogsEnabled is false, unless forceToLog is set. The same
        // gate is used by every public logging method here.
        if (!forceToLog && !Ini.LogsEnabled)
        {
            return;
        }

        // Every entry carries the numeric EventID and a Category derived from it, so sinks can
        // filter on either property.
        var loggerWithInfo = Logger.ForContext("EventID", eventId)
            .ForContext("Category", GetCategoryFromEventId(eventId));

        // The message is passed to Serilog as a message template, so braces in it are parsed as
        // placeholders. A null or empty message becomes an empty string.
        loggerWithInfo.Error(exception, !string.IsNullOrEmpty(message) ? message : string.Empty);
    }

    /// <inheritdoc cref="LogError(int, Exception, string?, bool, string, string, int)" />
    public static void Emit(int eventId, Exception? exception, bool forceToLog = false)
    {
        // These overloads do not pass the caller attributes along, so LogError fills in the Emit
        // overload itself as memberName, file and line. None of those values are written to the
        // log anyway.
        LogError(eventId, exception, default, forceToLog);
    }

    /// <inheritdoc cref="LogError(int, Exception, string?, bool, string, string, int)" />
    public static void Emit(Exception? exception, bool forceToLog = false)
    {
        // Overloads without an event ID log as CriticalError (4999), which falls in the "Error"
        // category.
        LogError(SftpEventId.CriticalError, exception, default, forceToLog);
    }

    /// <inheritdoc cref="LogError(int, Exception, string?, bool, string, string, int)" />
    public static void Emit(int eventId, Exception? exception, string? message, bool forceToLog = false)
    {
        LogError(eventId, exception, message, forceToLog);
    }

    /// <inheritdoc cref="LogError(int, Exception, string?, bool, string, string, int)" />
    public static void Emit(Exception? exception, string? message, bool forceToLog = false)
    {
        LogError(SftpEventId.CriticalError, exception, message, forceToLog);
    }

    /// <inheritdoc cref="LogError(int, Exception, string?, bool, string, string, int)" />
    public static void Emit(string message, bool forceToLog = false)
    {
        // The message is always wrapped in a new Exception, which has no stack trace. It is also
        // repeated as the log text only when forceToLog is true; otherwise the text is empty and
        // the message appears only in the exception.
        LogError(SftpEventId.UnexpectedError, new Exception(message), forceToLog ? message : default, forceToLog);
    }

    /// <inheritdoc cref="LogError(int, Exception, string?, bool, string, string, int)" />
    public static void Emit(int eventId, string message, bool forceToLog = false)
    {
        // This logs at error level with no exception attached.
        LogError(eventId, default, message, forceToLog);
    }

    /// <inheritdoc cref="LogInfo(int, string, bool, object[])" />
    public static void LogInfo(int eventId, string message, bool forceToLog = false, params object[] propertyValues)
    {
        if (!forceToLog && !Ini.LogsEnabled)
        {
            return;
        }

        // Use Serilog with the appropriate logger context
        var loggerWithInfo = Logger.ForContext("EventID", eventId)
            .ForContext("Category", GetCategoryFromEventId(eventId));

        // propertyValues fill the placeholders in the message template in positional order.
        loggerWithInfo.Information(message, propertyValues);
    }

    /// <inheritdoc cref="LogInfo(int, string, bool, object[])" />
    public static void LogInfoWithContext(int eventId, string message, object context, bool forceToLog = false)
    {
        // This is the same gate as in LogError, written with a pattern instead of negation.
        if (!forceToLog && Ini.LogsEnabled is false)
        {
            return;
        }

        var lLogger = Logger.ForContext("EventID", eventId)
                .ForContext("Category", GetCategoryFromEventId(eventId));

        // Every public instance property of the context object becomes a log property with the
        // same name. A null context throws here, and a property whose getter throws also breaks
        // the call.
        foreach (var lProperty in context.GetType().GetProperties())
        {
            // Properties are added in turn, so a property named EventID or Category replaces the
            // value set above.
            lLogger = lLogger.ForContext(lProperty.Name, lProperty.GetValue(context));
        }

        // The message is used as a template, with no positional values.
        lLogger.Information(message);
    }

    /// <inheritdoc cref="LogInfo(int, string, bool, object[])" />
    public static void LogInfo(string message, bool forceToLog = false)
    {
        // When no event ID is given, the entry is logged as Information (8200) in the "General"
        // category.
        LogInfo(SftpEventId.Information, message, forceToLog);
    }

    /// <inheritdoc cref="LogInfo(int, string, bool, object[])" />
    public static void LogWarning(int eventId, string message, bool forceToLog = false, params object[] propertyValues)
    {
        // This is the same gate and context as LogInfo, but written at warning level.
        if (!forceToLog && !Ini.LogsEnabled)
        {
            return;
        }

        // Use Serilog with the appropriate logger context
        var loggerWithInfo = Logger.ForContext("EventID", eventId)
            .ForContext("Category", GetCategoryFromEventId(eventId));

        // The message and propertyValues are passed as a Serilog template, as in LogInfo.
        loggerWithInfo.Warning(message, propertyValues);
    }

    /// <inheritdoc cref="LogInfo(int, string, bool, object[])" />
    public static void Warn(string message, bool forceToLog = false)
    {
        // Unlike the other methods, only EventID 8100 is attached here; no Category property is
        // added.
        if (!forceToLog && !Ini.LogsEnabled)
        {
            return;
        }

        var loggerWithInfo = Logger.ForContext("EventID", SftpEventId.Warning);

        // Braces in the message are parsed as template placeholders.
        loggerWithInfo.Warning(message);
    }

    /// <summary>
    /// Determines the log category based on its Event ID
    /// </summary>
    private static string GetCategoryFromEventId(int eventId)
    {
        // The ranges run in blocks of a thousand. Any ID below 1000 or from 9000 up falls through
        // to "Other".
        return eventId switch
        {
            >= 1000 and <= 1999 => "Connection",
            >= 2000 and <= 2999 => "Transfer",
            >= 3000 and <= 3999 => "Synchronization",
            >= 4000 and <= 4999 => "Error",
            >= 5000 and <= 5999 => "Maintenance",
            >= 6000 and <= 6999 => "LocalFileManagement",
            >= 7000 and <= 7999 => "Service",
            >= 8000 and <= 8999 => "General",
            _ => "Other"
        };
    }
}
