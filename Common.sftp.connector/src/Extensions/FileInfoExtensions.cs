using System;
using System.IO;

namespace Common.sftp.connector.Extensions;

/// <summary>
/// Provides extension methods for <see cref="FileInfo"/> to obtain the maximum modification date between
/// creation time and last write time. This ensures accurate file age calculation even when the modification
/// time is set in the future beyond the system's current time.
/// </summary>
public static class FileInfoExtensions
{
    /// <summary>
    /// Gets the maximum modification date between creation time and last write time.
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <returns>The DateTime representing the maximum of creation and last write times.</returns>
    /// <exception cref="System.ArgumentNullException">Thrown when file is null.</exception>
    /// <example>
    /// <code>
    /// var fileInfo = new FileInfo(@"C:\example.txt");
    /// var lastModified = fileInfo.GetLastModified();
    /// var age = DateTime.Now - lastModified;
    /// </code>
    /// </example>
    public static DateTime GetLastModified(this FileInfo? file)
    {
        // This is the strict variant: a null file throws instead of giving a fallback value.
        if (file is null)
        {
            throw new ArgumentNullException(nameof(file), "File cannot be null");
        }

        // The later of creation time and last write time is used, because a copied file keeps its
        // old write time but gets a new creation time. For example, a file written at 10:00 and
        // copied at 12:00 reports 12:00. Times are local, so comparisons with values read across a
        // daylight-saving change can be off by an hour.
        return file.CreationTime > file.LastWriteTime ? file.CreationTime : file.LastWriteTime;
    }

    /// <summary>
    /// Gets the maximum modification date between creation time and last write time.
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <returns>The DateTime representing the maximum of creation and last write times, or null if file is null.</returns>
    public static DateTime? TryGetLastModified(this FileInfo? file)
    {
        // This is the same rule as GetLastModified, but a null file gives null instead of
        // throwing.
        return file is null
            ? null
            : (file.CreationTime > file.LastWriteTime ? file.CreationTime : file.LastWriteTime);
    }

    /// <summary>
    /// Gets the maximum modification date between creation time and last write time, or DateTime.MinValue if file is null.
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <returns>The DateTime representing the maximum of creation and last write times, or DateTime.MinValue if file is null.</returns>
    public static DateTime GetLastModifiedOrDefault(this FileInfo? file)
    {
        // MinValue sorts before every real time, so null files come first in an ascending order.
        if (file is null)
        {
            return DateTime.MinValue;
        }

        // This is the same max rule as GetLastModified, in local time.
        return file.CreationTime > file.LastWriteTime ? file.CreationTime : file.LastWriteTime;
    }

    /// <summary>
    /// Checks if the file's last modified date (max of creation and write time) is after the specified date.
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <param name="date">The date to compare against.</param>
    /// <returns>True if the file was modified after the specified date; otherwise, false. Returns false if file is null.</returns>
    public static bool IsModifiedAfter(this FileInfo? file, DateTime date)
    {
        // A null file gives false because its time is null.
        var lastModified = file.TryGetLastModified();
        // The comparison is strict, so a time equal to date gives false. DateTime comparison
        // ignores Kind, so date should be local time to match.
        return lastModified.HasValue && lastModified.Value > date;
    }

    /// <summary>
    /// Checks if the file was modified within the specified time span from now.
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <param name="timeSpan">The time span to check against.</param>
    /// <returns>True if the file was modified within the specified time span; otherwise, false. Returns false if file is null.</returns>
    public static bool IsModifiedWithin(this FileInfo? file, TimeSpan timeSpan)
    {
        // A null file gives false.
        var lastModified = file.TryGetLastModified();
        // A time in the future gives a negative span, which still counts as within.
        return lastModified.HasValue && DateTime.Now - lastModified.Value <= timeSpan;
    }

    /// <summary>
    /// Gets the age of the file (time elapsed since the most recent modification).
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <returns>TimeSpan representing the file age, or null if file is null.</returns>
    public static TimeSpan? GetAge(this FileInfo? file)
    {
        // A null file gives a null age rather than an exception.
        var lastModified = file.TryGetLastModified();
        // The age is negative when the latest time is in the future.
        return lastModified.HasValue ? DateTime.Now - lastModified.Value : null;
    }

    /// <summary>
    /// Gets the maximum modification date between creation time and last write time in UTC.
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <returns>The DateTime representing the maximum of creation and last write times in UTC.</returns>
    /// <exception cref="System.ArgumentNullException">Thrown when file is null.</exception>
    /// <example>
    /// <code>
    /// var fileInfo = new FileInfo(@"C:\example.txt");
    /// var lastModifiedUtc = fileInfo.GetLastModifiedUtc();
    /// var ageUtc = DateTime.UtcNow - lastModifiedUtc;
    /// </code>
    /// </example>
    public static DateTime GetLastModifiedUtc(this FileInfo? file)
    {
        // This is the strict variant, in UTC: a null file throws.
        if (file is null)
        {
            throw new ArgumentNullException(nameof(file), "File cannot be null");
        }

        // This is the same max rule in UTC, which does not shift across daylight-saving changes.
        // It is the one that List sorts and filters by.
        return file.CreationTimeUtc > file.LastWriteTimeUtc ? file.CreationTimeUtc : file.LastWriteTimeUtc;
    }

    /// <summary>
    /// Gets the maximum modification date between creation time and last write time in UTC.
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <returns>The DateTime representing the maximum of creation and last write times in UTC, or null if file is null.</returns>
    public static DateTime? TryGetLastModifiedUtc(this FileInfo? file)
    {
        // The nested conditional binds as null, otherwise the max, so a null file gives null.
        return file is null ? null : file.CreationTimeUtc > file.LastWriteTimeUtc
            ? file.CreationTimeUtc
            : file.LastWriteTimeUtc;
    }

    /// <summary>
    /// Gets the maximum modification date between creation time and last write time in UTC, or DateTime.MinValue if file is null.
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <returns>The DateTime representing the maximum of creation and last write times in UTC, or DateTime.MinValue if file is null.</returns>
    public static DateTime GetLastModifiedUtcOrDefault(this FileInfo? file)
    {
        // A null file gives MinValue, which sorts first.
        if (file is null)
        {
            return DateTime.MinValue;
        }

        // This is the same max rule, in UTC.
        return file.CreationTimeUtc > file.LastWriteTimeUtc ? file.CreationTimeUtc : file.LastWriteTimeUtc;
    }

    /// <summary>
    /// Checks if the file's last modified date (max of creation and write time) is after the specified UTC date.
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <param name="utcDate">The UTC date to compare against.</param>
    /// <returns>True if the file was modified after the specified UTC date; otherwise, false. Returns false if file is null.</returns>
    public static bool IsModifiedAfterUtc(this FileInfo? file, DateTime utcDate)
    {
        // A null file gives false.
        var lastModifiedUtc = file.TryGetLastModifiedUtc();
        // The comparison is strict, so a file stamped exactly at utcDate is excluded. utcDate must
        // really be UTC, because Kind is not checked.
        return lastModifiedUtc.HasValue && lastModifiedUtc.Value > utcDate;
    }

    /// <summary>
    /// Checks if the file was modified within the specified time span from now in UTC.
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <param name="timeSpan">The time span to check against.</param>
    /// <returns>True if the file was modified within the specified time span from now in UTC; otherwise, false. Returns false if file is null.</returns>
    public static bool IsModifiedWithinUtc(this FileInfo? file, TimeSpan timeSpan)
    {
        // A null file gives false.
        var lastModifiedUtc = file.TryGetLastModifiedUtc();
        // A time in the future gives a negative span, which counts as within.
        return lastModifiedUtc.HasValue && DateTime.UtcNow - lastModifiedUtc.Value <= timeSpan;
    }

    /// <summary>
    /// Gets the age of the file (time elapsed since the most recent modification in UTC).
    /// </summary>
    /// <param name="file">The FileInfo instance.</param>
    /// <returns>TimeSpan representing the file age in UTC, or null if file is null.</returns>
    public static TimeSpan? GetAgeUtc(this FileInfo? file)
    {
        // A null file gives a null age.
        var lastModifiedUtc = file.TryGetLastModifiedUtc();
        // The age is negative when the latest UTC time is in the future.
        return lastModifiedUtc.HasValue ? DateTime.UtcNow - lastModifiedUtc.Value : null;
    }
}
