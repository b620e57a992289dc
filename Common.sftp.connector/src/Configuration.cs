/*
 * Holds the connector's settings: base sync switches, local log options, an SFTP target for
 * syncing log files, and the list of agency configurations. Its property defaults start log
 * syncing on port 22 with the "normal" logon type, which SftpService recognises alongside
 * "private-key".
 */
using System;
using System.Collections.Generic;

namespace Common.sftp.connector
{
    public class Configuration
    {
        /// <summary>
        /// Reads the object stored under the "Configuration" key of the current AppDomain. When
        /// that slot is empty or holds another type, it returns whatever
        /// ConfigurationService.LoadDefaults produces, and it calls that again on every such
        /// access.
        /// </summary>
        public static Configuration Ini => AppDomain.CurrentDomain.GetData("Configuration") as Configuration ?? new ConfigurationService().LoadDefaults();

        #region Base

        public bool Disabled { get; set; }
        public int? SyncFrequency { get; set; }

        #endregion

        public bool LogsEnabled { get; set; }
        public bool LogsEventLogEnabled { get; set; }
        public bool LogsAppEnabled { get; set; }
        public bool LogsErrorsEnabled { get; set; }
        public string? LogsPath { get; set; }
        public int? LogsAppRetainedFileDays { get; set; }
        public int? LogsErrorsRetainedFileDays { get; set; }

        public bool LogsSyncEnabled { get; set; }
        public int? LogsSyncFrequency { get; set; }
        public string? LogsSyncTempFolder { get; set; } = string.Empty;
        public string? LogsSyncSFtpHost { get; set; } = "logs-sftp.example";
        public int LogsSyncSFtpPort { get; set; } = 22;
        public string? LogsSyncSFtpUsername { get; set; } = string.Empty;
        public string? LogsSyncSFtpLogonType { get; set; } = "normal";
        public string? LogsSyncSFtpPassword { get; set; } = string.Empty;
        public string? LogsSyncSFtpPrivateKey { get; set; } = string.Empty;
        public string? LogsSyncSFtpFolder { get; set; } = string.Empty;

        public List<AgencyConfiguration>? Agencies { get; set; }

    }
}
