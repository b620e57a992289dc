using Common.sftp.connector.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Common.sftp.connector;

/// <summary>
/// Checks, lists and moves files in local folders. Every method catches its own exceptions, so
/// callers get a result value or an empty sequence instead of an exception.
/// </summary>
public class DirectoryService
{
    /// <summary>
    /// Test if a directory is accessible and optionally writable.
    /// </summary>
    /// <param name="aPath">Directory path.</param>
    /// <param name="reqWriteAccess">Gets or sets a value indicating whether to check for write access.</param>
    /// <returns><see cref="TestDirectoryResult"/>.</returns>
    public TestDirectoryResult TestDirectory(string aPath, bool reqWriteAccess)
    {
        // Null and empty paths are rejected before touching the file system, and they give Error
        // rather than ReadOnly.
        if (string.IsNullOrEmpty(aPath))
        {
            return TestDirectoryResult.Error;
        }

        try
        {
            // A folder that does not exist gives Error. Only exceptions thrown after this point
            // are reported as ReadOnly.
            if (!Directory.Exists(aPath))
            {
                return TestDirectoryResult.Error;
            }

            // Test write access if required
            if (reqWriteAccess)
            {
                // The probe file has a fixed name, so an existing "test.txt" in the folder is
                // overwritten and then deleted. Two checks running at once on the same folder use
                // the same probe file.
                var testFile = Path.Combine(aPath, "test.txt");
                File.WriteAllText(testFile, "Test");
                File.Delete(testFile);
            }

            return TestDirectoryResult.Good;
        }
        catch
        {
            // Any exception ends up here, including one from Directory.Exists or from the delete
            // step. ReadOnly therefore means that some step failed, not only that a write was
            // refused.
            return TestDirectoryResult.ReadOnly;
        }
    }

    /// <summary>
    /// Lists files in the source folder that are newer than the specified UTC date
    /// </summary>
    /// <param name="aSourceFolder">The source folder to list files from</param>
    /// <param name="aLastUpdatedDateUtc">UTC date to compare and only retrieve the files modified after this date</param>
    /// <returns>An enumerable collection of FileInfo objects for files newer than the specified UTC date</returns>
    public IEnumerable<FileInfo> List(string aSourceFolder, DateTime aLastUpdatedDateUtc)
    {
        // The query below is deferred. GetFiles runs inside this try, but the Where and OrderBy
        // run when the caller enumerates, so exceptions thrown during filtering or sorting are not
        // caught here.
        try
        {
            // Handle case where source folder doesn't exist
            if (!Directory.Exists(aSourceFolder))
            {
                return Enumerable.Empty<FileInfo>();
            }

            // Add every file in the folder without any filter            
            var lFiles = new DirectoryInfo(aSourceFolder)
                .GetFiles("*.*", SearchOption.TopDirectoryOnly)
                .Where(x => x.IsModifiedAfterUtc(aLastUpdatedDateUtc))
                .OrderBy(x => x.TryGetLastModifiedUtc());

            // Files are returned oldest first by the later of creation and last write time in UTC.
            // A file counts only when that time is strictly after aLastUpdatedDateUtc, so a file
            // stamped exactly at the cutoff is skipped.
            return lFiles;
        }
        catch (Exception e)
        {
            // A listing failure is logged and gives an empty sequence, so the caller cannot tell
            // it apart from an empty or missing folder.
            Logs.Emit(SftpEventId.RemoteFileListError, e, $"Error retrieving file list from '{aSourceFolder}' folder");
            return Enumerable.Empty<FileInfo>();
        }
    }

    /// <summary>
    /// Lists files and directories in the source folder ordered by last modified date.
    /// </summary>
    /// <param name="aSourceFolder">Folder to list entries from.</param>
    /// <returns>Ordered list of <see cref="FileInfo"/> entries.</returns>
    public IEnumerable<FileInfo> ListAll(string aSourceFolder)
    {
        // Despite the summary, only files are listed here; GetFiles does not return
        // subdirectories.
        try
        {
            // Handle case where source folder doesn't exist
            if (!Directory.Exists(aSourceFolder))
            {
                return Enumerable.Empty<FileInfo>();
            }

            // Add every file in the folder without any filter            
            var lFiles = new DirectoryInfo(aSourceFolder)
                .GetFiles("*.*", SearchOption.TopDirectoryOnly)
                .OrderBy(x => x.TryGetLastModifiedUtc());

            // The order is the same as in List, but there is no date filter.
            return lFiles;
        }
        catch (Exception e)
        {
            Logs.Emit(SftpEventId.RemoteFileListError, e, $"Error retrieving file list from '{aSourceFolder}' folder");
            return Enumerable.Empty<FileInfo>();
        }
    }

    /// <summary>
    /// Move a file from one folder to another folder
    /// </summary>
    /// <param name="aFile">The file to move</param>
    /// <param name="aTargetFolder">The target folder to move the file.</param>
    public void MoveFile(FileInfo aFile, string aTargetFolder)
    {
        // Every failure is logged and swallowed, so the caller is never told whether the move
        // happened.
        try
        {
            // Log start moving file
            Logs.LogInfo(SftpEventId.FileMovingToFolder, $"Moving '{aFile.FullName}' file to '{aTargetFolder}' folder.");

            // Check if target folder exists, if not, create it
            if (!Directory.Exists(aTargetFolder))
            {
                // Log target folder not found and create it
                Logs.Emit(SftpEventId.FolderDoesNotExist, $"Target folder '{aTargetFolder}' does not exist. Trying to create the target folder.");
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(aTargetFolder);
                Logs.LogInfo(SftpEventId.FolderCreated, $"'{aTargetFolder}' folder created successfully.");
            }

            // Check if file already exists in target folder
            var lDestinationPath = Path.Combine(aTargetFolder, aFile.Name);
            // The file already in the target is renamed out of the way first, so the incoming file
            // takes the plain name. File.Move on .NET Framework cannot overwrite an existing file.
            if (File.Exists(lDestinationPath))
            {
                // Log file already exists in target folder
                Logs.LogWarning(SftpEventId.LocalFileExists, $"'{aFile.Name}' file exists in '{aTargetFolder}' folder.");

                // Rename currently file movind adding timestamp to it
                var lExtension = Path.GetExtension(lDestinationPath);
                // The stamp is local time to the second. For example, "report.csv" becomes "report
                // - 2024-01-31-14-05-09.csv". Two clashes within the same second produce the same
                // name, and that second rename throws.
                var lNewName = Path.GetFileNameWithoutExtension(lDestinationPath) +
                              " - " + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + lExtension;
                var lNewPath = Path.Combine(aTargetFolder, lNewName);

                // If this rename succeeds but the move below fails, the target keeps only the
                // renamed copy.
                File.Move(lDestinationPath, lNewPath);

                // Log file renamed in target folder
                Logs.LogInfo(SftpEventId.FileRenamedDuplicate, $"'{aFile.Name}' file renamed to '{lNewName}' in '{aTargetFolder}' folder.");
            }

            // The source file keeps its original name at the destination.
            File.Move(aFile.FullName, lDestinationPath);

            // Log end moving file
            Logs.LogInfo(SftpEventId.FileMovedToArchive, $"'{aFile.Name}' file moved successfully to '{aTargetFolder}' folder.");
        }
        catch (Exception e)
        {
            // aFile.Name is read here, so a null aFile throws a NullReferenceException out of the
            // catch block.
            Logs.Emit(SftpEventId.LocalFileErrorMoving, e, $"Error while attempting to move '{aFile.Name}' file to '{aTargetFolder}' folder.");
        }
    }

    /// <summary>
    /// Move files from one folder to another folder
    /// </summary>
    /// <param name="aFiles">The files to move.</param>
    /// <param name="aTargetFolder">The target folder to move the files.</param>
    public void MoveFiles(IEnumerable<FileInfo> aFiles, string aTargetFolder)
    {
        // Each file is handled on its own; a failed move does not stop the rest.
        foreach (var lFile in aFiles)
        {
            // aFiles is enumerated only once, so a deferred query from List is evaluated here.
            MoveFile(lFile, aTargetFolder);
        }
    }
}
