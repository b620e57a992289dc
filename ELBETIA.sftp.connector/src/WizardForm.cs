/*
 * Runs the connector's setup wizard, which has four pages: a status page, a per-agency SFTP and
 * folder page, a logging and log-sync page, and a final page that checks everything before Finish
 * writes the .ini beside the executable and then stops, restarts or installs the Windows service.
 * The constructor loads Program.Config into the controls, and while IsInitConfig is true most
 * change handlers do nothing. Only one agency is on screen at a time: CurrentAgencyIndex names it,
 * and SaveAgencyConfig copies the controls back into Program.Config.Agencies before another agency
 * is shown, a page changes, a test runs or Finish saves. CheckedPages records which pages last
 * passed their checks. Edits clear the matching flag, and the Test button and the final page
 * re-run checks only where the flag is clear.
 */
using AdvancedWizardControl.EventArguments;
using Common.sftp.connector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;

namespace ELBETIA.sftp.connector
{
    public partial class WizardForm : Form
    {
        /// <summary>
        /// Bit values combined in CheckedPages. AgenciesConfig (1) and AdditionalSettings (2) can
        /// both be set, giving 3, and None (0) means neither page has passed its checks since it
        /// was last edited.
        /// </summary>
        private enum WizardPages
        {
            None = 0,
            AgenciesConfig = 1,
            AdditionalSettings = 2
        }

        /// <summary>
        /// Upper bound for each wait on a service stop or start. Past it, WaitForStatus throws, and
        /// the two service helpers catch and log that exception.
        /// </summary>
        private static readonly TimeSpan ServiceStateChangeTimeout = TimeSpan.FromSeconds(30.0);

        /// <summary>
        /// Widths of the two access boxes as laid out by the designer, captured before any logon
        /// type switch. Private-key mode restores this narrower width so the browse and remove
        /// buttons beside the box stay uncovered. Password mode widens the box to match the user
        /// name box.
        /// </summary>
        private Size OriginalSize_txtSFtpAccess = new Size();
        private Size OriginalSize_txtLogsSyncSFtpAccess = new Size();

        /// <summary>
        /// Which pages have passed their checks. It starts at None, so the first arrival on the
        /// final page runs every check.
        /// </summary>
        private WizardPages CheckedPages { get; set; }

        /// <summary>
        /// Position, in both Program.Config.Agencies and lbAgencies, of the agency the agencies
        /// page shows. Add, rename and delete keep the two lists in the same order, so one index
        /// serves both.
        /// </summary>
        private int CurrentAgencyIndex { get; set; }

        /// <summary>
        /// Set only by Finish, so that FormClosing skips its confirmation prompt for the close that
        /// follows.
        /// </summary>
        private bool IsWizardCompleted { get; set; }

        /// <summary>
        /// True while code fills controls itself. Handlers that check it then skip clearing check
        /// flags and skip cascading enabled states. It starts true, so guarded handlers stay quiet
        /// until ReadInitConfiguration lowers it.
        /// </summary>
        private bool IsInitConfig { get; set; } = true;

        /// <summary>
        /// Validator handed to InputBox when adding or renaming an agency. It returns the error
        /// text to show, or an empty string when the code is acceptable. Codes are compared after
        /// ToUpper, so "abc" is rejected when "ABC" already exists.
        /// </summary>
        private InputBoxValidation AgencyCode_Validation = new InputBoxValidation(delegate (string AgencyCode)
        {
            if (string.IsNullOrEmpty(AgencyCode))
            {
                return "Agency Code cannot be empty";
            }
            if (Program.Config.Agencies != null && Program.Config.Agencies.Where((AgencyConfiguration x) => x.Code.ToUpper() == AgencyCode.ToUpper()).Any())
            {
                return "Agency Code in use";
            }
            return string.Empty;
        });
        /// <summary>
        /// Encrypted log-sync credentials and logon type as they stand during this session. The
        /// logon type combo handler reads and writes these fields so it can show the other
        /// credential again after a switch, while Finish encrypts the access box text itself.
        /// </summary>
        private string Config_LogsSyncSFtpPassword = null;

        private string Config_LogsSyncSFtpPrivateKey = null;
        private string Config_LogsSyncSFtpLogonType = "normal";

        /// <summary>
        /// The controls must exist before ReadInitConfiguration fills them, so these two calls must
        /// stay in this order.
        /// </summary>
        public WizardForm()
        {
            InitializeComponent();
            ReadInitConfiguration();
        }

        /// <summary>
        /// Loads the configuration into every control. When the program is started with
        /// /after-install (compared in lower case), it first looks for a Configuration.ini beside
        /// the program that launched the installer, copies it over this executable's .ini, and
        /// reloads Program.Config.
        /// </summary>
        private void ReadInitConfiguration()
        {
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            if (commandLineArgs != null && commandLineArgs.Any((string arg) => "/after-install".Equals(arg.ToLower())))
            {
                string launcherPath = string.Empty;
                // Each msiexec process whose window title matches overwrites launcherPath, so the
                // last match in the list decides. A launcher whose path lies under c:\windows
                // resets launcherPath to empty, and then no file is copied.
                List<Process> installers = Process.GetProcessesByName("msiexec").ToList();
                foreach (Process installer in installers)
                {
                    if (installer.MainWindowTitle != null && installer.MainWindowTitle.StartsWith("Harborline - SFTP Connector"))
                    {
                        // Takes the executable path of the process that Parent() returns for the
                        // installer.
                        launcherPath = installer.Parent().MainModule.FileName;
                        if (launcherPath.ToLower().Contains("c:\\windows"))
                        {
                            launcherPath = string.Empty;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(launcherPath))
                {
                    string path = Path.Combine(Path.GetDirectoryName(launcherPath), "Configuration.ini");
                    if (File.Exists(path))
                    {
                        // The target is the executable path with its extension changed to .ini,
                        // the same file Finish saves to. overwrite: true replaces any existing
                        // file.
                        File.Copy(path, Path.ChangeExtension(Application.ExecutablePath, ".ini"), overwrite: true);
                        Program.ReloadConfig();
                    }
                }
            }
            // The guard stays raised for the whole load and is lowered only at the very end, so
            // every handler that checks it stays silent while the values below are assigned.
            IsInitConfig = true;
            rbConnectorEnabled.Checked = !Program.Config.Disabled;
            rbConnectorDisabled.Checked = Program.Config.Disabled;
            lbAgencies.Items.Clear();
            // A null or empty agency list becomes a list holding one default agency. The page then
            // always has an agency to show, and CurrentAgencyIndex 0 is valid.
            if (Program.Config.Agencies == null)
            {
                Program.Config.Agencies = new List<AgencyConfiguration>();
            }
            if (!Program.Config.Agencies.Any())
            {
                Program.Config.Agencies.Add(new AgencyConfiguration());
            }
            foreach (AgencyConfiguration agency in Program.Config.Agencies)
            {
                lbAgencies.Items?.Add(agency.Code);
            }
            CurrentAgencyIndex = 0;
            // Setting the selection raises ListBoxAgencies_SelectedIndexChanged, which returns
            // because IsInitConfig is true. SetSFtpPageValues below does the loading instead.
            lbAgencies.SelectedIndex = CurrentAgencyIndex;
            // These sizes must be captured before SetSFtpPageValues and the logon type switch
            // below change the widths of the access boxes.
            OriginalSize_txtSFtpAccess = new Size(txtSFtpAccess.Size.Width, txtSFtpAccess.Size.Height);
            OriginalSize_txtLogsSyncSFtpAccess = new Size(txtLogsSyncSFtpAccess.Size.Width, txtLogsSyncSFtpAccess.Size.Height);
            SetSFtpPageValues(CurrentAgencyIndex);
            SetDeleteButtonState();
            // A missing SyncFrequency defaults to 10 seconds, shown as 0 h, 0 min, 10 s. A stored
            // 3725 is shown as 1 h, 2 min, 5 s.
            Tuple<int, int, int> syncFrequency = SecondsToTime(Program.Config.SyncFrequency ?? 10);
            numSFtpSyncFreq_Hours.Value = syncFrequency.Item1;
            numSFtpSyncFreq_Minutes.Value = syncFrequency.Item2;
            numSFtpSyncFreq_Seconds.Value = syncFrequency.Item3;
            // Enabled states follow the master checkboxes. Event log, app log and error log need
            // logging on. Each retention box also needs its own log type checked. The folder needs
            // either app or error logging.
            chkbLogsEnabled.Checked = Program.Config.LogsEnabled;
            chkbWinEventLogsEnabled.Enabled = chkbLogsEnabled.Checked;
            chkbWinEventLogsEnabled.Checked = Program.Config.LogsEventLogEnabled;
            chkbAppLogsEnabled.Enabled = chkbLogsEnabled.Checked;
            chkbAppLogsEnabled.Checked = Program.Config.LogsAppEnabled;
            lblAppLogsRetain_Days.Enabled = chkbLogsEnabled.Checked && chkbAppLogsEnabled.Checked;
            numAppLogsRetain_Days.Enabled = lblAppLogsRetain_Days.Enabled;
            // Stored retention days are clamped into the box range 1 to 365, so 0 becomes 1 and
            // 400 becomes 365. When no value is stored, the defaults are 7 days for app logs and
            // 15 days for error logs.
            numAppLogsRetain_Days.Value = (Program.Config.LogsAppRetainedFileDays.HasValue ? Math.Min(365, Math.Max(1, Program.Config.LogsAppRetainedFileDays.Value)) : 7);
            chkbErrorLogsEnabled.Enabled = chkbLogsEnabled.Checked;
            chkbErrorLogsEnabled.Checked = Program.Config.LogsErrorsEnabled;
            lblErrorLogsRetain_Days.Enabled = chkbLogsEnabled.Checked && chkbErrorLogsEnabled.Checked;
            numErrorLogsRetain_Days.Enabled = lblErrorLogsRetain_Days.Enabled;
            numErrorLogsRetain_Days.Value = (Program.Config.LogsErrorsRetainedFileDays.HasValue ? Math.Min(365, Math.Max(1, Program.Config.LogsErrorsRetainedFileDays.Value)) : 15);
            lblLocalLogsFolder.Enabled = chkbLogsEnabled.Checked && (chkbAppLogsEnabled.Checked || chkbErrorLogsEnabled.Checked);
            txtLocalLogsFolder.Enabled = lblLocalLogsFolder.Enabled;
            // An empty or whitespace-only LogsPath is shown as "logs".
            txtLocalLogsFolder.Text = (string.IsNullOrWhiteSpace(Program.Config.LogsPath) ? "logs" : Program.Config.LogsPath);
            btnBrowseLogsFolder.Enabled = lblLocalLogsFolder.Enabled;
            chkbLogSyncEnabled.Enabled = chkbLogsEnabled.Checked;
            chkbLogSyncEnabled.Checked = Program.Config.LogsSyncEnabled;
            // Every log-sync control is enabled only when both logging and log sync are checked.
            lblLogsSFtpSyncFreq.Enabled = chkbLogsEnabled.Checked && chkbLogSyncEnabled.Checked;
            // A missing LogsSyncFrequency defaults to 300 seconds, shown as 0 h 5 min. Log sync
            // has no seconds box, so Item3 is not used.
            Tuple<int, int, int> logsSyncFrequency = SecondsToTime(Program.Config.LogsSyncFrequency ?? 300);
            numLogsSFtpSyncFreq_Hours.Enabled = lblLogsSFtpSyncFreq.Enabled;
            numLogsSFtpSyncFreq_Hours.Value = logsSyncFrequency.Item1;
            numLogsSFtpSyncFreq_Minutes.Enabled = lblLogsSFtpSyncFreq.Enabled;
            numLogsSFtpSyncFreq_Minutes.Value = logsSyncFrequency.Item2;
            lblLogsSyncSFtpServer.Enabled = lblLogsSFtpSyncFreq.Enabled;
            lblLogsSyncSFtpHost.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpHost.Enabled = lblLogsSyncSFtpHost.Enabled;
            // An empty host falls back to a built-in default host name.
            txtLogsSyncSFtpHost.Text = (string.IsNullOrWhiteSpace(Program.Config.LogsSyncSFtpHost) ? "logs.harborline.example" : Program.Config.LogsSyncSFtpHost);
            lblLogsSyncSFtpPort.Enabled = lblLogsSyncSFtpServer.Enabled;
            numLogsSyncSFtpPort.Enabled = lblLogsSyncSFtpPort.Enabled;
            numLogsSyncSFtpPort.Value = Program.Config.LogsSyncSFtpPort;
            lblLogsSyncSFtpLogonType.Enabled = lblLogsSyncSFtpServer.Enabled;
            cbLogsSyncSFtpLogonType.Enabled = lblLogsSyncSFtpLogonType.Enabled;
            lblLogsSyncSFtpUsername.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpUsername.Enabled = lblLogsSyncSFtpUsername.Enabled;
            txtLogsSyncSFtpUsername.Text = Program.Config.LogsSyncSFtpUsername;
            lblLogsSyncSFtpAccess.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpAccess.Enabled = lblLogsSyncSFtpAccess.Enabled;
            btnLogsSyncSFtpBrowsePrivateKey.Enabled = lblLogsSyncSFtpServer.Enabled;
            btnLogsSyncSFtpRemovePrivateKey.Enabled = lblLogsSyncSFtpServer.Enabled;
            // Sets the label, width, read-only state and key buttons for the stored logon type.
            // Any value other than "normal" or "private-key" changes none of these controls.
            switch (Program.Config.LogsSyncSFtpLogonType)
            {
                case "normal":
                    cbLogsSyncSFtpLogonType.SelectedIndex = 0;
                    lblLogsSyncSFtpAccess.Text = "Password:";
                    txtLogsSyncSFtpAccess.Width = txtLogsSyncSFtpUsername.Width;
                    txtLogsSyncSFtpAccess.ReadOnly = false;
                    btnLogsSyncSFtpBrowsePrivateKey.Visible = false;
                    btnLogsSyncSFtpRemovePrivateKey.Visible = false;
                    break;
                case "private-key":
                    cbLogsSyncSFtpLogonType.SelectedIndex = 1;
                    lblLogsSyncSFtpAccess.Text = "Private Key:";
                    txtLogsSyncSFtpAccess.Width = OriginalSize_txtLogsSyncSFtpAccess.Width;
                    txtLogsSyncSFtpAccess.ReadOnly = true;
                    btnLogsSyncSFtpBrowsePrivateKey.Visible = true;
                    btnLogsSyncSFtpRemovePrivateKey.Visible = true;
                    break;
            }
            // The stored encrypted values are kept here so the logon type combo handler can swap
            // between password and key without reading Program.Config.
            Config_LogsSyncSFtpLogonType = Program.Config.LogsSyncSFtpLogonType;
            Config_LogsSyncSFtpPassword = Program.Config.LogsSyncSFtpPassword;
            Config_LogsSyncSFtpPrivateKey = Program.Config.LogsSyncSFtpPrivateKey;
            // The box is cleared and the form repainted before decryption runs, so the previous
            // text does not stay visible meanwhile.
            txtLogsSyncSFtpAccess.Text = string.Empty;
            Application.DoEvents();
            Refresh();
            // Only the credential matching the logon type is decrypted. Any exception from
            // CryptoService leaves the box empty instead of stopping the load.
            try
            {
                switch (Program.Config.LogsSyncSFtpLogonType)
                {
                    case "normal":
                        txtLogsSyncSFtpAccess.Text = (string.IsNullOrEmpty(Config_LogsSyncSFtpPassword) ? string.Empty : new CryptoService().DecryptPassword(Config_LogsSyncSFtpPassword));
                        break;
                    case "private-key":
                        txtLogsSyncSFtpAccess.Text = (string.IsNullOrEmpty(Config_LogsSyncSFtpPrivateKey) ? string.Empty : new CryptoService().DecryptPassword(Config_LogsSyncSFtpPrivateKey));
                        break;
                }
            }
            catch
            {
                txtLogsSyncSFtpAccess.Text = string.Empty;
            }
            lblLogsSyncSFtpRemoteFolder.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpRemoteFolder.Enabled = lblLogsSyncSFtpRemoteFolder.Enabled;
            txtLogsSyncSFtpRemoteFolder.Text = Program.Config.LogsSyncSFtpFolder;
            // From here on, user edits clear the page check flags.
            IsInitConfig = false;
        }

        /// <summary>
        /// Shows the agency at index on the agencies page, and does nothing when the index is at or
        /// beyond the count. Add, rename and delete call it with IsInitConfig false. Setting
        /// cbSFtpLogonType then reaches its handler, which does nothing because the selection
        /// equals the agency's stored type.
        /// </summary>
        private void SetSFtpPageValues(int index)
        {
            if (index >= Program.Config.Agencies.Count)
            {
                return;
            }
            AgencyConfiguration agencyConfiguration = Program.Config.Agencies[index];
            lblCurrentAgency.Text = "AGENCY: " + agencyConfiguration.Code;
            // These assignments can raise TextBox_TextChanged, NumericUpDownSFtpPort_ValueChanged
            // and CheckBoxMoveUploaded_CheckedChanged. Those handlers ignore IsInitConfig, so
            // showing an agency whose values differ from those on screen clears the AgenciesConfig
            // flag.
            txtSFtpHost.Text = agencyConfiguration.SFtpHost;
            numSFtpPort.Value = agencyConfiguration.SFtpPort;
            txtSFtpUsername.Text = agencyConfiguration.SFtpUsername;
            txtSFtpRemoteFolder.Text = agencyConfiguration.SFtpFolder;
            txtCADInputFolder.Text = agencyConfiguration.InputFolder;
            chkbMoveUploaded.Checked = agencyConfiguration.MoveProcessedFiles;
            txtArchiveFolder.Text = agencyConfiguration.ProcessedFilesFolder;
            switch (agencyConfiguration.SFtpLogonType)
            {
                case "normal":
                    cbSFtpLogonType.SelectedIndex = 0;
                    lblSFtpAccess.Text = "Password:";
                    txtSFtpAccess.Width = txtSFtpUsername.Width;
                    txtSFtpAccess.ReadOnly = false;
                    btnSFtpBrowsePrivateKey.Visible = false;
                    btnSFtpRemovePrivateKey.Visible = false;
                    break;
                case "private-key":
                    cbSFtpLogonType.SelectedIndex = 1;
                    lblSFtpAccess.Text = "Private Key:";
                    txtSFtpAccess.Width = OriginalSize_txtSFtpAccess.Width;
                    txtSFtpAccess.ReadOnly = true;
                    btnSFtpBrowsePrivateKey.Visible = true;
                    btnSFtpRemovePrivateKey.Visible = true;
                    break;
            }
            // The archive controls follow the move checkbox just set, and this call also refreshes
            // the Test button.
            SetArchiveComponentsState();
            // Cleared and repainted before decrypting, as with the log-sync box.
            txtSFtpAccess.Text = string.Empty;
            Application.DoEvents();
            Refresh();
            // Only the credential for this agency's logon type is decrypted. A failure leaves the
            // box empty.
            try
            {
                switch (agencyConfiguration.SFtpLogonType)
                {
                    case "normal":
                        txtSFtpAccess.Text = (string.IsNullOrEmpty(agencyConfiguration.SFtpPassword) ? string.Empty : new CryptoService().DecryptPassword(agencyConfiguration.SFtpPassword));
                        break;
                    case "private-key":
                        txtSFtpAccess.Text = (string.IsNullOrEmpty(agencyConfiguration.SFtpPrivateKey) ? string.Empty : new CryptoService().DecryptPassword(agencyConfiguration.SFtpPrivateKey));
                        break;
                }
            }
            catch
            {
                txtSFtpAccess.Text = string.Empty;
            }
        }

        /// <summary>
        /// Copies the agencies page back into the agency at index, trimming every text field, and
        /// ignores an index at or beyond the count. The controls hold the only copy of unsaved
        /// edits, so callers run this before the shown agency changes, a page changes, a test runs
        /// or Finish saves.
        /// </summary>
        private void SaveAgencyConfig(int index)
        {
            if (index >= Program.Config.Agencies.Count)
            {
                return;
            }
            AgencyConfiguration agencyConfiguration = Program.Config.Agencies[index];
            agencyConfiguration.SFtpHost = txtSFtpHost.Text.Trim();
            agencyConfiguration.SFtpPort = Convert.ToInt32(numSFtpPort.Value);
            agencyConfiguration.SFtpUsername = txtSFtpUsername.Text.Trim();
            agencyConfiguration.SFtpFolder = txtSFtpRemoteFolder.Text.Trim();
            agencyConfiguration.InputFolder = txtCADInputFolder.Text.Trim();
            agencyConfiguration.MoveProcessedFiles = chkbMoveUploaded.Checked;
            agencyConfiguration.ProcessedFilesFolder = txtArchiveFolder.Text.Trim();
            Application.DoEvents();
            // Index 0 is password logon and 1 is private key, matching the combo's item order.
            // Only that credential field is written: it is encrypted, or null when the box is
            // empty. The other field keeps its value so it can be shown again after a switch. With
            // no selection, neither the type nor the credentials change.
            switch (cbSFtpLogonType.SelectedIndex)
            {
                case 0:
                    agencyConfiguration.SFtpLogonType = "normal";
                    agencyConfiguration.SFtpPassword = (string.IsNullOrEmpty(txtSFtpAccess.Text) ? null : new CryptoService().EncryptPassword(txtSFtpAccess.Text));
                    break;
                case 1:
                    agencyConfiguration.SFtpLogonType = "private-key";
                    agencyConfiguration.SFtpPrivateKey = (string.IsNullOrEmpty(txtSFtpAccess.Text) ? null : new CryptoService().EncryptPassword(txtSFtpAccess.Text));
                    break;
            }
        }

        /// <summary>
        /// Test is visible only on the agencies and additional-settings pages. It is enabled only
        /// while that page's flag is clear, so a passing test disables it until something on the
        /// page changes.
        /// </summary>
        private void SetTestButtonState(AdvancedWizardControl.WizardPages.AdvancedWizardPage aPage)
        {
            if (aPage == wpAgencies || aPage == wpAdditionalSettings)
            {
                btnTest.Visible = true;
                btnTest.Enabled = ((aPage == wpAgencies && !CheckedPages.HasFlag(WizardPages.AgenciesConfig)) || (aPage == wpAdditionalSettings && !CheckedPages.HasFlag(WizardPages.AdditionalSettings)));
            }
            else
            {
                btnTest.Visible = false;
            }
        }

        /// <summary>
        /// At least one agency must remain, so Delete is enabled only when there are two or more.
        /// </summary>
        private void SetDeleteButtonState()
        {
            btnDelete.Enabled = Program.Config.Agencies.Count > 1;
        }

        /// <summary>
        /// Runs on every page change. Finish is shown only on the last page, which is wpReady at
        /// index 3 of WizardPages. The shown agency is saved on every change, so edits survive
        /// leaving the agencies page.
        /// </summary>
        private void SFtpWizard_PageChanged(object sender, WizardPageChangedEventArgs e)
        {
            Application.DoEvents();
            SFtpWizard.FinishButton = e.PageIndex == SFtpWizard.WizardPages.Count - 1;
            SetTestButtonState(e.Page);
            SaveAgencyConfig(CurrentAgencyIndex);
            // On the final page, checks run only for pages whose flag is clear. The first failure
            // writes its message, disables Finish and returns. The failing page's flag stays
            // clear, so the next arrival here checks that page again.
            if (e.PageIndex == SFtpWizard.WizardPages.Count - 1)
            {
                // Both pages have already passed, for example through Test, so no network or
                // folder check is repeated.
                if (CheckedPages.HasFlag(WizardPages.AgenciesConfig) && CheckedPages.HasFlag(WizardPages.AdditionalSettings))
                {
                    lblMessage.Text = "This configuration seems to be perfect. Please click Finish to save this configuration. Thanks!";
                    SFtpWizard.FinishButtonEnabled = true;
                    return;
                }
                lblMessage.Text = "Please, wait while checking if the configuration is correct...";
                // Repaints so the wait message is visible before the blocking checks start.
                Refresh();
                if (!CheckedPages.HasFlag(WizardPages.AgenciesConfig))
                {
                    SaveAgencyConfig(CurrentAgencyIndex);
                    // Agencies are checked in list order: the SFTP connection first, then the
                    // input folder, then the archive folder only when files are moved.
                    foreach (AgencyConfiguration agency in Program.Config.Agencies)
                    {
                        if (!new SftpService().TestConnection(agency))
                        {
                            lblMessage.Text = "SFTP access information or credentials provided for agency '" + agency.Code + "' seems to have an issue. Please, go back and correct the configuration.";
                            SFtpWizard.FinishButtonEnabled = false;
                            return;
                        }
                        // The input folder needs write access only when uploaded files are moved
                        // out of it.
                        TestDirectoryResult testDirectoryResult = new DirectoryService().TestDirectory(agency.InputFolder, agency.MoveProcessedFiles);
                        if (testDirectoryResult == TestDirectoryResult.Error)
                        {
                            lblMessage.Text = "CAD input folder for agency '" + agency.Code + "' seems to have an issue. Please, go back to enter a valid path and review folder does exist and access is granted.";
                            SFtpWizard.FinishButtonEnabled = false;
                            return;
                        }
                        if (testDirectoryResult == TestDirectoryResult.ReadOnly)
                        {
                            lblMessage.Text = "CAD input folder for agency '" + agency.Code + "' seems to be read-only. Please, go back to enter a valid path and review folder does exist and access is granted.";
                            SFtpWizard.FinishButtonEnabled = false;
                            return;
                        }
                        if (agency.MoveProcessedFiles)
                        {
                            testDirectoryResult = new DirectoryService().TestDirectory(agency.ProcessedFilesFolder, reqWriteAccess: true);
                            if (testDirectoryResult == TestDirectoryResult.Error)
                            {
                                lblMessage.Text = "The Archive folder for '" + agency.Code + "' seems to have an issue. Please, go back to enter a valid path and review folder does exist and access is granted.";
                                SFtpWizard.FinishButtonEnabled = false;
                                return;
                            }
                            if (testDirectoryResult == TestDirectoryResult.ReadOnly)
                            {
                                lblMessage.Text = "The Archive folder for agency '" + agency.Code + "' seems to be read-only. Please, go back to enter a valid path and review folder does exist and access is granted.";
                                SFtpWizard.FinishButtonEnabled = false;
                                return;
                            }
                        }
                    }
                    // Set only after every agency has passed.
                    CheckedPages |= WizardPages.AgenciesConfig;
                }
                if (!CheckedPages.HasFlag(WizardPages.AdditionalSettings))
                {
                    // With logging off, nothing on this page is checked, and the flag is set
                    // straight away.
                    if (chkbLogsEnabled.Checked)
                    {
                        if (chkbAppLogsEnabled.Checked || chkbErrorLogsEnabled.Checked)
                        {
                            // The local folder is checked only when app or error logs are written
                            // to it, and it must be writable.
                            TestDirectoryResult testDirectoryResult = new DirectoryService().TestDirectory(txtLocalLogsFolder.Text, reqWriteAccess: true);
                            if (testDirectoryResult == TestDirectoryResult.Error)
                            {
                                lblMessage.Text = "Local logs folder seems to have an issue. Please, go back to enter a valid path and review folder does exist and access is granted.";
                                SFtpWizard.FinishButtonEnabled = false;
                                return;
                            }
                            if (testDirectoryResult == TestDirectoryResult.ReadOnly)
                            {
                                lblMessage.Text = "Local logs folder seems to be read-only. Please, go back to enter a valid path and review folder does exist and access is granted.";
                                SFtpWizard.FinishButtonEnabled = false;
                                return;
                            }
                        }
                        // Log sync is tested with the values on screen, not those in
                        // Program.Config. The access text is encrypted and passed to the test that
                        // matches the selected logon type. With any other selection, neither test
                        // runs and the check passes.
                        if (chkbLogSyncEnabled.Checked && ((cbLogsSyncSFtpLogonType.SelectedIndex == 0 && !new SftpService().TestConnection_LogonNormal(txtLogsSyncSFtpHost.Text.Trim(), Convert.ToInt32(numLogsSyncSFtpPort.Value), txtLogsSyncSFtpUsername.Text.Trim(), new CryptoService().EncryptPassword(txtLogsSyncSFtpAccess.Text), txtLogsSyncSFtpRemoteFolder.Text.Trim(), null)) || (cbLogsSyncSFtpLogonType.SelectedIndex == 1 && !new SftpService().TestConnection_LogonPrivateKey(txtLogsSyncSFtpHost.Text.Trim(), Convert.ToInt32(numLogsSyncSFtpPort.Value), txtLogsSyncSFtpUsername.Text.Trim(), new CryptoService().EncryptPassword(txtLogsSyncSFtpAccess.Text), txtLogsSyncSFtpRemoteFolder.Text.Trim(), null))))
                        {
                            lblMessage.Text = "SFTP access information or credentials provided for logs synchronization seems to have an issue. Please, go back and correct the configuration.";
                            SFtpWizard.FinishButtonEnabled = false;
                            return;
                        }
                    }
                    CheckedPages |= WizardPages.AdditionalSettings;
                }
                lblMessage.Text = "This configuration seems to be perfect. Please click Finish to save this configuration. Thanks!";
                SFtpWizard.FinishButtonEnabled = true;
                SetTestButtonState(e.Page);
            }
        }

        /// <summary>
        /// Keeps the two radio buttons opposite. Setting the other button raises its handler, but
        /// that handler assigns a value already in place, so the pair settles after one round.
        /// </summary>
        private void RadioButtonConnectorEnabled_CheckedChanged(object sender, EventArgs e)
        {
            rbConnectorDisabled.Checked = !rbConnectorEnabled.Checked;
        }

        /// <summary>
        /// Sets the wizard's CurrentPageIsFinishPage to match the disabled choice. IsHandleCreated
        /// is false while the constructor loads the configuration, so WizardForm_Load applies the
        /// same value at that point instead.
        /// </summary>
        private void RadioButtonConnectorDisabled_CheckedChanged(object sender, EventArgs e)
        {
            rbConnectorEnabled.Checked = !rbConnectorDisabled.Checked;
            if (IsHandleCreated)
            {
                SFtpWizard.CurrentPageIsFinishPage = rbConnectorDisabled.Checked;
            }
        }

        /// <summary>
        /// Runs the current page's checks on demand and shows a message box for the first failure
        /// or for success. Success sets that page's flag, which the final page then relies on
        /// instead of checking again.
        /// </summary>
        private void ButtonTest_Click(object sender, EventArgs e)
        {
            if (SFtpWizard.CurrentPage == wpAgencies)
            {
                bool passed = true;
                // Saves the shown agency first, so its unsaved edits are what gets tested.
                SaveAgencyConfig(CurrentAgencyIndex);
                foreach (AgencyConfiguration agency in Program.Config.Agencies)
                {
                    if (!new SftpService().TestConnection(agency))
                    {
                        MessageBox.Show(this, "SFTP access information or credentials provided for agency '" + agency.Code + "' seems to have an issue. Please, review this configuration and review your network", "Test failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        passed = false;
                        break;
                    }
                    TestDirectoryResult testDirectoryResult = new DirectoryService().TestDirectory(agency.InputFolder, agency.MoveProcessedFiles);
                    if (testDirectoryResult == TestDirectoryResult.Error)
                    {
                        MessageBox.Show(this, "CAD input folder for agency '" + agency.Code + "' seems to have an issue. Please, enter a valid path and review folder does exist and access is granted", "Test failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        passed = false;
                        break;
                    }
                    if (testDirectoryResult == TestDirectoryResult.ReadOnly)
                    {
                        MessageBox.Show(this, "CAD input folder for agency '" + agency.Code + "' seems to be read-only. Please, enter a valid path and review folder does exist and access is granted", "Test failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        passed = false;
                        break;
                    }
                    if (agency.MoveProcessedFiles)
                    {
                        testDirectoryResult = new DirectoryService().TestDirectory(agency.ProcessedFilesFolder, reqWriteAccess: true);
                        if (testDirectoryResult == TestDirectoryResult.Error)
                        {
                            MessageBox.Show(this, "The Archive folder for '" + agency.Code + "' seems to have an issue. Please, enter a valid path and review folder does exist and access is granted", "Test failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            passed = false;
                            break;
                        }
                        if (testDirectoryResult == TestDirectoryResult.ReadOnly)
                        {
                            MessageBox.Show(this, "The Archive folder for '" + agency.Code + "' seems to be read-only. Please, enter a valid path and review folder does exist and access is granted", "Test failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            passed = false;
                            break;
                        }
                    }
                }
                if (passed)
                {
                    MessageBox.Show(this, "The agencies configuration looks good.", "Test sucessfully", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    CheckedPages |= WizardPages.AgenciesConfig;
                }
            }
            else if (SFtpWizard.CurrentPage == wpAdditionalSettings)
            {
                bool passed = true;
                // With logging off, the page passes without any checks.
                if (chkbLogsEnabled.Checked)
                {
                    if (chkbAppLogsEnabled.Checked || chkbErrorLogsEnabled.Checked)
                    {
                        TestDirectoryResult testDirectoryResult = new DirectoryService().TestDirectory(txtLocalLogsFolder.Text, reqWriteAccess: true);
                        if (testDirectoryResult == TestDirectoryResult.Error)
                        {
                            MessageBox.Show(this, "Local logs folder seems to have an issue. Please, enter a valid path and review folder does exist and access is granted", "Test failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            passed = false;
                        }
                        else if (testDirectoryResult == TestDirectoryResult.ReadOnly)
                        {
                            MessageBox.Show(this, "Local logs folder seems to be read-only. Please, enter a valid path and review folder does exist and access is granted", "Test failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            passed = false;
                        }
                    }
                    // Log sync is tested only if the folder check passed. It uses the on-screen
                    // values, with the access text encrypted, just as the final page does.
                    if (passed && chkbLogSyncEnabled.Checked && ((cbLogsSyncSFtpLogonType.SelectedIndex == 0 && !new SftpService().TestConnection_LogonNormal(txtLogsSyncSFtpHost.Text.Trim(), Convert.ToInt32(numLogsSyncSFtpPort.Value), txtLogsSyncSFtpUsername.Text.Trim(), new CryptoService().EncryptPassword(txtLogsSyncSFtpAccess.Text), txtLogsSyncSFtpRemoteFolder.Text.Trim(), null)) || (cbLogsSyncSFtpLogonType.SelectedIndex == 1 && !new SftpService().TestConnection_LogonPrivateKey(txtLogsSyncSFtpHost.Text.Trim(), Convert.ToInt32(numLogsSyncSFtpPort.Value), txtLogsSyncSFtpUsername.Text.Trim(), new CryptoService().EncryptPassword(txtLogsSyncSFtpAccess.Text), txtLogsSyncSFtpRemoteFolder.Text.Trim(), null))))
                    {
                        MessageBox.Show(this, "SFTP access information or credentials provided for Logs Sync seems to have an issue. Please, review this configuration and review your network", "Test failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        passed = false;
                    }
                }
                if (passed)
                {
                    MessageBox.Show(this, "Logs Sync settings look good.", "Test sucessfully", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    CheckedPages |= WizardPages.AdditionalSettings;
                }
            }
            // Disables Test when the page has just passed.
            SetTestButtonState(SFtpWizard.CurrentPage);
        }

        /// <summary>
        /// Saves the configuration and brings the Windows service in line with it, then closes
        /// without the confirmation prompt.
        /// </summary>
        private void SFtpWizard_Finish(object sender, EventArgs e)
        {
            // When disabling, only the Disabled flag is set here, and no control values are
            // copied. If the service is installed, it is then stopped.
            if (rbConnectorDisabled.Checked)
            {
                Program.Config.Disabled = true;
                new ConfigurationService(Path.ChangeExtension(Application.ExecutablePath, ".ini")).Save(Program.Config);
                Program.ReloadConfig();
                // The service is looked up by its exact name. When it is not installed, there is
                // nothing to stop.
                ServiceController serviceController = ServiceController.GetServices().FirstOrDefault((ServiceController s) => s.ServiceName == "WinSrv.sftp.connector");
                if (serviceController != null)
                {
                    StopServiceAndWait(serviceController);
                }
            }
            else
            {
                Program.Config.Disabled = false;
                SaveAgencyConfig(CurrentAgencyIndex);
                // Sync frequency is clamped to 1 through 86400 seconds: 0 h 0 min 0 s saves 1, and
                // 1 h 2 min 5 s saves 3725.
                Program.Config.SyncFrequency = Math.Min(86400, Math.Max(1, TimeToSeconds(Convert.ToInt32(numSFtpSyncFreq_Hours.Value), Convert.ToInt32(numSFtpSyncFreq_Minutes.Value), Convert.ToInt32(numSFtpSyncFreq_Seconds.Value))));
                Program.Config.LogsEnabled = chkbLogsEnabled.Checked;
                Program.Config.LogsPath = txtLocalLogsFolder.Text.Trim();
                Program.Config.LogsEventLogEnabled = chkbWinEventLogsEnabled.Checked;
                Program.Config.LogsAppEnabled = chkbAppLogsEnabled.Checked;
                Program.Config.LogsAppRetainedFileDays = Convert.ToInt32(numAppLogsRetain_Days.Value);
                Program.Config.LogsErrorsEnabled = chkbErrorLogsEnabled.Checked;
                Program.Config.LogsErrorsRetainedFileDays = Convert.ToInt32(numErrorLogsRetain_Days.Value);
                Program.Config.LogsSyncEnabled = chkbLogSyncEnabled.Checked;
                // Log sync frequency has no seconds part and is clamped to 60 through 86400: 0 h 0
                // min saves 60, and 0 h 5 min saves 300.
                Program.Config.LogsSyncFrequency = Math.Min(86400, Math.Max(60, TimeToSeconds(Convert.ToInt32(numLogsSFtpSyncFreq_Hours.Value), Convert.ToInt32(numLogsSFtpSyncFreq_Minutes.Value), 0)));
                Program.Config.LogsSyncSFtpHost = txtLogsSyncSFtpHost.Text.Trim();
                Program.Config.LogsSyncSFtpPort = Math.Min(65535, Math.Max(1, Convert.ToInt32(numLogsSyncSFtpPort.Value)));
                Program.Config.LogsSyncSFtpLogonType = ((cbLogsSyncSFtpLogonType.SelectedIndex == 0) ? "normal" : "private-key");
                Program.Config.LogsSyncSFtpUsername = txtLogsSyncSFtpUsername.Text.Trim();
                // Only the credential for the chosen logon type is kept, encrypted from the box
                // text, and the other one is set to null.
                if (cbLogsSyncSFtpLogonType.SelectedIndex == 0)
                {
                    Program.Config.LogsSyncSFtpPassword = new CryptoService().EncryptPassword(txtLogsSyncSFtpAccess.Text);
                    Program.Config.LogsSyncSFtpPrivateKey = null;
                }
                else
                {
                    Program.Config.LogsSyncSFtpPassword = null;
                    Program.Config.LogsSyncSFtpPrivateKey = new CryptoService().EncryptPassword(txtLogsSyncSFtpAccess.Text);
                }
                Program.Config.LogsSyncSFtpFolder = txtLogsSyncSFtpRemoteFolder.Text.Trim();
                // Written to the .ini beside the executable, followed by a reload of
                // Program.Config.
                new ConfigurationService(Path.ChangeExtension(Application.ExecutablePath, ".ini")).Save(Program.Config);
                Program.ReloadConfig();
                try
                {
                    // A missing service is installed by running WinSrv.sftp.connector.exe from
                    // this executable's folder with "install". An existing service is stopped and
                    // then started, so it runs with the new settings. Failures are logged rather
                    // than shown, and the wizard still closes.
                    ServiceController serviceController = ServiceController.GetServices().FirstOrDefault((ServiceController s) => s.ServiceName == "WinSrv.sftp.connector");
                    if (serviceController == null)
                    {
                        Process.Start(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "WinSrv.sftp.connector.exe"), "install");
                    }
                    else
                    {
                        StopServiceAndWait(serviceController);
                        StartServiceAndWait(serviceController);
                    }
                }
                catch (Exception ex)
                {
                    Logs.Emit(SftpEventId.ServiceStartError, ex, false);
                }
            }
            // Must be set before Close, so FormClosing does not ask for confirmation.
            IsWizardCompleted = true;
            Close();
        }

        /// <summary>
        /// Close goes through FormClosing, which asks before discarding changes.
        /// </summary>
        private void SFtpWizard_Cancel(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The designer sets TopMost, so the form appears above other windows. Clearing it once the
        /// form is shown stops the form covering other windows afterwards.
        /// </summary>
        private void WizardForm_Shown(object sender, EventArgs e)
        {
            TopMost = false;
        }

        /// <summary>
        /// Applies the disabled choice to the wizard now that a handle exists, because the radio
        /// handler skipped it during construction.
        /// </summary>
        private void WizardForm_Load(object sender, EventArgs e)
        {
            Text = "Harborline - SFTP Connector Tool";
            wpStatus.HeaderTitle = "Welcome to Harborline - SFTP Connector";
            SFtpWizard.CurrentPageIsFinishPage = rbConnectorDisabled.Checked;
        }

        /// <summary>
        /// The archive folder controls are usable only while moving uploaded files is checked.
        /// </summary>
        private void SetArchiveComponentsState()
        {
            bool enabled = chkbMoveUploaded.Checked;
            lblArchiveFolder.Enabled = enabled;
            txtArchiveFolder.Enabled = enabled;
            btnBrowseArchiveFolder.Enabled = enabled;
            SetTestButtonState(SFtpWizard.CurrentPage);
        }

        /// <summary>
        /// Opens the folder dialog at the current path and writes back only on OK. The resulting
        /// text change clears the agencies check flag.
        /// </summary>
        private void ButtonCADInputFolderBrowse_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.SelectedPath = txtCADInputFolder.Text;
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                txtCADInputFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void ButtonArchiveFolderBrowse_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.SelectedPath = txtArchiveFolder.Text;
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                txtArchiveFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Shared by the agency text boxes. Unlike the log handlers it ignores IsInitConfig, so
        /// filling the page also clears the flag.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            CheckedPages &= ~WizardPages.AgenciesConfig;
            SetTestButtonState(SFtpWizard.CurrentPage);
        }

        /// <summary>
        /// Also ignores IsInitConfig. It clears the agencies flag and updates the archive controls.
        /// </summary>
        private void CheckBoxMoveUploaded_CheckedChanged(object sender, EventArgs e)
        {
            CheckedPages &= ~WizardPages.AgenciesConfig;
            SetArchiveComponentsState();
        }

        /// <summary>
        /// Inverse of SecondsToTime: 1 h, 2 min, 5 s gives 3600 + 120 + 5 = 3725. There is no range
        /// check here; Finish clamps the result.
        /// </summary>
        private int TimeToSeconds(int hours, int minutes, int seconds)
        {
            return 3600 * hours + 60 * minutes + seconds;
        }

        /// <summary>
        /// Stops the service unless it is already stopped, skips Stop when a stop is already
        /// pending, then waits up to ServiceStateChangeTimeout. A null controller does nothing. Any
        /// exception, including the wait running out, is logged and swallowed, so the caller
        /// carries on.
        /// </summary>
        private static void StopServiceAndWait(ServiceController controller)
        {
            if (controller == null)
            {
                return;
            }
            try
            {
                // ServiceController caches its status, so Refresh reads the current state before
                // the decision.
                controller.Refresh();
                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    if (controller.Status != ServiceControllerStatus.StopPending)
                    {
                        controller.Stop();
                    }
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, ServiceStateChangeTimeout);
                }
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.ServiceStopError, ex, false);
            }
        }

        /// <summary>
        /// Mirror of StopServiceAndWait for starting. Finish calls stop and then start to restart
        /// the service.
        /// </summary>
        private static void StartServiceAndWait(ServiceController controller)
        {
            if (controller == null)
            {
                return;
            }
            try
            {
                controller.Refresh();
                if (controller.Status != ServiceControllerStatus.Running)
                {
                    if (controller.Status != ServiceControllerStatus.StartPending)
                    {
                        controller.Start();
                    }
                    controller.WaitForStatus(ServiceControllerStatus.Running, ServiceStateChangeTimeout);
                }
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.ServiceStartError, ex, false);
            }
        }
        /// <summary>
        /// Splits seconds into hours, minutes and seconds using integer division. For 3725: 3725 /
        /// 3600 = 1 h, (3725 − 3600) / 60 = 2 min, and 3725 − 3600 − 120 = 5 s. The hour boxes
        /// accept 0 to 23, which covers inputs below 86400.
        /// </summary>
        private Tuple<int, int, int> SecondsToTime(int secs)
        {
            var hrs = secs / (60 * 60);
            var mns = (secs - (60 * 60) * hrs) / 60;
            var scs = secs - (60 * 60) * hrs - 60 * mns;
            return new Tuple<int, int, int>(hrs, mns, scs);
        }

        /// <summary>
        /// Shared Leave handler for the numeric boxes. It writes Value back to Text, so the box
        /// shows the value it actually holds.
        /// </summary>
        private void NumericUpDown_Leave(object sender, EventArgs e)
        {
            var num = (NumericUpDown)sender;
            num.Text = num.Value.ToString();
        }

        /// <summary>
        /// Switches agency: saves the previous one, then shows the new one. It does nothing while
        /// code is changing the selection or when the selection did not move.
        /// </summary>
        private void ListBoxAgencies_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsInitConfig || CurrentAgencyIndex == lbAgencies.SelectedIndex)
            {
                return;
            }
            // The flag stays raised during the switch, so events raised while loading the new
            // agency are ignored by the guarded handlers.
            IsInitConfig = true;
            if (CurrentAgencyIndex < Program.Config.Agencies.Count)
            {
                SaveAgencyConfig(CurrentAgencyIndex);
            }
            CurrentAgencyIndex = lbAgencies.SelectedIndex;
            SetSFtpPageValues(CurrentAgencyIndex);
            IsInitConfig = false;
        }

        /// <summary>
        /// Asks for a unique code, saves the shown agency, then appends a new agency with only Code
        /// set and shows it.
        /// </summary>
        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            string code = string.Empty;
            if (InputBox.Show("Enter the code / name for the new agency", "Code / name:", ref code, AgencyCode_Validation) == DialogResult.OK)
            {
                SaveAgencyConfig(CurrentAgencyIndex);
                Program.Config.Agencies.Add(new AgencyConfiguration
                {
                    Code = code
                });
                CurrentAgencyIndex = Program.Config.Agencies.Count - 1;
                // The list update runs with IsInitConfig raised, so the selection handler returns.
                // The page is then loaded explicitly.
                IsInitConfig = true;
                lbAgencies.Items?.Add(Program.Config.Agencies.Last().Code);
                lbAgencies.SelectedIndex = CurrentAgencyIndex;
                IsInitConfig = false;
                SetSFtpPageValues(CurrentAgencyIndex);
                SetDeleteButtonState();
            }
            // Focus returns to the list even when the input box is cancelled.
            lbAgencies.Focus();
        }

        /// <summary>
        /// Saves the shown agency, then offers its current code for editing. On OK, the code
        /// changes in both the configuration and the list, and the page reloads so its header shows
        /// the new code.
        /// </summary>
        private void ButtonRename_Click(object sender, EventArgs e)
        {
            if (CurrentAgencyIndex < Program.Config.Agencies.Count)
            {
                SaveAgencyConfig(CurrentAgencyIndex);
                string code = Program.Config.Agencies[CurrentAgencyIndex].Code;
                if (InputBox.Show("Enter the new code / name for the agency", "Code / name:", ref code, AgencyCode_Validation) == DialogResult.OK)
                {
                    Program.Config.Agencies[CurrentAgencyIndex].Code = code;
                    IsInitConfig = true;
                    lbAgencies.Items[CurrentAgencyIndex] = code;
                    IsInitConfig = false;
                    SetSFtpPageValues(CurrentAgencyIndex);
                }
            }
            lbAgencies.Focus();
        }

        /// <summary>
        /// Removes the shown agency after confirmation, and never the last remaining one. Its edits
        /// are not saved first.
        /// </summary>
        private void ButtonDelete_Click(object sender, EventArgs e)
        {
            if (CurrentAgencyIndex < Program.Config.Agencies.Count && Program.Config.Agencies.Count > 1 && MessageBox.Show("Are you sure you want to delete the current agency?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Program.Config.Agencies.RemoveAt(CurrentAgencyIndex);
                IsInitConfig = true;
                lbAgencies.Items?.RemoveAt(CurrentAgencyIndex);
                // The index is clamped to the new last position. Deleting index 2 of 3 selects
                // index 1. Deleting index 0 of 3 keeps index 0, which is now the former second
                // agency.
                CurrentAgencyIndex = Math.Min(CurrentAgencyIndex, Program.Config.Agencies.Count - 1);
                lbAgencies.SelectedIndex = CurrentAgencyIndex;
                IsInitConfig = false;
                SetSFtpPageValues(CurrentAgencyIndex);
                SetDeleteButtonState();
            }
            lbAgencies.Focus();
        }

        /// <summary>
        /// Port changes clear the agencies flag, as text edits do.
        /// </summary>
        private void NumericUpDownSFtpPort_ValueChanged(object sender, EventArgs e)
        {
            CheckedPages &= ~WizardPages.AgenciesConfig;
            SetTestButtonState(SFtpWizard.CurrentPage);
        }

        /// <summary>
        /// Any close before Finish asks for confirmation. Answering No cancels the close and keeps
        /// the wizard open.
        /// </summary>
        private void WizardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!IsWizardCompleted && MessageBox.Show("Are you sure you want to exit this wizard without finishing the configuration? You will lose any change you made in this wizard", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Master logging switch. It clears the page flag and recomputes the enabled state of every
        /// logging and log-sync control, using the same rules as the load. Checked values are kept,
        /// and only Enabled changes.
        /// </summary>
        private void CheckBoxLogsEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (IsInitConfig)
            {
                return;
            }
            CheckedPages &= ~WizardPages.AdditionalSettings;
            SetTestButtonState(SFtpWizard.CurrentPage);
            // The flag is raised while the enabled states are recomputed, so the guarded handlers
            // stay quiet until it is lowered at the end.
            IsInitConfig = true;
            chkbWinEventLogsEnabled.Enabled = chkbLogsEnabled.Checked;
            chkbAppLogsEnabled.Enabled = chkbLogsEnabled.Checked;
            lblAppLogsRetain_Days.Enabled = chkbLogsEnabled.Checked && chkbAppLogsEnabled.Checked;
            numAppLogsRetain_Days.Enabled = lblAppLogsRetain_Days.Enabled;
            chkbErrorLogsEnabled.Enabled = chkbLogsEnabled.Checked;
            lblErrorLogsRetain_Days.Enabled = chkbLogsEnabled.Checked && chkbErrorLogsEnabled.Checked;
            numErrorLogsRetain_Days.Enabled = lblErrorLogsRetain_Days.Enabled;
            lblLocalLogsFolder.Enabled = chkbLogsEnabled.Checked && (chkbAppLogsEnabled.Checked || chkbErrorLogsEnabled.Checked);
            txtLocalLogsFolder.Enabled = lblLocalLogsFolder.Enabled;
            btnBrowseLogsFolder.Enabled = lblLocalLogsFolder.Enabled;
            chkbLogSyncEnabled.Enabled = chkbLogsEnabled.Checked;
            lblLogsSFtpSyncFreq.Enabled = chkbLogsEnabled.Checked && chkbLogSyncEnabled.Checked;
            numLogsSFtpSyncFreq_Hours.Enabled = lblLogsSFtpSyncFreq.Enabled;
            numLogsSFtpSyncFreq_Minutes.Enabled = lblLogsSFtpSyncFreq.Enabled;
            lblLogsSyncSFtpServer.Enabled = lblLogsSFtpSyncFreq.Enabled;
            lblLogsSyncSFtpHost.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpHost.Enabled = lblLogsSyncSFtpHost.Enabled;
            lblLogsSyncSFtpPort.Enabled = lblLogsSyncSFtpServer.Enabled;
            numLogsSyncSFtpPort.Enabled = lblLogsSyncSFtpPort.Enabled;
            lblLogsSyncSFtpLogonType.Enabled = lblLogsSyncSFtpServer.Enabled;
            cbLogsSyncSFtpLogonType.Enabled = lblLogsSyncSFtpLogonType.Enabled;
            lblLogsSyncSFtpUsername.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpUsername.Enabled = lblLogsSyncSFtpUsername.Enabled;
            lblLogsSyncSFtpAccess.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpAccess.Enabled = lblLogsSyncSFtpAccess.Enabled;
            btnLogsSyncSFtpBrowsePrivateKey.Enabled = lblLogsSyncSFtpServer.Enabled;
            btnLogsSyncSFtpRemovePrivateKey.Enabled = lblLogsSyncSFtpServer.Enabled;
            lblLogsSyncSFtpRemoteFolder.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpRemoteFolder.Enabled = lblLogsSyncSFtpRemoteFolder.Enabled;
            IsInitConfig = false;
        }

        /// <summary>
        /// The event log option has no dependent controls, so it only clears the flag.
        /// </summary>
        private void CheckBoxWinEventLogsEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (!IsInitConfig)
            {
                CheckedPages &= ~WizardPages.AdditionalSettings;
                SetTestButtonState(SFtpWizard.CurrentPage);
            }
        }

        /// <summary>
        /// Retention days follow this box. The folder stays enabled while either app or error
        /// logging is on.
        /// </summary>
        private void CheckBoxAppLogsEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (IsInitConfig)
            {
                return;
            }
            CheckedPages &= ~WizardPages.AdditionalSettings;
            SetTestButtonState(SFtpWizard.CurrentPage);
            lblAppLogsRetain_Days.Enabled = chkbLogsEnabled.Checked && chkbAppLogsEnabled.Checked;
            numAppLogsRetain_Days.Enabled = lblAppLogsRetain_Days.Enabled;
            lblLocalLogsFolder.Enabled = chkbLogsEnabled.Checked && (chkbAppLogsEnabled.Checked || chkbErrorLogsEnabled.Checked);
            txtLocalLogsFolder.Enabled = lblLocalLogsFolder.Enabled;
            btnBrowseLogsFolder.Enabled = lblLocalLogsFolder.Enabled;
        }

        private void CheckBoxErrorLogsEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (IsInitConfig)
            {
                return;
            }
            CheckedPages &= ~WizardPages.AdditionalSettings;
            SetTestButtonState(SFtpWizard.CurrentPage);
            lblErrorLogsRetain_Days.Enabled = chkbLogsEnabled.Checked && chkbErrorLogsEnabled.Checked;
            numErrorLogsRetain_Days.Enabled = lblErrorLogsRetain_Days.Enabled;
            lblLocalLogsFolder.Enabled = chkbLogsEnabled.Checked && (chkbAppLogsEnabled.Checked || chkbErrorLogsEnabled.Checked);
            txtLocalLogsFolder.Enabled = lblLocalLogsFolder.Enabled;
            btnBrowseLogsFolder.Enabled = lblLocalLogsFolder.Enabled;
        }

        /// <summary>
        /// Enables every log-sync control only when logging and log sync are both checked.
        /// </summary>
        private void CheckBoxLogsSyncEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (IsInitConfig)
            {
                return;
            }
            CheckedPages &= ~WizardPages.AdditionalSettings;
            SetTestButtonState(SFtpWizard.CurrentPage);
            lblLogsSFtpSyncFreq.Enabled = chkbLogsEnabled.Checked && chkbLogSyncEnabled.Checked;
            numLogsSFtpSyncFreq_Hours.Enabled = lblLogsSFtpSyncFreq.Enabled;
            numLogsSFtpSyncFreq_Minutes.Enabled = lblLogsSFtpSyncFreq.Enabled;
            lblLogsSyncSFtpServer.Enabled = lblLogsSFtpSyncFreq.Enabled;
            lblLogsSyncSFtpHost.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpHost.Enabled = lblLogsSyncSFtpHost.Enabled;
            lblLogsSyncSFtpPort.Enabled = lblLogsSyncSFtpServer.Enabled;
            numLogsSyncSFtpPort.Enabled = lblLogsSyncSFtpPort.Enabled;
            lblLogsSyncSFtpLogonType.Enabled = lblLogsSyncSFtpServer.Enabled;
            cbLogsSyncSFtpLogonType.Enabled = lblLogsSyncSFtpLogonType.Enabled;
            lblLogsSyncSFtpUsername.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpUsername.Enabled = lblLogsSyncSFtpUsername.Enabled;
            lblLogsSyncSFtpAccess.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpAccess.Enabled = lblLogsSyncSFtpAccess.Enabled;
            btnLogsSyncSFtpBrowsePrivateKey.Enabled = lblLogsSyncSFtpServer.Enabled;
            btnLogsSyncSFtpRemovePrivateKey.Enabled = lblLogsSyncSFtpServer.Enabled;
            lblLogsSyncSFtpRemoteFolder.Enabled = lblLogsSyncSFtpServer.Enabled;
            txtLogsSyncSFtpRemoteFolder.Enabled = lblLogsSyncSFtpRemoteFolder.Enabled;
        }

        /// <summary>
        /// Shared by the log folder box and the log-sync text boxes.
        /// </summary>
        private void TextBoxLogs_TextChanged(object sender, EventArgs e)
        {
            if (!IsInitConfig)
            {
                CheckedPages &= ~WizardPages.AdditionalSettings;
                SetTestButtonState(SFtpWizard.CurrentPage);
            }
        }

        /// <summary>
        /// Guarded by IsInitConfig, so the port value set during load does not clear the flag.
        /// </summary>
        private void NumericUpDownSyncSFtpPort_ValueChanged(object sender, EventArgs e)
        {
            if (!IsInitConfig)
            {
                CheckedPages &= ~WizardPages.AdditionalSettings;
                SetTestButtonState(SFtpWizard.CurrentPage);
            }
        }

        /// <summary>
        /// Opens the folder dialog at the current logs path and writes back only on OK.
        /// </summary>
        private void ButtonBrowseLogsFolder_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.SelectedPath = txtLocalLogsFolder.Text;
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                txtLocalLogsFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Switches the shown agency's logon type, and the agency's SFtpLogonType changes at once.
        /// </summary>
        private void ComboBoxSFtpLogonType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsInitConfig)
            {
                return;
            }
            AgencyConfiguration agencyConfiguration = ((CurrentAgencyIndex < Program.Config.Agencies.Count) ? Program.Config.Agencies[CurrentAgencyIndex] : null);
            // Acts only when the selection differs from the stored type. That is why a selection
            // set by SetSFtpPageValues to match the agency does nothing here.
            if (agencyConfiguration != null && ((agencyConfiguration.SFtpLogonType == "normal" && cbSFtpLogonType.SelectedIndex != 0) || (agencyConfiguration.SFtpLogonType == "private-key" && cbSFtpLogonType.SelectedIndex != 1)))
            {
                switch (cbSFtpLogonType.SelectedIndex)
                {
                    case 0:
                        agencyConfiguration.SFtpLogonType = "normal";
                        lblSFtpAccess.Text = "Password:";
                        btnSFtpBrowsePrivateKey.Visible = false;
                        btnSFtpRemovePrivateKey.Visible = false;
                        txtSFtpAccess.Width = txtSFtpUsername.Width;
                        txtSFtpAccess.ReadOnly = false;
                        Application.DoEvents();
                        try
                        {
                            // Shows the saved password, or an empty box if decryption fails.
                            txtSFtpAccess.Text = ((agencyConfiguration != null && !string.IsNullOrEmpty(agencyConfiguration.SFtpPassword)) ? new CryptoService().DecryptPassword(agencyConfiguration.SFtpPassword) : string.Empty);
                        }
                        catch
                        {
                            txtSFtpAccess.Text = string.Empty;
                        }
                        break;
                    case 1:
                        agencyConfiguration.SFtpLogonType = "private-key";
                        // The password still in the box is encrypted and kept before the key
                        // replaces it, so switching back to password logon shows it again.
                        agencyConfiguration.SFtpPassword = new CryptoService().EncryptPassword(txtSFtpAccess.Text);
                        lblSFtpAccess.Text = "Private Key:";
                        txtSFtpAccess.Width = OriginalSize_txtSFtpAccess.Width;
                        txtSFtpAccess.ReadOnly = true;
                        btnSFtpBrowsePrivateKey.Visible = true;
                        btnSFtpRemovePrivateKey.Visible = true;
                        Application.DoEvents();
                        try
                        {
                            // Shows the stored key, if any. The box is read-only in this mode, so
                            // a key can only come from the browse button.
                            txtSFtpAccess.Text = ((agencyConfiguration != null && !string.IsNullOrEmpty(agencyConfiguration.SFtpPrivateKey)) ? new CryptoService().DecryptPassword(agencyConfiguration.SFtpPrivateKey) : string.Empty);
                        }
                        catch
                        {
                            txtSFtpAccess.Text = string.Empty;
                        }
                        break;
                }
                Application.DoEvents();
                CheckedPages &= ~WizardPages.AgenciesConfig;
                SetTestButtonState(SFtpWizard.CurrentPage);
            }
        }

        /// <summary>
        /// Lets the user pick a key file, starting in the user's Personal folder.
        /// ValidateOpenSshPrivateKey returns whether the file holds a valid OpenSSH key, along with
        /// the key text. An invalid file shows an error and changes nothing.
        /// </summary>
        private void ButtonSFtpBrowsePrivateKey_Click(object sender, EventArgs e)
        {
            openSshFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            openSshFileDialog.Filter = "All files (*.*)|*.*";
            openSshFileDialog.FilterIndex = 1;
            openSshFileDialog.RestoreDirectory = true;
            if (openSshFileDialog.ShowDialog() == DialogResult.OK)
            {
                var (valid, privateKey) = OpenSshKeyValidator.ValidateOpenSshPrivateKey(openSshFileDialog.FileName);
                if (valid)
                {
                    // A valid key is shown and also stored encrypted on the shown agency right
                    // away, without waiting for SaveAgencyConfig.
                    AgencyConfiguration agencyConfiguration = ((CurrentAgencyIndex < Program.Config.Agencies.Count) ? Program.Config.Agencies[CurrentAgencyIndex] : null);
                    if (agencyConfiguration != null)
                    {
                        txtSFtpAccess.Text = privateKey;
                        agencyConfiguration.SFtpPrivateKey = new CryptoService().EncryptPassword(privateKey);
                        CheckedPages &= ~WizardPages.AgenciesConfig;
                        SetTestButtonState(SFtpWizard.CurrentPage);
                    }
                }
                else
                {
                    MessageBox.Show(this, "A valid OpenSSH private key file could not be read from disk. Please verify and try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Clears the shown agency's key in both the box and the configuration.
        /// </summary>
        private void ButtonSFtpRemovePrivateKey_Click(object sender, EventArgs e)
        {
            AgencyConfiguration agencyConfiguration = ((CurrentAgencyIndex < Program.Config.Agencies.Count) ? Program.Config.Agencies[CurrentAgencyIndex] : null);
            if (agencyConfiguration != null)
            {
                txtSFtpAccess.Text = string.Empty;
                agencyConfiguration.SFtpPrivateKey = null;
                CheckedPages &= ~WizardPages.AgenciesConfig;
                SetTestButtonState(SFtpWizard.CurrentPage);
            }
        }

        /// <summary>
        /// Works like the agency key browse button. The encrypted key goes into
        /// Config_LogsSyncSFtpPrivateKey, while Finish encrypts the box text itself.
        /// </summary>
        private void ButtonLogsSyncSFtpBrowsePrivateKey_Click(object sender, EventArgs e)
        {
            openSshFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            openSshFileDialog.Filter = "All files (*.*)|*.*";
            openSshFileDialog.FilterIndex = 1;
            openSshFileDialog.RestoreDirectory = true;
            if (openSshFileDialog.ShowDialog() == DialogResult.OK)
            {
                var (valid, privateKey) = OpenSshKeyValidator.ValidateOpenSshPrivateKey(openSshFileDialog.FileName);
                if (valid)
                {
                    txtLogsSyncSFtpAccess.Text = privateKey;
                    // Kept so that switching the logon type away and back shows this key again.
                    Config_LogsSyncSFtpPrivateKey = new CryptoService().EncryptPassword(privateKey);
                    CheckedPages &= ~WizardPages.AdditionalSettings;
                    SetTestButtonState(SFtpWizard.CurrentPage);
                }
                else
                {
                    MessageBox.Show(this, "A valid OpenSSH private key file could not be read from disk. Please verify and try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Clears the log-sync key in both the box and the session field.
        /// </summary>
        private void ButtonLogsSyncSFtpRemovePrivateKey_Click(object sender, EventArgs e)
        {
            txtLogsSyncSFtpAccess.Text = string.Empty;
            Config_LogsSyncSFtpPrivateKey = null;
            CheckedPages &= ~WizardPages.AdditionalSettings;
            SetTestButtonState(SFtpWizard.CurrentPage);
        }

        /// <summary>
        /// Returns while loading, and whenever the selection already matches
        /// Config_LogsSyncSFtpLogonType. It proceeds only for a stored "normal" with a selection
        /// other than 0, or a stored "private-key" with a selection other than 1.
        /// </summary>
        private void ComboBoxLogsSyncSFtpLogonType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsInitConfig || ((!(Config_LogsSyncSFtpLogonType == "normal") || cbLogsSyncSFtpLogonType.SelectedIndex == 0) && (!(Config_LogsSyncSFtpLogonType == "private-key") || cbLogsSyncSFtpLogonType.SelectedIndex == 1)))
            {
                return;
            }
            switch (cbLogsSyncSFtpLogonType.SelectedIndex)
            {
                case 0:
                    Config_LogsSyncSFtpLogonType = "normal";
                    lblLogsSyncSFtpAccess.Text = "Password:";
                    btnLogsSyncSFtpBrowsePrivateKey.Visible = false;
                    btnLogsSyncSFtpRemovePrivateKey.Visible = false;
                    txtLogsSyncSFtpAccess.Width = txtLogsSyncSFtpUsername.Width;
                    txtLogsSyncSFtpAccess.ReadOnly = false;
                    Application.DoEvents();
                    try
                    {
                        txtLogsSyncSFtpAccess.Text = ((!string.IsNullOrEmpty(Config_LogsSyncSFtpPassword)) ? new CryptoService().DecryptPassword(Config_LogsSyncSFtpPassword) : string.Empty);
                    }
                    catch
                    {
                        txtLogsSyncSFtpAccess.Text = string.Empty;
                    }
                    break;
                case 1:
                    Config_LogsSyncSFtpLogonType = "private-key";
                    // The password in the box is encrypted and kept before the key replaces it, so
                    // switching back to password logon restores it.
                    Config_LogsSyncSFtpPassword = new CryptoService().EncryptPassword(txtLogsSyncSFtpAccess.Text);
                    lblLogsSyncSFtpAccess.Text = "Private Key:";
                    txtLogsSyncSFtpAccess.Width = OriginalSize_txtLogsSyncSFtpAccess.Width;
                    txtLogsSyncSFtpAccess.ReadOnly = true;
                    btnLogsSyncSFtpBrowsePrivateKey.Visible = true;
                    btnLogsSyncSFtpRemovePrivateKey.Visible = true;
                    Application.DoEvents();
                    try
                    {
                        txtLogsSyncSFtpAccess.Text = ((!string.IsNullOrEmpty(Config_LogsSyncSFtpPrivateKey)) ? new CryptoService().DecryptPassword(Config_LogsSyncSFtpPrivateKey) : string.Empty);
                    }
                    catch
                    {
                        txtLogsSyncSFtpAccess.Text = string.Empty;
                    }
                    break;
            }
            Application.DoEvents();
            CheckedPages &= ~WizardPages.AdditionalSettings;
            SetTestButtonState(SFtpWizard.CurrentPage);
        }
    }
}
