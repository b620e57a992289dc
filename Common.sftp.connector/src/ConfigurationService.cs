/*
 * Reads and writes the service configuration as an INI file. Global keys hold the service, logging
 * and log-sync settings, and each section named with the agency prefix holds one agency's input
 * folder and SFTP settings. Load starts from LoadDefaults and overrides only the keys that are
 * present and parse, clamping numbers into ranges and normalizing logon types, so an absent file
 * yields the defaults. Save turns a Configuration back into the same keys, leaving out empty
 * values and any credential that does not match the logon type. Both use the path given to the
 * constructor and read or write UTF-8.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using IniParser;
using IniParser.Model;

namespace Common.sftp.connector
{
    //==================
    // Public interface
    //==================
    public partial class ConfigurationService
    {
        /// <summary>
        /// Leaves FilePath null, so Load finds no file and returns the defaults.
        /// </summary>
        public ConfigurationService()
        { }

        public ConfigurationService(string aFilePath)
        {
            // The one path that Load reads from and Save writes to.
            FilePath = aFilePath;
        }
    }

    //===========
    // Constants
    //===========
    public partial class ConfigurationService
    {
        #region Constants
        //
        // Sections
        //
        private const string SECTION_AGENCY_PREFIX = "AGENCY:";

        //
        // Configuration Keys
        //
        private const string CONFIG_DISABLED = "disabled";
        /// <summary>
        /// Global key that Load reads as an integer and clamps to 1..86400.
        /// </summary>
        private const string CONFIG_SYNC_FREQUENCY = "sync.frequency";

        /// <summary>
        /// Global master switch. When it is false, Load ends with the event log, app log, error log
        /// and log-sync flags all off, whatever their own keys say.
        /// </summary>
        private const string CONFIG_LOGS_ENABLED = "logs.enabled";
        private const string CONFIG_LOGS_EVENTLOG_ENABLED = "eventlogs.enabled";
        private const string CONFIG_LOGS_APP_ENABLED = "app.logs.enabled";
        /// <summary>
        /// Like the error retention days, Load clamps this to 1..365.
        /// </summary>
        private const string CONFIG_LOGS_APP_RETAINED_FILE_DAYS = "app.logs.retained.file.days";
        private const string CONFIG_LOGS_ERROR_ENABLED = "error.logs.enabled";
        private const string CONFIG_LOGS_ERROR_RETAINED_FILE_DAYS = "error.logs.retained.file.days";
        private const string CONFIG_LOGS_PATH = "logs.path";
        private const string CONFIG_LOGS_SYNC_ENABLED = "logs.sync.enabled";
        /// <summary>
        /// Load clamps this to 60..86400, a higher lower bound than sync.frequency has.
        /// </summary>
        private const string CONFIG_LOGS_SYNC_FREQUENCY = "logs.sync.frequency";
        private const string CONFIG_LOGS_SYNC_SFTP_HOST = "logs.sync.sftp.host";
        /// <summary>
        /// Load clamps this to 1..65535, but Save writes it unclamped.
        /// </summary>
        private const string CONFIG_LOGS_SYNC_SFTP_PORT = "logs.sync.sftp.port";
        private const string CONFIG_LOGS_SYNC_SFTP_USERNAME = "logs.sync.sftp.username";
        /// <summary>
        /// Load trims and lowercases this value and falls back to "normal" when
        /// ServiceConfig.VALID_LOGON_TYPES does not contain it.
        /// </summary>
        private const string CONFIG_LOGS_SYNC_SFTP_LOGON_TYPE = "logs.sync.sftp.logon.type";
        /// <summary>
        /// Read and written only when the logon type is "normal"; the private key key is used only
        /// for "private-key".
        /// </summary>
        private const string CONFIG_LOGS_SYNC_SFTP_PASSWORD = "logs.sync.sftp.password";
        private const string CONFIG_LOGS_SYNC_SFTP_PRIVATE_KEY = "logs.sync.sftp.private.key";
        private const string CONFIG_LOGS_SYNC_SFTP_FOLDER = "logs.sync.sftp.folder";

        /// <summary>
        /// The keys from here down are looked up inside each agency section, not in the global
        /// part.
        /// </summary>
        private const string CONFIG_AGENCY_INPUT_FOLDER = "input.folder";
        /// <summary>
        /// Parsed as a bool. Load turns it off for an agency whose processed.files.folder is
        /// missing or blank.
        /// </summary>
        private const string CONFIG_AGENCY_MOVE_PROCESSED_FILES = "move.processed.files";
        private const string CONFIG_AGENCY_PROCESSED_FILES_FOLDER = "processed.files.folder";
        private const string CONFIG_AGENCY_SFTP_HOST = "sftp.host";
        private const string CONFIG_AGENCY_SFTP_PORT = "sftp.port";
        private const string CONFIG_AGENCY_SFTP_USERNAME = "sftp.username";
        private const string CONFIG_AGENCY_LOGON_TYPE = "sftp.logon.type";
        private const string CONFIG_AGENCY_SFTP_PASSWORD = "sftp.password";
        private const string CONFIG_AGENCY_SFTP_PRIVATE_KEY = "sftp.private.key";
        private const string CONFIG_AGENCY_SFTP_FOLDER = "sftp.folder";
        #endregion Constants
    }

    //================
    // Public methods
    //================
    public partial class ConfigurationService
    {
        /// <summary>
        /// Gets or sets FilePath of the Service Configuartion.
        /// </summary>
        private string FilePath { get; set; }

        /// <summary>
        /// Creates a Default form of the ServiceConfiguration.
        /// </summary>
        /// <returns>The Configuration with default values.</returns>
        public Configuration LoadDefaults()
        {
            // Each call builds a new object with a new empty Agencies list, so Load can change the
            // result freely and callers never share state through it.
            Configuration _Config = new Configuration()
            {
                // Service Properties
                Disabled = false,
                SyncFrequency = 10,

                LogsEnabled = true,
                LogsEventLogEnabled = true,
                LogsAppEnabled = true,
                LogsErrorsEnabled = true,
                LogsAppRetainedFileDays = 7,
                LogsErrorsRetainedFileDays = 15,
                LogsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"logs"),
                LogsSyncEnabled = false,
                LogsSyncTempFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"temp\elbetia-logs"),
                LogsSyncFrequency = 300,
                LogsSyncSFtpHost = "logs-sync.example",
                LogsSyncSFtpPort = 22,
                LogsSyncSFtpUsername = string.Empty,
                LogsSyncSFtpLogonType = "normal",
                LogsSyncSFtpPassword = string.Empty,
                LogsSyncSFtpPrivateKey = string.Empty,
                LogsSyncSFtpFolder = string.Empty,

                Agencies = new List<AgencyConfiguration>(),
            };

            return _Config;
        }

        /// <summary>
        /// Loads the Configuration from File Path.
        /// </summary>
        /// <returns>The ServiceConfiguration.</returns>
        public Configuration Load()
        {
            // Defaults come first, so a key that is absent or fails to parse keeps its default.
            Configuration _Config = LoadDefaults();

            // Any exception while reading or applying the file ends loading. The empty catch below
            // then returns the configuration as filled so far, with defaults for the rest.
            try
            {
                // A missing file, or a null FilePath, skips straight to returning the defaults.
                if (File.Exists(FilePath))
                {
                    FileIniDataParser _Parser = new FileIniDataParser();
                    // Read as UTF-8, the same encoding Save writes.
                    IniData _Data = _Parser.ReadFile(FilePath, System.Text.Encoding.UTF8);

                    // Load the Service Properties
                    bool _Disabled;
                    // bool.TryParse accepts only true or false, in any letter case; any other text
                    // keeps the default.
                    if (_Data.Global.ContainsKey(CONFIG_DISABLED) && bool.TryParse(_Data.Global[CONFIG_DISABLED], out _Disabled))
                        _Config.Disabled = _Disabled;

                    int _SyncFrequency;
                    // Clamped to 1..86400: a value of 0 becomes 1, and 100000 becomes 86400.
                    if (_Data.Global.ContainsKey(CONFIG_SYNC_FREQUENCY) && int.TryParse(_Data.Global[CONFIG_SYNC_FREQUENCY], out _SyncFrequency))
                        _Config.SyncFrequency = Math.Min(86400, Math.Max(1, _SyncFrequency));

                    bool _LogsEnabled;
                    // Must be read before the sub-log flags, because each of them is combined with
                    // it below.
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_ENABLED) && bool.TryParse(_Data.Global[CONFIG_LOGS_ENABLED], out _LogsEnabled))
                        _Config.LogsEnabled = _LogsEnabled;
                    // With logging off, a sub-log whose key is left out is off too.
                    if (!_Config.LogsEnabled)
                        _Config.LogsEventLogEnabled = _Config.LogsAppEnabled = _Config.LogsErrorsEnabled = false;

                    // Taken as written, with no check that the path exists or is non-empty.
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_PATH))
                        _Config.LogsPath = _Data.Global[CONFIG_LOGS_PATH];

                    bool _LogsEventLogEnabled;
                    // ANDed with the master switch: logs.enabled=false with eventlogs.enabled=true
                    // still gives false.
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_EVENTLOG_ENABLED) && bool.TryParse(_Data.Global[CONFIG_LOGS_EVENTLOG_ENABLED], out _LogsEventLogEnabled))
                        _Config.LogsEventLogEnabled = _LogsEventLogEnabled && _Config.LogsEnabled;

                    bool _LogsAppEnabled;
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_APP_ENABLED) && bool.TryParse(_Data.Global[CONFIG_LOGS_APP_ENABLED], out _LogsAppEnabled))
                        _Config.LogsAppEnabled = _LogsAppEnabled && _Config.LogsEnabled;

                    int _LogsAppRetainedFileDays;
                    // Clamped to 1..365: 0 becomes 1, and 500 becomes 365.
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_APP_RETAINED_FILE_DAYS) && int.TryParse(_Data.Global[CONFIG_LOGS_APP_RETAINED_FILE_DAYS], out _LogsAppRetainedFileDays))
                        _Config.LogsAppRetainedFileDays = Math.Min(365, Math.Max(1, _LogsAppRetainedFileDays));

                    bool _LogsErrorsEnabled;
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_ERROR_ENABLED) && bool.TryParse(_Data.Global[CONFIG_LOGS_ERROR_ENABLED], out _LogsErrorsEnabled))
                        _Config.LogsErrorsEnabled = _LogsErrorsEnabled && _Config.LogsEnabled;

                    int _LogsErrorsRetainedFileDays;
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_ERROR_RETAINED_FILE_DAYS) && int.TryParse(_Data.Global[CONFIG_LOGS_ERROR_RETAINED_FILE_DAYS], out _LogsErrorsRetainedFileDays))
                        _Config.LogsErrorsRetainedFileDays = Math.Min(365, Math.Max(1, _LogsErrorsRetainedFileDays));

                    bool _LogsSyncEnabled;
                    // Also ANDed with the master switch. The default is already false, so sync
                    // stays off whenever logging is off.
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_SYNC_ENABLED) && bool.TryParse(_Data.Global[CONFIG_LOGS_SYNC_ENABLED], out _LogsSyncEnabled))
                        _Config.LogsSyncEnabled = _LogsSyncEnabled && _Config.LogsEnabled;

                    int _LogsSyncFrequency;
                    // Clamped to 60..86400: 30 becomes 60.
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_SYNC_FREQUENCY) && int.TryParse(_Data.Global[CONFIG_LOGS_SYNC_FREQUENCY], out _LogsSyncFrequency))
                        _Config.LogsSyncFrequency = Math.Min(86400, Math.Max(60, _LogsSyncFrequency));

                    if (_Data.Global.ContainsKey(CONFIG_LOGS_SYNC_SFTP_HOST))
                        _Config.LogsSyncSFtpHost = _Data.Global[CONFIG_LOGS_SYNC_SFTP_HOST];

                    int _LogsSyncSFtpPort;
                    // Clamped to 1..65535; a value that is not an integer keeps port 22.
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_SYNC_SFTP_PORT) && int.TryParse(_Data.Global[CONFIG_LOGS_SYNC_SFTP_PORT], out _LogsSyncSFtpPort))
                        _Config.LogsSyncSFtpPort = Math.Min(65535, Math.Max(1, _LogsSyncSFtpPort));

                    string _LogsSyncSFtpLogonType;
                    if (_Data.Global.ContainsKey(CONFIG_LOGS_SYNC_SFTP_LOGON_TYPE))
                    {
                        // Example: " Private-Key " becomes "private-key". It is kept only if
                        // ServiceConfig.VALID_LOGON_TYPES contains it; otherwise the type is
                        // "normal".
                        _LogsSyncSFtpLogonType = _Data.Global[CONFIG_LOGS_SYNC_SFTP_LOGON_TYPE].Trim().ToLower();
                        _Config.LogsSyncSFtpLogonType = ServiceConfig.VALID_LOGON_TYPES.Contains(_LogsSyncSFtpLogonType) ? _LogsSyncSFtpLogonType : "normal";
                    }

                    if (_Data.Global.ContainsKey(CONFIG_LOGS_SYNC_SFTP_USERNAME))
                        _Config.LogsSyncSFtpUsername = _Data.Global[CONFIG_LOGS_SYNC_SFTP_USERNAME];

                    // Depends on the logon type resolved above. Only the credential that matches
                    // it is read, and a type other than these two reads neither.
                    switch (_Config.LogsSyncSFtpLogonType)
                    {
                        case "normal":
                            if (_Data.Global.ContainsKey(CONFIG_LOGS_SYNC_SFTP_PASSWORD))
                                _Config.LogsSyncSFtpPassword = _Data.Global[CONFIG_LOGS_SYNC_SFTP_PASSWORD];
                            break;

                        case "private-key":
                            if (_Data.Global.ContainsKey(CONFIG_LOGS_SYNC_SFTP_PRIVATE_KEY))
                                _Config.LogsSyncSFtpPrivateKey = _Data.Global[CONFIG_LOGS_SYNC_SFTP_PRIVATE_KEY];
                            break;
                    }

                    if (_Data.Global.ContainsKey(CONFIG_LOGS_SYNC_SFTP_FOLDER))
                        _Config.LogsSyncSFtpFolder = _Data.Global[CONFIG_LOGS_SYNC_SFTP_FOLDER];

                    //
                    // Load the Agency Configurations
                    // 
                    bool _AgencyMoveProcessedFiles = false;
                    // These two locals are the out targets for every section in the query. Each is
                    // read only after its own TryParse succeeded in the same element, so no value
                    // carries from one section to the next.
                    int _AgencySFtpPort = 22;

                    // Picks the sections whose name starts with the agency prefix and maps each to
                    // an AgencyConfiguration. Absent keys give null strings, port 22, logon type
                    // "normal" and MoveProcessedFiles false. ToList makes the list that the loop
                    // below edits in place.
                    _Config.Agencies = (from x in _Data.Sections
                                        where !string.IsNullOrEmpty(x.SectionName) && x.SectionName.StartsWith(SECTION_AGENCY_PREFIX)
                                        select new AgencyConfiguration()
                                        {
                                            // The code is the rest of the section name:
                                            // "AGENCY:ABC" gives "ABC", and a section named just
                                            // the prefix gives an empty code.
                                            Code = x.SectionName.Substring(SECTION_AGENCY_PREFIX.Length),

                                            InputFolder = _Data[x.SectionName].ContainsKey(CONFIG_AGENCY_INPUT_FOLDER) ? _Data[x.SectionName][CONFIG_AGENCY_INPUT_FOLDER] : null,
                                            MoveProcessedFiles = _Data[x.SectionName].ContainsKey(CONFIG_AGENCY_MOVE_PROCESSED_FILES) && bool.TryParse(_Data[x.SectionName][CONFIG_AGENCY_MOVE_PROCESSED_FILES], out _AgencyMoveProcessedFiles) && _AgencyMoveProcessedFiles,
                                            ProcessedFilesFolder = _Data[x.SectionName].ContainsKey(CONFIG_AGENCY_PROCESSED_FILES_FOLDER) ? _Data[x.SectionName][CONFIG_AGENCY_PROCESSED_FILES_FOLDER] : null,

                                            SFtpHost = _Data[x.SectionName].ContainsKey(CONFIG_AGENCY_SFTP_HOST) ? _Data[x.SectionName][CONFIG_AGENCY_SFTP_HOST] : null,
                                            SFtpPort = _Data[x.SectionName].ContainsKey(CONFIG_AGENCY_SFTP_PORT) && int.TryParse(_Data[x.SectionName][CONFIG_AGENCY_SFTP_PORT], out _AgencySFtpPort) ? Math.Min(65535, Math.Max(1, _AgencySFtpPort)) : 22,
                                            SFtpLogonType = _Data[x.SectionName].ContainsKey(CONFIG_AGENCY_LOGON_TYPE) ? _Data[x.SectionName][CONFIG_AGENCY_LOGON_TYPE] : "normal",
                                            SFtpUsername = _Data[x.SectionName].ContainsKey(CONFIG_AGENCY_SFTP_USERNAME) ? _Data[x.SectionName][CONFIG_AGENCY_SFTP_USERNAME] : null,
                                            SFtpPassword = _Data[x.SectionName].ContainsKey(CONFIG_AGENCY_SFTP_PASSWORD) ? _Data[x.SectionName][CONFIG_AGENCY_SFTP_PASSWORD] : null,
                                            SFtpPrivateKey = _Data[x.SectionName].ContainsKey(CONFIG_AGENCY_SFTP_PRIVATE_KEY) ? _Data[x.SectionName][CONFIG_AGENCY_SFTP_PRIVATE_KEY] : null,
                                            SFtpFolder = _Data[x.SectionName].ContainsKey(CONFIG_AGENCY_SFTP_FOLDER) ? _Data[x.SectionName][CONFIG_AGENCY_SFTP_FOLDER] : null,
                                        }).ToList();

                    foreach (AgencyConfiguration _AgencyConfiguration in _Config.Agencies)
                    {
                        //
                        // Validate Logon Type
                        //
                        string _AgencyLogonType = _AgencyConfiguration.SFtpLogonType.Trim().ToLower();
                        // Same normalization as the log-sync logon type; an absent key has already
                        // given "normal".
                        _AgencyConfiguration.SFtpLogonType = ServiceConfig.VALID_LOGON_TYPES.Contains(_AgencyLogonType) ? _AgencyLogonType : "normal";

                        // Clears the credential that the resolved type does not use, so callers
                        // see only the matching one; any other listed type keeps both.
                        switch (_AgencyConfiguration.SFtpLogonType)
                        {
                            case "normal":
                                _AgencyConfiguration.SFtpPrivateKey = null;
                                break;

                            case "private-key":
                                _AgencyConfiguration.SFtpPassword = null;
                                break;
                        }

                        //
                        // If 'move processed files' is enabled but the folder is not set, we need to turn off move processed files.
                        //
                        if (_AgencyConfiguration.MoveProcessedFiles && string.IsNullOrWhiteSpace(_AgencyConfiguration.ProcessedFilesFolder))
                            _AgencyConfiguration.MoveProcessedFiles = false;
                    }
                }
            }
            catch
            { }

            // Returns the defaults, a partly loaded result after an exception, or the fully loaded
            // configuration.
            return _Config;
        }

        /// <summary>
        /// Saves the Configuration in File.
        /// </summary>
        /// <param name="aConfig"></param>
        public void Save(Configuration aConfig)
        {
            // Starts from empty IniData, so only the keys set below end up in the written data.
            IniData _IniData = new IniData();

            //
            // Save the Service Properties
            // 
            _IniData.Global[CONFIG_DISABLED] = aConfig.Disabled.ToString();
            // Written only when set; on the next Load an absent key keeps the default of 10.
            if (aConfig.SyncFrequency != null)
                _IniData.Global[CONFIG_SYNC_FREQUENCY] = aConfig.SyncFrequency.Value.ToString();

            _IniData.Global[CONFIG_LOGS_ENABLED] = aConfig.LogsEnabled.ToString();
            _IniData.Global[CONFIG_LOGS_PATH] = aConfig.LogsPath.ToString();
            _IniData.Global[CONFIG_LOGS_EVENTLOG_ENABLED] = aConfig.LogsEventLogEnabled.ToString();
            _IniData.Global[CONFIG_LOGS_APP_ENABLED] = aConfig.LogsAppEnabled.ToString();
            // .Value is read with no HasValue check, so both retention-day values must be set
            // before calling Save.
            _IniData.Global[CONFIG_LOGS_APP_RETAINED_FILE_DAYS] = aConfig.LogsAppRetainedFileDays.Value.ToString();
            _IniData.Global[CONFIG_LOGS_ERROR_ENABLED] = aConfig.LogsErrorsEnabled.ToString();
            _IniData.Global[CONFIG_LOGS_ERROR_RETAINED_FILE_DAYS] = aConfig.LogsErrorsRetainedFileDays.Value.ToString();
            _IniData.Global[CONFIG_LOGS_SYNC_ENABLED] = aConfig.LogsSyncEnabled.ToString();
            // Written only with a value; otherwise Load keeps the default of 300.
            if (aConfig.LogsSyncFrequency.HasValue)
                _IniData.Global[CONFIG_LOGS_SYNC_FREQUENCY] = aConfig.LogsSyncFrequency.Value.ToString();
            // Empty strings are left out rather than written blank, so after an empty host Load
            // keeps its default host.
            if (!string.IsNullOrEmpty(aConfig.LogsSyncSFtpHost))
                _IniData.Global[CONFIG_LOGS_SYNC_SFTP_HOST] = aConfig.LogsSyncSFtpHost;
            // Written unclamped; Load clamps it into 1..65535 when it reads it back.
            _IniData.Global[CONFIG_LOGS_SYNC_SFTP_PORT] = aConfig.LogsSyncSFtpPort.ToString();
            // Written as given; Load normalizes it and falls back to "normal" if the value is
            // unknown.
            _IniData.Global[CONFIG_LOGS_SYNC_SFTP_LOGON_TYPE] = aConfig.LogsSyncSFtpLogonType;
            if (!string.IsNullOrEmpty(aConfig.LogsSyncSFtpUsername))
                _IniData.Global[CONFIG_LOGS_SYNC_SFTP_USERNAME] = aConfig.LogsSyncSFtpUsername;
            // Mirrors Load: only the credential matching the logon type is saved, and the other is
            // left out of the file.
            switch (aConfig.LogsSyncSFtpLogonType)
            {
                case "normal":
                    if (!string.IsNullOrEmpty(aConfig.LogsSyncSFtpPassword))
                        _IniData.Global[CONFIG_LOGS_SYNC_SFTP_PASSWORD] = aConfig.LogsSyncSFtpPassword;
                    break;

                case "private-key":
                    if (!string.IsNullOrEmpty(aConfig.LogsSyncSFtpPrivateKey))
                        _IniData.Global[CONFIG_LOGS_SYNC_SFTP_PRIVATE_KEY] = aConfig.LogsSyncSFtpPrivateKey;
                    break;
            }
            if (!string.IsNullOrEmpty(aConfig.LogsSyncSFtpFolder))
                _IniData.Global[CONFIG_LOGS_SYNC_SFTP_FOLDER] = aConfig.LogsSyncSFtpFolder;

            //
            // Save the Agency Configurations
            // 
            if (aConfig.Agencies != null && aConfig.Agencies.Any())
            {
                foreach (AgencyConfiguration _AgencyConfiguration in aConfig.Agencies)
                {
                    // Example: Code "ABC" gives section "AGENCY:ABC", which Load turns back into
                    // "ABC". Agencies sharing a Code write into one section, and later values
                    // replace earlier ones for the same key.
                    string _SectionName = SECTION_AGENCY_PREFIX + _AgencyConfiguration.Code;

                    if (!string.IsNullOrEmpty(_AgencyConfiguration.InputFolder))
                        _IniData[_SectionName][CONFIG_AGENCY_INPUT_FOLDER] = _AgencyConfiguration.InputFolder;
                    // Always written, true or false.
                    _IniData[_SectionName][CONFIG_AGENCY_MOVE_PROCESSED_FILES] = _AgencyConfiguration.MoveProcessedFiles.ToString();
                    // The folder is kept only while moving is on, so turning the flag off drops
                    // the folder from the file.
                    if (_AgencyConfiguration.MoveProcessedFiles && !string.IsNullOrEmpty(_AgencyConfiguration.ProcessedFilesFolder))
                        _IniData[_SectionName][CONFIG_AGENCY_PROCESSED_FILES_FOLDER] = _AgencyConfiguration.ProcessedFilesFolder;

                    if (!string.IsNullOrEmpty(_AgencyConfiguration.SFtpHost))
                        _IniData[_SectionName][CONFIG_AGENCY_SFTP_HOST] = _AgencyConfiguration.SFtpHost;
                    // Written as is; Load clamps it and uses 22 when the key is missing.
                    _IniData[_SectionName][CONFIG_AGENCY_SFTP_PORT] = _AgencyConfiguration.SFtpPort.ToString();
                    _IniData[_SectionName][CONFIG_AGENCY_LOGON_TYPE] = _AgencyConfiguration.SFtpLogonType;
                    if (!string.IsNullOrEmpty(_AgencyConfiguration.SFtpUsername))
                        _IniData[_SectionName][CONFIG_AGENCY_SFTP_USERNAME] = _AgencyConfiguration.SFtpUsername;
                    // Only the credential that matches the agency's logon type is written.
                    switch (_AgencyConfiguration.SFtpLogonType)
                    {
                        case "normal":
                            if (!string.IsNullOrEmpty(_AgencyConfiguration.SFtpPassword))
                                _IniData[_SectionName][CONFIG_AGENCY_SFTP_PASSWORD] = _AgencyConfiguration.SFtpPassword;
                            break;

                        case "private-key":
                            if (!string.IsNullOrEmpty(_AgencyConfiguration.SFtpPrivateKey))
                                _IniData[_SectionName][CONFIG_AGENCY_SFTP_PRIVATE_KEY] = _AgencyConfiguration.SFtpPrivateKey;
                            break;
                    }
                    if (!string.IsNullOrEmpty(_AgencyConfiguration.SFtpFolder))
                        _IniData[_SectionName][CONFIG_AGENCY_SFTP_FOLDER] = _AgencyConfiguration.SFtpFolder;
                }
            }

            FileIniDataParser _Parser = new FileIniDataParser();
            // Written as UTF-8, the encoding Load reads with.
            _Parser.WriteFile(FilePath, _IniData, System.Text.Encoding.UTF8);

        }
    }
}
