/*
 * Keeps one SftpClient per agency Code and uses it to list, upload and delete files in that
 * agency's SFtpFolder. Connect builds a client from an AgencyConfiguration with password or
 * private-key logon, decrypting the secret through CryptoService first, and stores the client
 * under the Code. List, UploadFile and DeleteFiles look that client up and call Connect again when
 * it is absent or disconnected. TestConnection instead opens a short-lived client and leaves the
 * dictionary untouched. Most failures are caught and written through Logs, so callers get false,
 * an empty list or nothing rather than an exception. Uploads are sent from a temporary local copy
 * of the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System.Xml;

namespace Common.sftp.connector
{
    public class SftpService
    {
        /// <summary>
        /// Keyed by agency Code. Connect overwrites an existing entry after closing it through
        /// Disconnect. Nothing in this class removes entries, so once a key is added it stays,
        /// possibly holding a disconnected client.
        /// </summary>
        private Dictionary<string, SftpClient> Sftp { get; set; }

        /// <summary>
        /// Runs once, before the class is first used. It changes ServicePointManager settings for
        /// the whole process, not just for this class.
        /// </summary>
        static SftpService()
        {
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.SystemDefault;
        }

        public SftpService()
        {
            Sftp = new Dictionary<string, SftpClient>();
        }

        /// <summary>
        /// Chooses the logon style by exact string match on SFtpLogonType. Any other value,
        /// including null or a different case such as "Normal", returns false and logs nothing. A
        /// null configuration throws here, because nothing catches it.
        /// </summary>
        public bool TestConnection(AgencyConfiguration? aAgencyConfig)
        {
            var result = false;

            switch (aAgencyConfig.SFtpLogonType)
            {
                case "normal":
                    result = TestConnection_LogonNormal(aAgencyConfig.SFtpHost, aAgencyConfig.SFtpPort, aAgencyConfig.SFtpUsername, aAgencyConfig.SFtpPassword, aAgencyConfig.SFtpFolder, aAgencyConfig.Code);
                    break;
                case "private-key":
                    result = TestConnection_LogonPrivateKey(aAgencyConfig.SFtpHost, aAgencyConfig.SFtpPort, aAgencyConfig.SFtpUsername, aAgencyConfig.SFtpPrivateKey, aAgencyConfig.SFtpFolder, aAgencyConfig.Code);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns false without logging when the host or username is blank or the password is
        /// empty. Otherwise it decrypts the password, connects, and lists sftpFolder. So true means
        /// the server accepted the login and the folder could be read. Any exception along the way,
        /// from decryption to a missing folder, is logged as a connection error and returns false.
        /// The code argument only adds an "for agency" clause to that message, and the client is
        /// disposed on every path.
        /// </summary>
        public bool TestConnection_LogonNormal(string? sftpHost, int sftpPort, string? sftpUsername, string? sftpPassword, string? sftpFolder, string? code = null)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(sftpHost) || string.IsNullOrWhiteSpace(sftpUsername) || string.IsNullOrEmpty(sftpPassword))
                {
                    return false;
                }

                var crypto = new CryptoService();
                var passphrase = crypto.DecryptPassword(sftpPassword);

                using (var sftp = new SftpClient(sftpHost, sftpPort, sftpUsername, passphrase))
                {
                    sftp.Connect();

                    if (sftp.IsConnected)
                    {
                        // The listing itself is discarded. Only whether it throws matters, because
                        // that proves the folder is reachable with these credentials.
                        sftp.ListDirectory(sftpFolder);

                        return true;
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.ConnectionError, ex, $"Error while testing connection to '{sftpHost}' server {(!string.IsNullOrWhiteSpace(code) ? $"for agency '{code}'" : string.Empty)}.");
                return false;
            }
        }

        /// <summary>
        /// Same flow as the password test. Here the stored key is decrypted into key text, and
        /// SSH.NET reads that text as if it were a key file.
        /// </summary>
        public bool TestConnection_LogonPrivateKey(string? sftpHost, int sftpPort, string? sftpUsername, string? sftpPrivateKey, string? sftpFolder, string? code = null)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(sftpHost) || string.IsNullOrWhiteSpace(sftpUsername) || string.IsNullOrEmpty(sftpPrivateKey))
                {
                    return false;
                }

                var crypto = new CryptoService();
                var privateKeyDecrypted = crypto.DecryptPassword(sftpPrivateKey);

                // PrivateKeyFile reads from a stream, so the decrypted key string is turned into
                // UTF-8 bytes in memory and never written to disk.
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(privateKeyDecrypted)))
                {
                    var privateKey = new PrivateKeyFile(stream);
                    var privateKeyAuthenticationMethod = new PrivateKeyAuthenticationMethod(sftpUsername, new[] { privateKey });

                    using (var sftp = new SftpClient(new ConnectionInfo(sftpHost, sftpPort, sftpUsername, privateKeyAuthenticationMethod)))
                    {
                        sftp.Connect();

                        if (sftp.IsConnected)
                        {
                            sftp.ListDirectory(sftpFolder);

                            return true;
                        }

                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.ConnectionError, ex, $"Error while testing connection to '{sftpHost}' server {(!string.IsNullOrWhiteSpace(code) ? $"for agency '{code}'" : string.Empty)}.");
                return false;
            }
        }

        public bool Connect(AgencyConfiguration? aAgencyConfig)
        {
            try
            {
                // Because && binds tighter than ||, the bracketed part is (normal and no password)
                // or (private-key and no key). For example, type "normal" with an empty password
                // fails here. Type "sftp-agent" with no password or key passes here and is
                // rejected by the else branch below. Only null or empty counts as missing in this
                // check, unlike the whitespace checks in the test methods.
                if (string.IsNullOrEmpty(aAgencyConfig.SFtpHost) || string.IsNullOrEmpty(aAgencyConfig.SFtpUsername) || (aAgencyConfig.SFtpLogonType == "normal" && string.IsNullOrEmpty(aAgencyConfig.SFtpPassword) || aAgencyConfig.SFtpLogonType == "private-key" && string.IsNullOrEmpty(aAgencyConfig.SFtpPrivateKey)))
                {
                    return false;
                }

                // Any previous client for this Code is disconnected before a new one is built, so
                // the replaced connection is not left open.
                Disconnect(aAgencyConfig);

                SftpClient? client = null;

                if (aAgencyConfig.SFtpLogonType == "normal")
                {
                    var crypto = new CryptoService();
                    var passphrase = crypto.DecryptPassword(aAgencyConfig.SFtpPassword);

                    client = new SftpClient(aAgencyConfig.SFtpHost, aAgencyConfig.SFtpPort, aAgencyConfig.SFtpUsername, passphrase);
                }
                else if (aAgencyConfig.SFtpLogonType == "private-key")
                {
                    var crypto = new CryptoService();
                    var privateKeyDecrypted = crypto.DecryptPassword(aAgencyConfig.SFtpPrivateKey);

                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(privateKeyDecrypted)))
                    {
                        var privateKey = new PrivateKeyFile(stream);
                        var privateKeyAuthenticationMethod = new PrivateKeyAuthenticationMethod(aAgencyConfig.SFtpUsername, new[] { privateKey });

                        client = new SftpClient(new ConnectionInfo(aAgencyConfig.SFtpHost, aAgencyConfig.SFtpPort, aAgencyConfig.SFtpUsername, privateKeyAuthenticationMethod));
                    }
                }
                else
                {
                    Logs.Emit(SftpEventId.ConnectionError, $"Unsupported logon type '{aAgencyConfig.SFtpLogonType}' for '{aAgencyConfig.SFtpHost}' server and agency '{aAgencyConfig.Code}'.");
                    return false;
                }

                if (client == null)
                {
                    Logs.Emit(SftpEventId.ConnectionError, $"Failed to create SFTP client for '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}'.");
                    return false;
                }

                // The client is stored before client.Connect runs. If Connect then throws, the
                // dictionary still holds this unconnected client and the method returns false.
                // Later List, UploadFile or DeleteFiles calls then see a disconnected client and
                // try Connect again.
                if (Sftp.ContainsKey(aAgencyConfig.Code))
                {
                    Sftp[aAgencyConfig.Code] = client;
                }
                else
                {
                    Sftp.Add(aAgencyConfig.Code, client);
                }

                // True only means Connect returned without throwing. Unlike TestConnection, the
                // folder is not checked here.
                client.Connect();

                return true;
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.ConnectionError, ex, $"Error while connecting to '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}'.");
                return false;
            }
        }

        /// <summary>
        /// Closes the stored client only when it exists and is connected. The dictionary entry is
        /// kept, so a later call finds it and reconnects. Errors are logged, not thrown.
        /// </summary>
        public void Disconnect(AgencyConfiguration? aAgencyConfig)
        {
            try
            {
                if (Sftp.ContainsKey(aAgencyConfig.Code))
                {
                    var sftp = Sftp[aAgencyConfig.Code];

                    if (sftp != null && sftp.IsConnected)
                    {
                        sftp.Disconnect();
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.DisconnectionError, ex, $"Error while attempting to disconnect from '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}'.");
            }
        }

        /// <summary>
        /// Makes sure a connected client exists, calling Connect when needed, then returns the
        /// names (not paths) of regular files with a length above zero in SFtpFolder. For example,
        /// a folder holding "a.xml" (120 bytes), "b.xml" (0 bytes) and a subfolder "old" yields
        /// only "a.xml". A connection or listing failure is logged and gives an empty sequence.
        /// </summary>
        public IEnumerable<string> List(AgencyConfiguration? aAgencyConfig)
        {
            try
            {
                SftpClient? sftp;

                if (Sftp.ContainsKey(aAgencyConfig.Code))
                {
                    sftp = Sftp[aAgencyConfig.Code];

                    if (sftp == null || !sftp.IsConnected)
                    {
                        Logs.LogWarning(SftpEventId.ReconnectionAttempt, $"Existing SFTP connection to '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}' was lost or closed. Trying to open new SFTP connection.");
                        if (Connect(aAgencyConfig))
                        {
                            Logs.LogInfo(SftpEventId.ConnectionEstablished, $"A new SFTP connection to '{aAgencyConfig.SFtpHost}' server was successfully opened for agency '{aAgencyConfig.Code}'.");
                        }
                        // This lookup works even when Connect failed, provided Connect had already
                        // stored a client. If this Code has no entry yet and Connect rejected the
                        // settings before storing one, the indexer throws KeyNotFoundException,
                        // which the outer catch logs as a list error.
                        sftp = Sftp[aAgencyConfig.Code];
                    }
                }
                else
                {
                    Logs.LogInfo(SftpEventId.ConnectionAttempt, $"Trying to open new SFTP connection to '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}'.");
                    if (Connect(aAgencyConfig))
                    {
                        Logs.LogInfo(SftpEventId.ConnectionEstablished, $"A new SFTP connection to '{aAgencyConfig.SFtpHost}' server was successfully opened for agency '{aAgencyConfig.Code}'.");
                    }
                    sftp = Sftp[aAgencyConfig.Code];
                }

                // After a failed reconnect, sftp is the stored but disconnected client, so this
                // check fails and the method logs and falls through to the empty result.
                if (sftp.IsConnected)
                {
                    // ToList forces the remote listing to run inside this try block. A deferred
                    // query would throw later, outside the catch, when the caller enumerates it.
                    return Sftp[aAgencyConfig.Code]
                        .ListDirectory(aAgencyConfig.SFtpFolder)
                        .Where(x => x.IsRegularFile && x.Length > 0)
                        .Select(x => x.Name)
                        .ToList();
                }

                Logs.Emit(SftpEventId.ConnectionError, $"'{aAgencyConfig.SFtpUsername}' client for agency '{aAgencyConfig.Code}' not connected to '{aAgencyConfig.SFtpHost}' server.");
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.RemoteFileListError, ex, $"Error while retrieving file list from '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}'.");
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Unlike List and DeleteFiles, this returns false as soon as a reconnect fails. When
        /// isLogFile is true, the agency Code is left out of every message and the copy is made by
        /// CopyLogFile, which may truncate, instead of CreateSafeCopy. After Connect returns true
        /// the indexer always finds the Code, because Connect stores the client before returning
        /// true.
        /// </summary>
        public bool UploadFile(AgencyConfiguration? aAgencyConfig, FileInfo aFile, bool isLogFile = false)
        {
            SftpClient? sftp;

            if (Sftp.ContainsKey(aAgencyConfig.Code))
            {
                sftp = Sftp[aAgencyConfig.Code];

                if (sftp == null || !sftp.IsConnected)
                {
                    Logs.LogWarning(SftpEventId.ReconnectionAttempt, $"Existing SFTP connection to '{aAgencyConfig.SFtpHost}' server {(!isLogFile ? $"for agency '{aAgencyConfig.Code}' " : string.Empty)}was lost or closed. Trying to open new sFTP connection.");

                    if (Connect(aAgencyConfig))
                    {
                        Logs.LogInfo(SftpEventId.ConnectionEstablished, $"A new SFTP connection to '{aAgencyConfig.SFtpHost}' server was successfully opened{(!isLogFile ? $" for agency '{aAgencyConfig.Code}'" : string.Empty)}.");
                    }
                    else
                    {
                        Logs.Emit(SftpEventId.ConnectionError, $"Error while connecting to '{aAgencyConfig.SFtpHost}' server{(!isLogFile ? $" for agency '{aAgencyConfig.Code}'" : string.Empty)}.");
                        return false;
                    }

                    sftp = Sftp[aAgencyConfig.Code];
                }
            }
            else
            {
                Logs.LogInfo(SftpEventId.ConnectionAttempt, $"Trying to open new SFTP connection to '{aAgencyConfig.SFtpHost}' server{(!isLogFile ? $" for agency '{aAgencyConfig.Code}'" : string.Empty)}.");
                if (Connect(aAgencyConfig))
                {
                    Logs.LogInfo(SftpEventId.ConnectionEstablished, $"A new SFTP connection to '{aAgencyConfig.SFtpHost}' server was successfully opened{(!isLogFile ? $" for agency '{aAgencyConfig.Code}'" : string.Empty)}.");
                }
                else
                {
                    Logs.Emit(SftpEventId.ConnectionError, $"Error while connecting to '{aAgencyConfig.SFtpHost}' server{(!isLogFile ? $" for agency '{aAgencyConfig.Code}'" : string.Empty)}.");
                    return false;
                }

                sftp = Sftp[aAgencyConfig.Code];
            }

            if (sftp.IsConnected)
            {
                Logs.LogInfo(SftpEventId.FileUploadStarted, $"Uploading '{aFile.Name}' file to '{aAgencyConfig.SFtpHost}' server{(!isLogFile ? $" for agency '{aAgencyConfig.Code}'" : string.Empty)}.");

                // Starts empty so the finally block can tell whether a temporary file was ever
                // created.
                var tempFile = string.Empty;

                try
                {
                    // GetTempFileName creates an empty file on disk. The source is copied into it
                    // and uploaded from there, so the original can keep being written during the
                    // transfer. The temp file is removed in finally whether the upload succeeds or
                    // fails.
                    tempFile = Path.GetTempFileName();
                    bool copySuccess = false;

                    if (isLogFile)
                    {
                        copySuccess = CopyLogFile(aFile.FullName, tempFile);
                    }
                    else
                    {
                        copySuccess = CreateSafeCopy(aFile.FullName, tempFile);
                    }

                    if (!copySuccess)
                    {
                        Logs.Emit(SftpEventId.FileUploadError, $"Could not create consistent copy of '{aFile.Name}'");
                        return false;
                    }

                    // FileShare.None keeps other processes from changing the temporary copy while
                    // it is being sent.
                    using (var stream = new FileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        if (stream == null)
                        {
                            Logs.Emit(SftpEventId.FileUploadError, $"Failed to open file stream for '{aFile.Name}' file{(!isLogFile ? $" for agency '{aAgencyConfig.Code}'" : string.Empty)}.");
                            return false;
                        }

                        // The remote path is SFtpFolder with trailing slashes removed, then "/"
                        // and the local file name. For example, "/in/" or "/in//" with
                        // "orders.xml" both give "/in/orders.xml", and an empty folder gives
                        // "/orders.xml".
                        sftp.UploadFile(stream, $"{aAgencyConfig.SFtpFolder.TrimEnd('/')}/{aFile.Name}");

                        Logs.LogInfo(SftpEventId.FileUploadCompleted, $"'{aFile.Name}' file uploaded successfully to '{aAgencyConfig.SFtpHost}' server{(!isLogFile ? $" for agency '{aAgencyConfig.Code}'" : string.Empty)}.");
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Logs.Emit(SftpEventId.FileUploadError, ex, $"Error while uploading '{aFile.Name}' file to '{aAgencyConfig.SFtpHost}' server{(!isLogFile ? $" for agency '{aAgencyConfig.Code}'" : string.Empty)}.");
                    return false;
                }
                finally
                {
                    if (!string.IsNullOrEmpty(tempFile) && File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }
                }
            }

            Logs.Emit(SftpEventId.ConnectionError, $"'{aAgencyConfig.SFtpUsername}' client {(!isLogFile ? $"for agency '{aAgencyConfig.Code}' " : string.Empty)}not connected to '{aAgencyConfig.SFtpHost}' server. Attempt to upload '{aFile.Name}' file to '{aAgencyConfig.SFtpHost}' server {(!isLogFile ? $"for agency '{aAgencyConfig.Code}' " : string.Empty)}failed.");
            return false;
        }

        /// <summary>
        /// Uses the same connect-or-reconnect lookup as List, then deletes each name under
        /// SFtpFolder. Each deletion has its own try block, so one failure is logged and the loop
        /// moves on to the next name. The outer catch only covers connection and lookup failures.
        /// The names are expected to be bare file names, such as those List returns.
        /// </summary>
        public void DeleteFiles(AgencyConfiguration? aAgencyConfig, IEnumerable<string> aFileNames)
        {
            try
            {
                SftpClient? sftp;

                if (Sftp.ContainsKey(aAgencyConfig.Code))
                {
                    sftp = Sftp[aAgencyConfig.Code];

                    if (sftp == null || !sftp.IsConnected)
                    {
                        Logs.LogWarning(SftpEventId.ReconnectionAttempt, $"Existing SFTP connection to '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}' was lost or closed. Trying to open new SFTP connection.");
                        if (Connect(aAgencyConfig))
                        {
                            Logs.LogInfo(SftpEventId.ConnectionEstablished, $"A new SFTP connection to '{aAgencyConfig.SFtpHost}' server was successfully opened for agency '{aAgencyConfig.Code}'.");
                        }
                        sftp = Sftp[aAgencyConfig.Code];
                    }
                }
                else
                {
                    Logs.LogInfo(SftpEventId.ConnectionAttempt, $"Trying to open new SFTP connection to '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}'.");
                    if (Connect(aAgencyConfig))
                    {
                        Logs.LogInfo(SftpEventId.ConnectionEstablished, $"A new SFTP connection to '{aAgencyConfig.SFtpHost}' server was successfully opened for agency '{aAgencyConfig.Code}'.");
                    }
                    sftp = Sftp[aAgencyConfig.Code];
                }

                if (sftp.IsConnected)
                {
                    // Trailing slashes are trimmed so the "/" added below never doubles. For
                    // example, "/out/" and "a.xml" give "/out/a.xml".
                    var path = aAgencyConfig.SFtpFolder.TrimEnd(new[] { '/' });

                    foreach (var name in aFileNames)
                    {
                        try
                        {
                            Logs.LogInfo(SftpEventId.FileDeleteStarted, $"Deleting '{name}' file from '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}'.");
                            sftp.DeleteFile($"{path}/{name}");
                            Logs.LogInfo(SftpEventId.FileDeleteCompleted, $"'{name}' file deleted successfully from '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}'.");
                        }
                        catch (Exception ex)
                        {
                            Logs.Emit(SftpEventId.FileDeleteError, ex, $"Error while deleting '{name}' file from '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}'.");
                        }
                    }
                }
                else
                {
                    Logs.Emit(SftpEventId.ConnectionError, $"'{aAgencyConfig.SFtpUsername}' client for agency '{aAgencyConfig.Code}' not connected to '{aAgencyConfig.SFtpHost}' server.");
                }
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.FileDeleteError, ex, $"Error while deleting files from '{aAgencyConfig.SFtpHost}' server for agency '{aAgencyConfig.Code}'.");
            }
        }

        /// <summary>
        /// Copies sourceFile to targetFile and returns true only when the copied length equals the
        /// source length. A mismatch, such as a source that grew during the copy, returns false at
        /// once without retrying.
        /// </summary>
        private bool CreateSafeCopy(string sourceFile, string targetFile, int maxRetries = 5)
        {
            for (int i = 0; i < maxRetries; i++)
            {
                try
                {
                    // FileShare.ReadWrite lets the file be read while another process still has it
                    // open for writing. FileMode.Create on the target overwrites the empty temp
                    // file.
                    using (var source = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        var sourceInfo = new FileInfo(sourceFile);

                        using (var target = new FileStream(targetFile, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            source.CopyTo(target);
                        }

                        var targetInfo = new FileInfo(targetFile);
                        return sourceInfo.Length == targetInfo.Length;
                    }
                }
                catch (IOException) when (i < maxRetries - 1)
                {
                    // The delay grows with each attempt: with the default of 5 attempts, the waits
                    // are 500, 1000, 1500 and 2000 ms. On the last attempt the filter is false, so
                    // the IOException reaches UploadFile's catch. Any other exception type escapes
                    // on the first attempt. The final return false is reached only when maxRetries
                    // is zero or less.
                    System.Threading.Thread.Sleep(500 * (i + 1));
                }
            }

            return false;
        }

        /// <summary>
        /// Copies a log file that may still be open for writing, and stops shortly after 100 MiB.
        /// It returns true even when it stopped early, so the truncated copy is still uploaded. Any
        /// failure is logged and returns false, with no retry.
        /// </summary>
        private bool CopyLogFile(string source, string target)
        {
            try
            {
                using (var input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var output = File.Create(target))
                {
                    byte[] buffer = new byte[81920]; // 80KB buffer
                    int bytesRead;
                    long totalBytes = 0;

                    while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, bytesRead);
                        // The limit is checked after each write, so the copy can exceed
                        // 104,857,600 bytes by up to one buffer. At most it reaches 104,857,600 +
                        // 81,920 = 104,939,520 bytes.
                        totalBytes += bytesRead;

                        // Size limit to prevent excessive uploads: 100MB
                        if (totalBytes > 100 * 1024 * 1024)
                        {
                            Logs.LogWarning(SftpEventId.LargeFile, "Log file truncated at 100MB for upload");
                            break;
                        }
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.FileCopyError, ex, "Error copying log file");
                return false;
            }
        }

        /// <summary>
        /// Reads the whole source into memory, decodes it as UTF-8 and parses it as XML. It writes
        /// the target only if parsing succeeds, so an invalid or partly written file never produces
        /// a target.
        /// </summary>
        private bool CopyXmlFileWithValidation(string source, string target, int maxRetries = 5)
        {
            for (int i = 0; i < maxRetries; i++)
            {
                try
                {
                    // Read file bytes quickly
                    byte[] fileBytes;
                    using (var input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        fileBytes = new byte[input.Length];
                        input.Read(fileBytes, 0, fileBytes.Length);
                    }

                    // Validate XML
                    var xmlContent = Encoding.UTF8.GetString(fileBytes);
                    var xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.LoadXml(xmlContent); // Throws if invalid

                    // Write to target if valid
                    File.WriteAllBytes(target, fileBytes);
                    return true;
                }
                catch (System.Xml.XmlException)
                {
                    // Only XmlException is retried, after a fixed 500 ms wait, so a file still
                    // being written has time to become complete XML. With the default of 5
                    // attempts, a file that is still invalid after the fifth read returns false.
                    // An IOException from the read or write is not caught here.
                    if (i < maxRetries - 1)
                    {
                        System.Threading.Thread.Sleep(500);
                        continue;
                    }
                    return false;
                }
            }

            return false;
        }
    }
}
