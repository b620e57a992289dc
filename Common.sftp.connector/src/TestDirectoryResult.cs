namespace Common.sftp.connector;

/// <summary>
/// Result of folder testing.
/// </summary>
public enum TestDirectoryResult
{
    /// <summary>
    /// Error testing folder.
    /// </summary>
    Error,

    /// <summary>
    /// Folder exists and it's writable.
    /// </summary>
    Good,

    /// <summary>
    /// Folder exists but it's read only.
    /// </summary>
    ReadOnly
}
