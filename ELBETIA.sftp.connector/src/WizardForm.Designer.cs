using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AdvancedWizardControl.Enums;
using AdvancedWizardControl.WizardPages;
using AdvancedWizardControl.Wizard;

using ELBETIA.sftp.connector.Properties;

namespace ELBETIA.sftp.connector
{
    public partial class WizardForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WizardForm));
            SFtpWizard = new AdvancedWizard();
            wpAdditionalSettings = new AdvancedWizardPage();
            btnLogsSyncSFtpRemovePrivateKey = new Button();
            btnLogsSyncSFtpBrowsePrivateKey = new Button();
            cbLogsSyncSFtpLogonType = new ComboBox();
            lblLogsSyncSFtpLogonType = new Label();
            lblLogsSFtpSyncFreq = new Label();
            numLogsSyncSFtpPort = new NumericUpDown();
            txtLogsSyncSFtpRemoteFolder = new TextBox();
            lblLogsSyncSFtpRemoteFolder = new Label();
            lblLogsSyncSFtpPort = new Label();
            txtLogsSyncSFtpHost = new TextBox();
            lblLogsSyncSFtpHost = new Label();
            txtLogsSyncSFtpAccess = new TextBox();
            txtLogsSyncSFtpUsername = new TextBox();
            lblLogsSyncSFtpAccess = new Label();
            lblLogsSyncSFtpUsername = new Label();
            lblLogsSyncSFtpServer = new Label();
            numLogsSFtpSyncFreq_Minutes = new NumericUpDown();
            numLogsSFtpSyncFreq_Hours = new NumericUpDown();
            chkbLogSyncEnabled = new CheckBox();
            lblErrorLogsRetain_Days = new Label();
            lblAppLogsRetain_Days = new Label();
            numErrorLogsRetain_Days = new NumericUpDown();
            numAppLogsRetain_Days = new NumericUpDown();
            label4 = new Label();
            btnBrowseLogsFolder = new Button();
            txtLocalLogsFolder = new TextBox();
            lblLocalLogsFolder = new Label();
            chkbErrorLogsEnabled = new CheckBox();
            chkbAppLogsEnabled = new CheckBox();
            chkbWinEventLogsEnabled = new CheckBox();
            panel4 = new Panel();
            lblSyncFrequency = new Label();
            panel5 = new Panel();
            lblSyncFrequency_Seconds = new Label();
            lblSyncFrequency_Minutes = new Label();
            lblSyncFrequency_Hours = new Label();
            numSFtpSyncFreq_Seconds = new NumericUpDown();
            numSFtpSyncFreq_Minutes = new NumericUpDown();
            numSFtpSyncFreq_Hours = new NumericUpDown();
            lblSFtpSyncFrequency = new Label();
            chkbLogsEnabled = new CheckBox();
            wpAgencies = new AdvancedWizardPage();
            btnSFtpRemovePrivateKey = new Button();
            btnSFtpBrowsePrivateKey = new Button();
            cbSFtpLogonType = new ComboBox();
            lblSFtpLogonType = new Label();
            lblCurrentAgency = new Label();
            chkbMoveUploaded = new CheckBox();
            label26 = new Label();
            panel3 = new Panel();
            btnBrowseArchiveFolder = new Button();
            txtArchiveFolder = new TextBox();
            lblArchiveFolder = new Label();
            label25 = new Label();
            panel2 = new Panel();
            numSFtpPort = new NumericUpDown();
            label24 = new Label();
            panel1 = new Panel();
            btnBrowseInputFolder = new Button();
            txtCADInputFolder = new TextBox();
            lblCADInputFolder = new Label();
            txtSFtpRemoteFolder = new TextBox();
            lblSFtpRemoteFolder = new Label();
            lblSFtpPort = new Label();
            txtSFtpHost = new TextBox();
            lblSFtpHost = new Label();
            txtSFtpAccess = new TextBox();
            txtSFtpUsername = new TextBox();
            lblSFtpAccess = new Label();
            lblSFtpUsername = new Label();
            btnRename = new Button();
            btnDelete = new Button();
            btnAdd = new Button();
            lbAgencies = new ListBox();
            wpStatus = new AdvancedWizardPage();
            rbConnectorDisabled = new RadioButton();
            rbConnectorEnabled = new RadioButton();
            label1 = new Label();
            wpReady = new AdvancedWizardPage();
            lblMessage = new Label();
            btnTest = new Button();
            folderBrowserDialog = new FolderBrowserDialog();
            openSshFileDialog = new OpenFileDialog();
            SFtpWizard.SuspendLayout();
            wpAdditionalSettings.SuspendLayout();
            ((ISupportInitialize)numLogsSyncSFtpPort).BeginInit();
            ((ISupportInitialize)numLogsSFtpSyncFreq_Minutes).BeginInit();
            ((ISupportInitialize)numLogsSFtpSyncFreq_Hours).BeginInit();
            ((ISupportInitialize)numErrorLogsRetain_Days).BeginInit();
            ((ISupportInitialize)numAppLogsRetain_Days).BeginInit();
            ((ISupportInitialize)numSFtpSyncFreq_Seconds).BeginInit();
            ((ISupportInitialize)numSFtpSyncFreq_Minutes).BeginInit();
            ((ISupportInitialize)numSFtpSyncFreq_Hours).BeginInit();
            wpAgencies.SuspendLayout();
            ((ISupportInitialize)numSFtpPort).BeginInit();
            wpStatus.SuspendLayout();
            wpReady.SuspendLayout();
            SuspendLayout();

            SFtpWizard.BackButtonEnabled = true;
            SFtpWizard.BackButtonText = "< Back";
            SFtpWizard.ButtonLayout = ButtonLayoutKind.CancelLeft;
            SFtpWizard.ButtonsVisible = true;
            SFtpWizard.CancelButtonText = "&Cancel";
            SFtpWizard.Controls.Add(wpAdditionalSettings);
            SFtpWizard.Controls.Add(wpAgencies);
            SFtpWizard.Controls.Add(wpStatus);
            SFtpWizard.Controls.Add(wpReady);
            SFtpWizard.CurrentPageIsFinishPage = false;
            SFtpWizard.Dock = DockStyle.Fill;
            SFtpWizard.FinishButton = false;
            SFtpWizard.FinishButtonEnabled = true;
            SFtpWizard.FinishButtonText = "&Finish";
            SFtpWizard.FlatStyle = FlatStyle.Standard;
            SFtpWizard.HelpButton = false;
            SFtpWizard.HelpButtonText = "&Help";
            SFtpWizard.Location = new Point(0, 0);
            SFtpWizard.Name = "SFtpWizard";
            SFtpWizard.NextButtonEnabled = true;
            SFtpWizard.NextButtonText = "Next >";
            SFtpWizard.ProcessKeys = false;
            SFtpWizard.Size = new Size(706, 566);
            SFtpWizard.TabIndex = 0;
            SFtpWizard.TouchScreen = false;
            SFtpWizard.WizardPages.Add(wpStatus);
            SFtpWizard.WizardPages.Add(wpAgencies);
            SFtpWizard.WizardPages.Add(wpAdditionalSettings);
            SFtpWizard.WizardPages.Add(wpReady);
            SFtpWizard.Cancel += SFtpWizard_Cancel;
            SFtpWizard.Finish += SFtpWizard_Finish;
            SFtpWizard.PageChanged += SFtpWizard_PageChanged;

            wpAdditionalSettings.Controls.Add(btnLogsSyncSFtpRemovePrivateKey);
            wpAdditionalSettings.Controls.Add(btnLogsSyncSFtpBrowsePrivateKey);
            wpAdditionalSettings.Controls.Add(cbLogsSyncSFtpLogonType);
            wpAdditionalSettings.Controls.Add(lblLogsSyncSFtpLogonType);
            wpAdditionalSettings.Controls.Add(lblLogsSFtpSyncFreq);
            wpAdditionalSettings.Controls.Add(numLogsSyncSFtpPort);
            wpAdditionalSettings.Controls.Add(txtLogsSyncSFtpRemoteFolder);
            wpAdditionalSettings.Controls.Add(lblLogsSyncSFtpRemoteFolder);
            wpAdditionalSettings.Controls.Add(lblLogsSyncSFtpPort);
            wpAdditionalSettings.Controls.Add(txtLogsSyncSFtpHost);
            wpAdditionalSettings.Controls.Add(lblLogsSyncSFtpHost);
            wpAdditionalSettings.Controls.Add(txtLogsSyncSFtpAccess);
            wpAdditionalSettings.Controls.Add(txtLogsSyncSFtpUsername);
            wpAdditionalSettings.Controls.Add(lblLogsSyncSFtpAccess);
            wpAdditionalSettings.Controls.Add(lblLogsSyncSFtpUsername);
            wpAdditionalSettings.Controls.Add(lblLogsSyncSFtpServer);
            wpAdditionalSettings.Controls.Add(numLogsSFtpSyncFreq_Minutes);
            wpAdditionalSettings.Controls.Add(numLogsSFtpSyncFreq_Hours);
            wpAdditionalSettings.Controls.Add(chkbLogSyncEnabled);
            wpAdditionalSettings.Controls.Add(lblErrorLogsRetain_Days);
            wpAdditionalSettings.Controls.Add(lblAppLogsRetain_Days);
            wpAdditionalSettings.Controls.Add(numErrorLogsRetain_Days);
            wpAdditionalSettings.Controls.Add(numAppLogsRetain_Days);
            wpAdditionalSettings.Controls.Add(label4);
            wpAdditionalSettings.Controls.Add(btnBrowseLogsFolder);
            wpAdditionalSettings.Controls.Add(txtLocalLogsFolder);
            wpAdditionalSettings.Controls.Add(lblLocalLogsFolder);
            wpAdditionalSettings.Controls.Add(chkbErrorLogsEnabled);
            wpAdditionalSettings.Controls.Add(chkbAppLogsEnabled);
            wpAdditionalSettings.Controls.Add(chkbWinEventLogsEnabled);
            wpAdditionalSettings.Controls.Add(panel4);
            wpAdditionalSettings.Controls.Add(lblSyncFrequency);
            wpAdditionalSettings.Controls.Add(panel5);
            wpAdditionalSettings.Controls.Add(lblSyncFrequency_Seconds);
            wpAdditionalSettings.Controls.Add(lblSyncFrequency_Minutes);
            wpAdditionalSettings.Controls.Add(lblSyncFrequency_Hours);
            wpAdditionalSettings.Controls.Add(numSFtpSyncFreq_Seconds);
            wpAdditionalSettings.Controls.Add(numSFtpSyncFreq_Minutes);
            wpAdditionalSettings.Controls.Add(numSFtpSyncFreq_Hours);
            wpAdditionalSettings.Controls.Add(lblSFtpSyncFrequency);
            wpAdditionalSettings.Controls.Add(chkbLogsEnabled);
            wpAdditionalSettings.Dock = DockStyle.Fill;
            wpAdditionalSettings.Header = true;
            wpAdditionalSettings.HeaderBackgroundColor = Color.White;
            wpAdditionalSettings.HeaderFont = new Font("Tahoma", 10f, FontStyle.Bold);
            wpAdditionalSettings.HeaderImage = (Image)resources.GetObject("wpAdditionalSettings.HeaderImage");
            wpAdditionalSettings.HeaderImageVisible = true;
            wpAdditionalSettings.HeaderTitle = "Configure Additional Settings";
            wpAdditionalSettings.Location = new Point(0, 0);
            wpAdditionalSettings.Name = "wpAdditionalSettings";
            wpAdditionalSettings.PreviousPage = 1;
            wpAdditionalSettings.Size = new Size(706, 526);
            wpAdditionalSettings.SubTitle = "";
            wpAdditionalSettings.SubTitleFont = new Font("Tahoma", 8f);
            wpAdditionalSettings.TabIndex = 3;
            btnLogsSyncSFtpRemovePrivateKey.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnLogsSyncSFtpRemovePrivateKey.Image = Resources.delete;
            btnLogsSyncSFtpRemovePrivateKey.Location = new Point(580, 470);
            btnLogsSyncSFtpRemovePrivateKey.Name = "btnLogsSyncSFtpRemovePrivateKey";
            btnLogsSyncSFtpRemovePrivateKey.Size = new Size(26, 22);
            btnLogsSyncSFtpRemovePrivateKey.TabIndex = 111;
            btnLogsSyncSFtpRemovePrivateKey.UseVisualStyleBackColor = true;
            btnLogsSyncSFtpRemovePrivateKey.Click += ButtonLogsSyncSFtpRemovePrivateKey_Click;
            btnLogsSyncSFtpBrowsePrivateKey.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnLogsSyncSFtpBrowsePrivateKey.Image = Resources.folder;
            btnLogsSyncSFtpBrowsePrivateKey.Location = new Point(553, 470);
            btnLogsSyncSFtpBrowsePrivateKey.Name = "btnLogsSyncSFtpBrowsePrivateKey";
            btnLogsSyncSFtpBrowsePrivateKey.Size = new Size(26, 22);
            btnLogsSyncSFtpBrowsePrivateKey.TabIndex = 110;
            btnLogsSyncSFtpBrowsePrivateKey.UseVisualStyleBackColor = true;
            btnLogsSyncSFtpBrowsePrivateKey.Click += ButtonLogsSyncSFtpBrowsePrivateKey_Click;
            cbLogsSyncSFtpLogonType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLogsSyncSFtpLogonType.FormattingEnabled = true;
            cbLogsSyncSFtpLogonType.Items.AddRange(new object[2] { "Normal (user + password)", "Private key (OpenSSH)" });
            cbLogsSyncSFtpLogonType.Location = new Point(210, 418);
            cbLogsSyncSFtpLogonType.Name = "cbLogsSyncSFtpLogonType";
            cbLogsSyncSFtpLogonType.Size = new Size(396, 21);
            cbLogsSyncSFtpLogonType.TabIndex = 109;
            cbLogsSyncSFtpLogonType.SelectedIndexChanged += ComboBoxLogsSyncSFtpLogonType_SelectedIndexChanged;
            lblLogsSyncSFtpLogonType.AutoSize = true;
            lblLogsSyncSFtpLogonType.Location = new Point(122, 421);
            lblLogsSyncSFtpLogonType.Name = "lblLogsSyncSFtpLogonType";
            lblLogsSyncSFtpLogonType.Size = new Size(63, 13);
            lblLogsSyncSFtpLogonType.TabIndex = 108;
            lblLogsSyncSFtpLogonType.Text = "Logon type:";
            lblLogsSFtpSyncFreq.AutoSize = true;
            lblLogsSFtpSyncFreq.Location = new Point(122, 345);
            lblLogsSFtpSyncFreq.Name = "lblLogsSFtpSyncFreq";
            lblLogsSFtpSyncFreq.Size = new Size(132, 13);
            lblLogsSFtpSyncFreq.TabIndex = 107;
            lblLogsSFtpSyncFreq.Text = "Synchronization frequency";
            numLogsSyncSFtpPort.Location = new Point(552, 392);
            numLogsSyncSFtpPort.Maximum = new decimal(new int[4] { 65535, 0, 0, 0 });
            numLogsSyncSFtpPort.Minimum = new decimal(new int[4] { 1, 0, 0, 0 });
            numLogsSyncSFtpPort.Name = "numLogsSyncSFtpPort";
            numLogsSyncSFtpPort.Size = new Size(54, 20);
            numLogsSyncSFtpPort.TabIndex = 15;
            numLogsSyncSFtpPort.Value = new decimal(new int[4] { 22, 0, 0, 0 });
            numLogsSyncSFtpPort.ValueChanged += NumericUpDownSyncSFtpPort_ValueChanged;
            numLogsSyncSFtpPort.Leave += NumericUpDown_Leave;
            txtLogsSyncSFtpRemoteFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtLogsSyncSFtpRemoteFolder.Location = new Point(210, 497);
            txtLogsSyncSFtpRemoteFolder.Name = "txtLogsSyncSFtpRemoteFolder";
            txtLogsSyncSFtpRemoteFolder.Size = new Size(396, 20);
            txtLogsSyncSFtpRemoteFolder.TabIndex = 18;
            txtLogsSyncSFtpRemoteFolder.TextChanged += TextBoxLogs_TextChanged;
            lblLogsSyncSFtpRemoteFolder.AutoSize = true;
            lblLogsSyncSFtpRemoteFolder.Location = new Point(122, 500);
            lblLogsSyncSFtpRemoteFolder.Name = "lblLogsSyncSFtpRemoteFolder";
            lblLogsSyncSFtpRemoteFolder.Size = new Size(76, 13);
            lblLogsSyncSFtpRemoteFolder.TabIndex = 106;
            lblLogsSyncSFtpRemoteFolder.Text = "Remote folder:";
            lblLogsSyncSFtpPort.AutoSize = true;
            lblLogsSyncSFtpPort.Location = new Point(517, 394);
            lblLogsSyncSFtpPort.Name = "lblLogsSyncSFtpPort";
            lblLogsSyncSFtpPort.Size = new Size(29, 13);
            lblLogsSyncSFtpPort.TabIndex = 105;
            lblLogsSyncSFtpPort.Text = "Port:";
            txtLogsSyncSFtpHost.Location = new Point(210, 392);
            txtLogsSyncSFtpHost.Name = "txtLogsSyncSFtpHost";
            txtLogsSyncSFtpHost.Size = new Size(225, 20);
            txtLogsSyncSFtpHost.TabIndex = 14;
            txtLogsSyncSFtpHost.TextChanged += TextBoxLogs_TextChanged;
            lblLogsSyncSFtpHost.AutoSize = true;
            lblLogsSyncSFtpHost.Location = new Point(122, 396);
            lblLogsSyncSFtpHost.Name = "lblLogsSyncSFtpHost";
            lblLogsSyncSFtpHost.Size = new Size(82, 13);
            lblLogsSyncSFtpHost.TabIndex = 104;
            lblLogsSyncSFtpHost.Text = "Host name / IP:";
            txtLogsSyncSFtpAccess.Location = new Point(278, 471);
            txtLogsSyncSFtpAccess.Name = "txtLogsSyncSFtpAccess";
            txtLogsSyncSFtpAccess.Size = new Size(271, 20);
            txtLogsSyncSFtpAccess.TabIndex = 17;
            txtLogsSyncSFtpAccess.UseSystemPasswordChar = true;
            txtLogsSyncSFtpAccess.TextChanged += TextBoxLogs_TextChanged;
            txtLogsSyncSFtpUsername.Location = new Point(278, 445);
            txtLogsSyncSFtpUsername.Name = "txtLogsSyncSFtpUsername";
            txtLogsSyncSFtpUsername.Size = new Size(328, 20);
            txtLogsSyncSFtpUsername.TabIndex = 16;
            txtLogsSyncSFtpUsername.TextChanged += TextBoxLogs_TextChanged;
            lblLogsSyncSFtpAccess.AutoSize = true;
            lblLogsSyncSFtpAccess.Location = new Point(208, 474);
            lblLogsSyncSFtpAccess.Name = "lblLogsSyncSFtpAccess";
            lblLogsSyncSFtpAccess.Size = new Size(56, 13);
            lblLogsSyncSFtpAccess.TabIndex = 103;
            lblLogsSyncSFtpAccess.Text = "Password:";
            lblLogsSyncSFtpUsername.AutoSize = true;
            lblLogsSyncSFtpUsername.Location = new Point(208, 448);
            lblLogsSyncSFtpUsername.Name = "lblLogsSyncSFtpUsername";
            lblLogsSyncSFtpUsername.Size = new Size(61, 13);
            lblLogsSyncSFtpUsername.TabIndex = 102;
            lblLogsSyncSFtpUsername.Text = "User name:";
            lblLogsSyncSFtpServer.AutoSize = true;
            lblLogsSyncSFtpServer.Location = new Point(122, 371);
            lblLogsSyncSFtpServer.Name = "lblLogsSyncSFtpServer";
            lblLogsSyncSFtpServer.Size = new Size(160, 13);
            lblLogsSyncSFtpServer.TabIndex = 96;
            lblLogsSyncSFtpServer.Text = "SFTP server for synchronization:";
            numLogsSFtpSyncFreq_Minutes.Location = new Point(472, 343);
            numLogsSFtpSyncFreq_Minutes.Maximum = new decimal(new int[4] { 59, 0, 0, 0 });
            numLogsSFtpSyncFreq_Minutes.Name = "numLogsSFtpSyncFreq_Minutes";
            numLogsSFtpSyncFreq_Minutes.Size = new Size(48, 20);
            numLogsSFtpSyncFreq_Minutes.TabIndex = 13;
            numLogsSFtpSyncFreq_Minutes.TextAlign = HorizontalAlignment.Center;
            numLogsSFtpSyncFreq_Minutes.Leave += NumericUpDown_Leave;
            numLogsSFtpSyncFreq_Hours.Location = new Point(387, 343);
            numLogsSFtpSyncFreq_Hours.Maximum = new decimal(new int[4] { 23, 0, 0, 0 });
            numLogsSFtpSyncFreq_Hours.Name = "numLogsSFtpSyncFreq_Hours";
            numLogsSFtpSyncFreq_Hours.Size = new Size(48, 20);
            numLogsSFtpSyncFreq_Hours.TabIndex = 12;
            numLogsSFtpSyncFreq_Hours.TextAlign = HorizontalAlignment.Center;
            numLogsSFtpSyncFreq_Hours.Leave += NumericUpDown_Leave;
            chkbLogSyncEnabled.AutoSize = true;
            chkbLogSyncEnabled.Location = new Point(106, 323);
            chkbLogSyncEnabled.Name = "chkbLogSyncEnabled";
            chkbLogSyncEnabled.Size = new Size(204, 17);
            chkbLogSyncEnabled.TabIndex = 11;
            chkbLogSyncEnabled.Text = "Enable connector logs sync via SFTP";
            chkbLogSyncEnabled.UseVisualStyleBackColor = true;
            chkbLogSyncEnabled.CheckedChanged += CheckBoxLogsSyncEnabled_CheckedChanged;
            lblErrorLogsRetain_Days.AutoSize = true;
            lblErrorLogsRetain_Days.Location = new Point(122, 265);
            lblErrorLogsRetain_Days.Name = "lblErrorLogsRetain_Days";
            lblErrorLogsRetain_Days.Size = new Size(115, 13);
            lblErrorLogsRetain_Days.TabIndex = 92;
            lblErrorLogsRetain_Days.Text = "Retain error log files for";
            lblAppLogsRetain_Days.AutoSize = true;
            lblAppLogsRetain_Days.Location = new Point(122, 221);
            lblAppLogsRetain_Days.Name = "lblAppLogsRetain_Days";
            lblAppLogsRetain_Days.Size = new Size(145, 13);
            lblAppLogsRetain_Days.TabIndex = 91;
            lblAppLogsRetain_Days.Text = "Retain application log files for";
            numErrorLogsRetain_Days.Location = new Point(300, 263);
            numErrorLogsRetain_Days.Maximum = new decimal(new int[4] { 365, 0, 0, 0 });
            numErrorLogsRetain_Days.Minimum = new decimal(new int[4] { 1, 0, 0, 0 });
            numErrorLogsRetain_Days.Name = "numErrorLogsRetain_Days";
            numErrorLogsRetain_Days.Size = new Size(48, 20);
            numErrorLogsRetain_Days.TabIndex = 8;
            numErrorLogsRetain_Days.TextAlign = HorizontalAlignment.Center;
            numErrorLogsRetain_Days.Value = new decimal(new int[4] { 15, 0, 0, 0 });
            numErrorLogsRetain_Days.Leave += NumericUpDown_Leave;
            numAppLogsRetain_Days.Location = new Point(300, 219);
            numAppLogsRetain_Days.Maximum = new decimal(new int[4] { 365, 0, 0, 0 });
            numAppLogsRetain_Days.Minimum = new decimal(new int[4] { 1, 0, 0, 0 });
            numAppLogsRetain_Days.Name = "numAppLogsRetain_Days";
            numAppLogsRetain_Days.Size = new Size(48, 20);
            numAppLogsRetain_Days.TabIndex = 6;
            numAppLogsRetain_Days.TextAlign = HorizontalAlignment.Center;
            numAppLogsRetain_Days.Value = new decimal(new int[4] { 7, 0, 0, 0 });
            numAppLogsRetain_Days.Leave += NumericUpDown_Leave;
            label4.AutoSize = true;
            label4.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label4.Location = new Point(297, 96);
            label4.Name = "label4";
            label4.Size = new Size(35, 13);
            label4.TabIndex = 88;
            label4.Text = "Days";
            btnBrowseLogsFolder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowseLogsFolder.Image = Resources.folder;
            btnBrowseLogsFolder.Location = new Point(580, 291);
            btnBrowseLogsFolder.Name = "btnBrowseLogsFolder";
            btnBrowseLogsFolder.Size = new Size(26, 22);
            btnBrowseLogsFolder.TabIndex = 10;
            btnBrowseLogsFolder.UseVisualStyleBackColor = true;
            btnBrowseLogsFolder.Click += ButtonBrowseLogsFolder_Click;
            txtLocalLogsFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtLocalLogsFolder.AutoCompleteCustomSource.AddRange(new string[1] { "sfdProd" });
            txtLocalLogsFolder.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            txtLocalLogsFolder.AutoCompleteSource = AutoCompleteSource.CustomSource;
            txtLocalLogsFolder.Location = new Point(210, 292);
            txtLocalLogsFolder.Name = "txtLocalLogsFolder";
            txtLocalLogsFolder.Size = new Size(367, 20);
            txtLocalLogsFolder.TabIndex = 9;
            txtLocalLogsFolder.TextChanged += TextBoxLogs_TextChanged;
            lblLocalLogsFolder.AutoSize = true;
            lblLocalLogsFolder.Location = new Point(103, 295);
            lblLocalLogsFolder.Name = "lblLocalLogsFolder";
            lblLocalLogsFolder.Size = new Size(87, 13);
            lblLocalLogsFolder.TabIndex = 86;
            lblLocalLogsFolder.Text = "Local logs folder:";
            chkbErrorLogsEnabled.AutoSize = true;
            chkbErrorLogsEnabled.Location = new Point(106, 243);
            chkbErrorLogsEnabled.Name = "chkbErrorLogsEnabled";
            chkbErrorLogsEnabled.Size = new Size(173, 17);
            chkbErrorLogsEnabled.TabIndex = 7;
            chkbErrorLogsEnabled.Text = "Also log error events separately";
            chkbErrorLogsEnabled.UseVisualStyleBackColor = true;
            chkbErrorLogsEnabled.CheckedChanged += CheckBoxErrorLogsEnabled_CheckedChanged;
            chkbAppLogsEnabled.AutoSize = true;
            chkbAppLogsEnabled.Location = new Point(106, 198);
            chkbAppLogsEnabled.Name = "chkbAppLogsEnabled";
            chkbAppLogsEnabled.Size = new Size(143, 17);
            chkbAppLogsEnabled.TabIndex = 5;
            chkbAppLogsEnabled.Text = "Log all connector events";
            chkbAppLogsEnabled.UseVisualStyleBackColor = true;
            chkbAppLogsEnabled.CheckedChanged += CheckBoxAppLogsEnabled_CheckedChanged;
            chkbWinEventLogsEnabled.AutoSize = true;
            chkbWinEventLogsEnabled.Location = new Point(106, 176);
            chkbWinEventLogsEnabled.Name = "chkbWinEventLogsEnabled";
            chkbWinEventLogsEnabled.Size = new Size(167, 17);
            chkbWinEventLogsEnabled.TabIndex = 4;
            chkbWinEventLogsEnabled.Text = "Write to Windows Event Logs";
            chkbWinEventLogsEnabled.UseVisualStyleBackColor = true;
            chkbWinEventLogsEnabled.CheckedChanged += CheckBoxWinEventLogsEnabled_CheckedChanged;
            panel4.BackColor = Color.Gainsboro;
            panel4.Location = new Point(73, 146);
            panel4.Name = "panel4";
            panel4.Size = new Size(545, 1);
            panel4.TabIndex = 58;
            lblSyncFrequency.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblSyncFrequency.Location = new Point(300, 79);
            lblSyncFrequency.Name = "lblSyncFrequency";
            lblSyncFrequency.Size = new Size(306, 15);
            lblSyncFrequency.TabIndex = 57;
            lblSyncFrequency.Text = "Synchronization frequency";
            lblSyncFrequency.TextAlign = ContentAlignment.TopCenter;
            panel5.BackColor = Color.Gainsboro;
            panel5.Location = new Point(73, 113);
            panel5.Name = "panel5";
            panel5.Size = new Size(545, 1);
            panel5.TabIndex = 56;
            lblSyncFrequency_Seconds.AutoSize = true;
            lblSyncFrequency_Seconds.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblSyncFrequency_Seconds.Location = new Point(554, 96);
            lblSyncFrequency_Seconds.Name = "lblSyncFrequency_Seconds";
            lblSyncFrequency_Seconds.Size = new Size(56, 13);
            lblSyncFrequency_Seconds.TabIndex = 55;
            lblSyncFrequency_Seconds.Text = "Seconds";
            lblSyncFrequency_Minutes.AutoSize = true;
            lblSyncFrequency_Minutes.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblSyncFrequency_Minutes.Location = new Point(469, 96);
            lblSyncFrequency_Minutes.Name = "lblSyncFrequency_Minutes";
            lblSyncFrequency_Minutes.Size = new Size(51, 13);
            lblSyncFrequency_Minutes.TabIndex = 54;
            lblSyncFrequency_Minutes.Text = "Minutes";
            lblSyncFrequency_Hours.AutoSize = true;
            lblSyncFrequency_Hours.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblSyncFrequency_Hours.Location = new Point(384, 96);
            lblSyncFrequency_Hours.Name = "lblSyncFrequency_Hours";
            lblSyncFrequency_Hours.Size = new Size(40, 13);
            lblSyncFrequency_Hours.TabIndex = 53;
            lblSyncFrequency_Hours.Text = "Hours";
            numSFtpSyncFreq_Seconds.Location = new Point(558, 120);
            numSFtpSyncFreq_Seconds.Maximum = new decimal(new int[4] { 59, 0, 0, 0 });
            numSFtpSyncFreq_Seconds.Name = "numSFtpSyncFreq_Seconds";
            numSFtpSyncFreq_Seconds.Size = new Size(48, 20);
            numSFtpSyncFreq_Seconds.TabIndex = 2;
            numSFtpSyncFreq_Seconds.TextAlign = HorizontalAlignment.Center;
            numSFtpSyncFreq_Seconds.Value = new decimal(new int[4] { 15, 0, 0, 0 });
            numSFtpSyncFreq_Seconds.Leave += NumericUpDown_Leave;
            numSFtpSyncFreq_Minutes.Location = new Point(472, 120);
            numSFtpSyncFreq_Minutes.Maximum = new decimal(new int[4] { 59, 0, 0, 0 });
            numSFtpSyncFreq_Minutes.Name = "numSFtpSyncFreq_Minutes";
            numSFtpSyncFreq_Minutes.Size = new Size(48, 20);
            numSFtpSyncFreq_Minutes.TabIndex = 1;
            numSFtpSyncFreq_Minutes.TextAlign = HorizontalAlignment.Center;
            numSFtpSyncFreq_Minutes.Leave += NumericUpDown_Leave;
            numSFtpSyncFreq_Hours.Location = new Point(387, 120);
            numSFtpSyncFreq_Hours.Maximum = new decimal(new int[4] { 23, 0, 0, 0 });
            numSFtpSyncFreq_Hours.Name = "numSFtpSyncFreq_Hours";
            numSFtpSyncFreq_Hours.Size = new Size(48, 20);
            numSFtpSyncFreq_Hours.TabIndex = 0;
            numSFtpSyncFreq_Hours.TextAlign = HorizontalAlignment.Center;
            numSFtpSyncFreq_Hours.Leave += NumericUpDown_Leave;
            lblSFtpSyncFrequency.AutoSize = true;
            lblSFtpSyncFrequency.Location = new Point(84, 124);
            lblSFtpSyncFrequency.Name = "lblSFtpSyncFrequency";
            lblSFtpSyncFrequency.Size = new Size(111, 13);
            lblSFtpSyncFrequency.TabIndex = 49;
            lblSFtpSyncFrequency.Text = "SFTP Sync frequency";
            chkbLogsEnabled.AutoSize = true;
            chkbLogsEnabled.Location = new Point(87, 154);
            chkbLogsEnabled.Name = "chkbLogsEnabled";
            chkbLogsEnabled.Size = new Size(96, 17);
            chkbLogsEnabled.TabIndex = 3;
            chkbLogsEnabled.Text = "Enable logging";
            chkbLogsEnabled.UseVisualStyleBackColor = true;
            chkbLogsEnabled.CheckedChanged += CheckBoxLogsEnabled_CheckedChanged;

            wpAgencies.Controls.Add(btnSFtpRemovePrivateKey);
            wpAgencies.Controls.Add(btnSFtpBrowsePrivateKey);
            wpAgencies.Controls.Add(cbSFtpLogonType);
            wpAgencies.Controls.Add(lblSFtpLogonType);
            wpAgencies.Controls.Add(lblCurrentAgency);
            wpAgencies.Controls.Add(chkbMoveUploaded);
            wpAgencies.Controls.Add(label26);
            wpAgencies.Controls.Add(panel3);
            wpAgencies.Controls.Add(btnBrowseArchiveFolder);
            wpAgencies.Controls.Add(txtArchiveFolder);
            wpAgencies.Controls.Add(lblArchiveFolder);
            wpAgencies.Controls.Add(label25);
            wpAgencies.Controls.Add(panel2);
            wpAgencies.Controls.Add(numSFtpPort);
            wpAgencies.Controls.Add(label24);
            wpAgencies.Controls.Add(panel1);
            wpAgencies.Controls.Add(btnBrowseInputFolder);
            wpAgencies.Controls.Add(txtCADInputFolder);
            wpAgencies.Controls.Add(lblCADInputFolder);
            wpAgencies.Controls.Add(txtSFtpRemoteFolder);
            wpAgencies.Controls.Add(lblSFtpRemoteFolder);
            wpAgencies.Controls.Add(lblSFtpPort);
            wpAgencies.Controls.Add(txtSFtpHost);
            wpAgencies.Controls.Add(lblSFtpHost);
            wpAgencies.Controls.Add(txtSFtpAccess);
            wpAgencies.Controls.Add(txtSFtpUsername);
            wpAgencies.Controls.Add(lblSFtpAccess);
            wpAgencies.Controls.Add(lblSFtpUsername);
            wpAgencies.Controls.Add(btnRename);
            wpAgencies.Controls.Add(btnDelete);
            wpAgencies.Controls.Add(btnAdd);
            wpAgencies.Controls.Add(lbAgencies);
            wpAgencies.Dock = DockStyle.Fill;
            wpAgencies.Header = true;
            wpAgencies.HeaderBackgroundColor = Color.White;
            wpAgencies.HeaderFont = new Font("Tahoma", 10f, FontStyle.Bold);
            wpAgencies.HeaderImage = (Image)resources.GetObject("wpAgencies.HeaderImage");
            wpAgencies.HeaderImageVisible = true;
            wpAgencies.HeaderTitle = "Configure agencies";
            wpAgencies.Location = new Point(0, 0);
            wpAgencies.Name = "wpAgencies";
            wpAgencies.PreviousPage = 0;
            wpAgencies.Size = new Size(706, 526);
            wpAgencies.SubTitle = "";
            wpAgencies.SubTitleFont = new Font("Tahoma", 8f);
            wpAgencies.TabIndex = 5;
            btnSFtpRemovePrivateKey.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSFtpRemovePrivateKey.Image = Resources.delete;
            btnSFtpRemovePrivateKey.Location = new Point(668, 220);
            btnSFtpRemovePrivateKey.Name = "btnSFtpRemovePrivateKey";
            btnSFtpRemovePrivateKey.Size = new Size(26, 22);
            btnSFtpRemovePrivateKey.TabIndex = 90;
            btnSFtpRemovePrivateKey.UseVisualStyleBackColor = true;
            btnSFtpRemovePrivateKey.Click += ButtonSFtpRemovePrivateKey_Click;
            btnSFtpBrowsePrivateKey.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSFtpBrowsePrivateKey.Image = Resources.folder;
            btnSFtpBrowsePrivateKey.Location = new Point(640, 220);
            btnSFtpBrowsePrivateKey.Name = "btnSFtpBrowsePrivateKey";
            btnSFtpBrowsePrivateKey.Size = new Size(26, 22);
            btnSFtpBrowsePrivateKey.TabIndex = 89;
            btnSFtpBrowsePrivateKey.UseVisualStyleBackColor = true;
            btnSFtpBrowsePrivateKey.Click += ButtonSFtpBrowsePrivateKey_Click;
            cbSFtpLogonType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSFtpLogonType.FormattingEnabled = true;
            cbSFtpLogonType.Items.AddRange(new object[2] { "Normal (user + password)", "Private key (OpenSSH)" });
            cbSFtpLogonType.Location = new Point(283, 168);
            cbSFtpLogonType.Name = "cbSFtpLogonType";
            cbSFtpLogonType.Size = new Size(411, 21);
            cbSFtpLogonType.TabIndex = 88;
            cbSFtpLogonType.SelectedIndexChanged += ComboBoxSFtpLogonType_SelectedIndexChanged;
            lblSFtpLogonType.AutoSize = true;
            lblSFtpLogonType.Location = new Point(195, 171);
            lblSFtpLogonType.Name = "lblSFtpLogonType";
            lblSFtpLogonType.Size = new Size(63, 13);
            lblSFtpLogonType.TabIndex = 87;
            lblSFtpLogonType.Text = "Logon type:";
            lblCurrentAgency.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblCurrentAgency.BackColor = Color.Gainsboro;
            lblCurrentAgency.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblCurrentAgency.Location = new Point(195, 81);
            lblCurrentAgency.Name = "lblCurrentAgency";
            lblCurrentAgency.Size = new Size(498, 21);
            lblCurrentAgency.TabIndex = 86;
            lblCurrentAgency.Text = "AGENCY: Agency 01";
            lblCurrentAgency.TextAlign = ContentAlignment.MiddleLeft;
            chkbMoveUploaded.AutoSize = true;
            chkbMoveUploaded.Location = new Point(198, 380);
            chkbMoveUploaded.Name = "chkbMoveUploaded";
            chkbMoveUploaded.Size = new Size(266, 17);
            chkbMoveUploaded.TabIndex = 11;
            chkbMoveUploaded.Text = "Move succesfully uploaded files to the folder below";
            chkbMoveUploaded.UseVisualStyleBackColor = true;
            chkbMoveUploaded.CheckedChanged += CheckBoxMoveUploaded_CheckedChanged;
            label26.AutoSize = true;
            label26.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label26.Location = new Point(195, 354);
            label26.Name = "label26";
            label26.Size = new Size(50, 13);
            label26.TabIndex = 85;
            label26.Text = "Archive";
            panel3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel3.BackColor = Color.Gainsboro;
            panel3.Location = new Point(197, 370);
            panel3.Name = "panel3";
            panel3.Size = new Size(496, 1);
            panel3.TabIndex = 84;
            btnBrowseArchiveFolder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowseArchiveFolder.Image = Resources.folder;
            btnBrowseArchiveFolder.Location = new Point(668, 402);
            btnBrowseArchiveFolder.Name = "btnBrowseArchiveFolder";
            btnBrowseArchiveFolder.Size = new Size(26, 22);
            btnBrowseArchiveFolder.TabIndex = 13;
            btnBrowseArchiveFolder.UseVisualStyleBackColor = true;
            btnBrowseArchiveFolder.Click += ButtonArchiveFolderBrowse_Click;
            txtArchiveFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtArchiveFolder.AutoCompleteCustomSource.AddRange(new string[1] { "sfdProd" });
            txtArchiveFolder.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            txtArchiveFolder.AutoCompleteSource = AutoCompleteSource.CustomSource;
            txtArchiveFolder.Location = new Point(283, 403);
            txtArchiveFolder.Name = "txtArchiveFolder";
            txtArchiveFolder.Size = new Size(383, 20);
            txtArchiveFolder.TabIndex = 12;
            txtArchiveFolder.TextChanged += TextBox_TextChanged;
            lblArchiveFolder.AutoSize = true;
            lblArchiveFolder.Location = new Point(195, 406);
            lblArchiveFolder.Name = "lblArchiveFolder";
            lblArchiveFolder.Size = new Size(75, 13);
            lblArchiveFolder.TabIndex = 83;
            lblArchiveFolder.Text = "Archive folder:";
            label25.AutoSize = true;
            label25.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label25.Location = new Point(195, 288);
            label25.Name = "label25";
            label25.Size = new Size(32, 13);
            label25.TabIndex = 82;
            label25.Text = "CAD";
            panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel2.BackColor = Color.Gainsboro;
            panel2.Location = new Point(197, 304);
            panel2.Name = "panel2";
            panel2.Size = new Size(496, 1);
            panel2.TabIndex = 81;
            numSFtpPort.Location = new Point(635, 142);
            numSFtpPort.Maximum = new decimal(new int[4] { 65535, 0, 0, 0 });
            numSFtpPort.Minimum = new decimal(new int[4] { 1, 0, 0, 0 });
            numSFtpPort.Name = "numSFtpPort";
            numSFtpPort.Size = new Size(59, 20);
            numSFtpPort.TabIndex = 5;
            numSFtpPort.Value = new decimal(new int[4] { 22, 0, 0, 0 });
            numSFtpPort.ValueChanged += NumericUpDownSFtpPort_ValueChanged;
            numSFtpPort.Leave += NumericUpDown_Leave;
            label24.AutoSize = true;
            label24.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label24.Location = new Point(195, 117);
            label24.Name = "label24";
            label24.Size = new Size(77, 13);
            label24.TabIndex = 80;
            label24.Text = "SFTP server";
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel1.BackColor = Color.Gainsboro;
            panel1.Location = new Point(197, 133);
            panel1.Name = "panel1";
            panel1.Size = new Size(496, 1);
            panel1.TabIndex = 79;
            btnBrowseInputFolder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowseInputFolder.Image = Resources.folder;
            btnBrowseInputFolder.Location = new Point(668, 312);
            btnBrowseInputFolder.Name = "btnBrowseInputFolder";
            btnBrowseInputFolder.Size = new Size(26, 22);
            btnBrowseInputFolder.TabIndex = 10;
            btnBrowseInputFolder.UseVisualStyleBackColor = true;
            btnBrowseInputFolder.Click += ButtonCADInputFolderBrowse_Click;
            txtCADInputFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtCADInputFolder.AutoCompleteCustomSource.AddRange(new string[1] { "sfdProd" });
            txtCADInputFolder.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            txtCADInputFolder.AutoCompleteSource = AutoCompleteSource.CustomSource;
            txtCADInputFolder.Location = new Point(283, 313);
            txtCADInputFolder.Name = "txtCADInputFolder";
            txtCADInputFolder.Size = new Size(383, 20);
            txtCADInputFolder.TabIndex = 9;
            txtCADInputFolder.TextChanged += TextBox_TextChanged;
            lblCADInputFolder.AutoSize = true;
            lblCADInputFolder.Location = new Point(195, 316);
            lblCADInputFolder.Name = "lblCADInputFolder";
            lblCADInputFolder.Size = new Size(63, 13);
            lblCADInputFolder.TabIndex = 78;
            lblCADInputFolder.Text = "Input folder:";
            txtSFtpRemoteFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtSFtpRemoteFolder.Location = new Point(283, 248);
            txtSFtpRemoteFolder.Name = "txtSFtpRemoteFolder";
            txtSFtpRemoteFolder.Size = new Size(410, 20);
            txtSFtpRemoteFolder.TabIndex = 8;
            txtSFtpRemoteFolder.TextChanged += TextBox_TextChanged;
            lblSFtpRemoteFolder.AutoSize = true;
            lblSFtpRemoteFolder.Location = new Point(195, 251);
            lblSFtpRemoteFolder.Name = "lblSFtpRemoteFolder";
            lblSFtpRemoteFolder.Size = new Size(76, 13);
            lblSFtpRemoteFolder.TabIndex = 77;
            lblSFtpRemoteFolder.Text = "Remote folder:";
            lblSFtpPort.AutoSize = true;
            lblSFtpPort.Location = new Point(600, 144);
            lblSFtpPort.Name = "lblSFtpPort";
            lblSFtpPort.Size = new Size(29, 13);
            lblSFtpPort.TabIndex = 76;
            lblSFtpPort.Text = "Port:";
            txtSFtpHost.Location = new Point(283, 142);
            txtSFtpHost.Name = "txtSFtpHost";
            txtSFtpHost.Size = new Size(294, 20);
            txtSFtpHost.TabIndex = 4;
            txtSFtpHost.TextChanged += TextBox_TextChanged;
            lblSFtpHost.AutoSize = true;
            lblSFtpHost.Location = new Point(195, 146);
            lblSFtpHost.Name = "lblSFtpHost";
            lblSFtpHost.Size = new Size(82, 13);
            lblSFtpHost.TabIndex = 75;
            lblSFtpHost.Text = "Host name / IP:";
            txtSFtpAccess.Location = new Point(354, 221);
            txtSFtpAccess.Name = "txtSFtpAccess";
            txtSFtpAccess.Size = new Size(283, 20);
            txtSFtpAccess.TabIndex = 7;
            txtSFtpAccess.UseSystemPasswordChar = true;
            txtSFtpAccess.TextChanged += TextBox_TextChanged;
            txtSFtpUsername.Location = new Point(354, 195);
            txtSFtpUsername.Name = "txtSFtpUsername";
            txtSFtpUsername.Size = new Size(339, 20);
            txtSFtpUsername.TabIndex = 6;
            txtSFtpUsername.TextChanged += TextBox_TextChanged;
            lblSFtpAccess.AutoSize = true;
            lblSFtpAccess.Location = new Point(280, 224);
            lblSFtpAccess.Name = "lblSFtpAccess";
            lblSFtpAccess.Size = new Size(56, 13);
            lblSFtpAccess.TabIndex = 74;
            lblSFtpAccess.Text = "Password:";
            lblSFtpUsername.AutoSize = true;
            lblSFtpUsername.Location = new Point(280, 198);
            lblSFtpUsername.Name = "lblSFtpUsername";
            lblSFtpUsername.Size = new Size(61, 13);
            lblSFtpUsername.TabIndex = 73;
            lblSFtpUsername.Text = "User name:";
            btnRename.Image = Resources.edit;
            btnRename.Location = new Point(105, 489);
            btnRename.Name = "btnRename";
            btnRename.Size = new Size(26, 25);
            btnRename.TabIndex = 2;
            btnRename.UseVisualStyleBackColor = true;
            btnRename.Click += ButtonRename_Click;
            btnDelete.Image = Resources.delete;
            btnDelete.Location = new Point(131, 489);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new Size(26, 25);
            btnDelete.TabIndex = 3;
            btnDelete.UseVisualStyleBackColor = true;
            btnDelete.Click += ButtonDelete_Click;
            btnAdd.Image = Resources.add;
            btnAdd.Location = new Point(79, 489);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(26, 25);
            btnAdd.TabIndex = 1;
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += ButtonAdd_Click;
            lbAgencies.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lbAgencies.BackColor = SystemColors.Control;
            lbAgencies.BorderStyle = BorderStyle.None;
            lbAgencies.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lbAgencies.FormattingEnabled = true;
            lbAgencies.Items.AddRange(new object[1] { "Agency 01" });
            lbAgencies.Location = new Point(12, 81);
            lbAgencies.Name = "lbAgencies";
            lbAgencies.ScrollAlwaysVisible = true;
            lbAgencies.Size = new Size(160, 403);
            lbAgencies.TabIndex = 0;
            lbAgencies.SelectedIndexChanged += ListBoxAgencies_SelectedIndexChanged;

            wpStatus.Controls.Add(rbConnectorDisabled);
            wpStatus.Controls.Add(rbConnectorEnabled);
            wpStatus.Controls.Add(label1);
            wpStatus.Dock = DockStyle.Fill;
            wpStatus.Header = true;
            wpStatus.HeaderBackgroundColor = Color.White;
            wpStatus.HeaderFont = new Font("Tahoma", 10f, FontStyle.Bold);
            wpStatus.HeaderImage = (Image)resources.GetObject("wpStatus.HeaderImage");
            wpStatus.HeaderImageVisible = true;
            wpStatus.HeaderTitle = "Welcome to Harborline - SFTP Connector";
            wpStatus.Location = new Point(0, 0);
            wpStatus.Name = "wpStatus";
            wpStatus.PreviousPage = 0;
            wpStatus.Size = new Size(706, 526);
            wpStatus.SubTitle = "";
            wpStatus.SubTitleFont = new Font("Tahoma", 8f);
            wpStatus.TabIndex = 1;
            rbConnectorDisabled.AutoSize = true;
            rbConnectorDisabled.Location = new Point(108, 196);
            rbConnectorDisabled.Name = "rbConnectorDisabled";
            rbConnectorDisabled.Size = new Size(60, 17);
            rbConnectorDisabled.TabIndex = 1;
            rbConnectorDisabled.Text = "Disable";
            rbConnectorDisabled.UseVisualStyleBackColor = true;
            rbConnectorDisabled.CheckedChanged += RadioButtonConnectorDisabled_CheckedChanged;
            rbConnectorEnabled.AutoSize = true;
            rbConnectorEnabled.Checked = true;
            rbConnectorEnabled.Location = new Point(108, 165);
            rbConnectorEnabled.Name = "rbConnectorEnabled";
            rbConnectorEnabled.Size = new Size(58, 17);
            rbConnectorEnabled.TabIndex = 0;
            rbConnectorEnabled.TabStop = true;
            rbConnectorEnabled.Text = "Enable";
            rbConnectorEnabled.UseVisualStyleBackColor = true;
            rbConnectorEnabled.CheckedChanged += RadioButtonConnectorEnabled_CheckedChanged;
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label1.AutoSize = true;
            label1.Location = new Point(84, 132);
            label1.Name = "label1";
            label1.Size = new Size(442, 13);
            label1.TabIndex = 1;
            label1.Text = "The connector extracts dispatches and sends them to Harborline at the configured frequency.";

            wpReady.Controls.Add(lblMessage);
            wpReady.Dock = DockStyle.Fill;
            wpReady.Header = true;
            wpReady.HeaderBackgroundColor = Color.White;
            wpReady.HeaderFont = new Font("Tahoma", 10f, FontStyle.Bold);
            wpReady.HeaderImage = (Image)resources.GetObject("wpReady.HeaderImage");
            wpReady.HeaderImageVisible = true;
            wpReady.HeaderTitle = "Ready?";
            wpReady.Location = new Point(0, 0);
            wpReady.Name = "wpReady";
            wpReady.PreviousPage = 2;
            wpReady.Size = new Size(706, 526);
            wpReady.SubTitle = "";
            wpReady.SubTitleFont = new Font("Tahoma", 8f);
            wpReady.TabIndex = 4;
            lblMessage.Location = new Point(84, 132);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(531, 70);
            lblMessage.TabIndex = 1;
            lblMessage.Text = "This configuration seems to be perfect. Please click Finish to save this configuration. Thanks!";
            btnTest.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnTest.Location = new Point(12, 534);
            btnTest.Name = "btnTest";
            btnTest.Size = new Size(75, 23);
            btnTest.TabIndex = 19;
            btnTest.Text = "Test";
            btnTest.UseVisualStyleBackColor = true;
            btnTest.Visible = false;
            btnTest.Click += ButtonTest_Click;
            folderBrowserDialog.Description = "Please select a valid folder. Make sure you have write access to create, move or delete files";
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(706, 566);
            base.Controls.Add(btnTest);
            base.Controls.Add(SFtpWizard);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.Name = "WizardForm";
            base.StartPosition = FormStartPosition.CenterScreen;
            Text = "Harborline - SFTP Connector Tool";
            base.TopMost = true;
            base.FormClosing += WizardForm_FormClosing;
            base.Load += WizardForm_Load;
            base.Shown += WizardForm_Shown;
            SFtpWizard.ResumeLayout(false);
            wpAdditionalSettings.ResumeLayout(false);
            wpAdditionalSettings.PerformLayout();
            ((ISupportInitialize)numLogsSyncSFtpPort).EndInit();
            ((ISupportInitialize)numLogsSFtpSyncFreq_Minutes).EndInit();
            ((ISupportInitialize)numLogsSFtpSyncFreq_Hours).EndInit();
            ((ISupportInitialize)numErrorLogsRetain_Days).EndInit();
            ((ISupportInitialize)numAppLogsRetain_Days).EndInit();
            ((ISupportInitialize)numSFtpSyncFreq_Seconds).EndInit();
            ((ISupportInitialize)numSFtpSyncFreq_Minutes).EndInit();
            ((ISupportInitialize)numSFtpSyncFreq_Hours).EndInit();
            wpAgencies.ResumeLayout(false);
            wpAgencies.PerformLayout();
            ((ISupportInitialize)numSFtpPort).EndInit();
            wpStatus.ResumeLayout(false);
            wpStatus.PerformLayout();
            wpReady.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Button btnLogsSyncSFtpRemovePrivateKey;
        private Button btnLogsSyncSFtpBrowsePrivateKey;
        private ComboBox cbLogsSyncSFtpLogonType;
        private Label lblLogsSyncSFtpLogonType;
        private IContainer components = null;

        private AdvancedWizard SFtpWizard;

        private AdvancedWizardPage wpStatus;

        private AdvancedWizardPage wpAdditionalSettings;

        private AdvancedWizardPage wpReady;

        private Label label1;

        private RadioButton rbConnectorDisabled;

        private RadioButton rbConnectorEnabled;

        private Button btnTest;

        private Label lblMessage;

        private CheckBox chkbLogsEnabled;

        private AdvancedWizardPage wpAgencies;

        private FolderBrowserDialog folderBrowserDialog;

        private Panel panel4;

        private Label lblSyncFrequency;

        private Panel panel5;

        private Label lblSyncFrequency_Seconds;

        private Label lblSyncFrequency_Minutes;

        private Label lblSyncFrequency_Hours;

        private NumericUpDown numSFtpSyncFreq_Seconds;

        private NumericUpDown numSFtpSyncFreq_Minutes;

        private NumericUpDown numSFtpSyncFreq_Hours;

        private Label lblSFtpSyncFrequency;

        private CheckBox chkbMoveUploaded;

        private Label label26;

        private Panel panel3;

        private Button btnBrowseArchiveFolder;

        private TextBox txtArchiveFolder;

        private Label lblArchiveFolder;

        private Label label25;

        private Panel panel2;

        private NumericUpDown numSFtpPort;

        private Label label24;

        private Panel panel1;

        private Button btnBrowseInputFolder;

        private TextBox txtCADInputFolder;

        private Label lblCADInputFolder;

        private TextBox txtSFtpRemoteFolder;

        private Label lblSFtpRemoteFolder;

        private Label lblSFtpPort;

        private TextBox txtSFtpHost;

        private Label lblSFtpHost;

        private TextBox txtSFtpAccess;

        private TextBox txtSFtpUsername;

        private Label lblSFtpAccess;

        private Label lblSFtpUsername;

        private Button btnRename;

        private Button btnDelete;

        private Button btnAdd;

        private ListBox lbAgencies;

        private Label lblCurrentAgency;

        private CheckBox chkbWinEventLogsEnabled;

        private CheckBox chkbErrorLogsEnabled;

        private CheckBox chkbAppLogsEnabled;

        private Button btnBrowseLogsFolder;

        private TextBox txtLocalLogsFolder;

        private Label lblLocalLogsFolder;

        private NumericUpDown numErrorLogsRetain_Days;

        private NumericUpDown numAppLogsRetain_Days;

        private Label label4;

        private Label lblAppLogsRetain_Days;

        private Label lblErrorLogsRetain_Days;

        private CheckBox chkbLogSyncEnabled;

        private NumericUpDown numLogsSFtpSyncFreq_Minutes;

        private NumericUpDown numLogsSFtpSyncFreq_Hours;

        private Label lblLogsSyncSFtpServer;

        private NumericUpDown numLogsSyncSFtpPort;

        private TextBox txtLogsSyncSFtpRemoteFolder;

        private Label lblLogsSyncSFtpRemoteFolder;

        private Label lblLogsSyncSFtpPort;

        private TextBox txtLogsSyncSFtpHost;

        private Label lblLogsSyncSFtpHost;

        private TextBox txtLogsSyncSFtpAccess;

        private TextBox txtLogsSyncSFtpUsername;

        private Label lblLogsSyncSFtpAccess;

        private Label lblLogsSyncSFtpUsername;

        private Label lblLogsSFtpSyncFreq;

        private ComboBox cbSFtpLogonType;

        private Label lblSFtpLogonType;

        private Button btnSFtpRemovePrivateKey;

        private Button btnSFtpBrowsePrivateKey;

        private OpenFileDialog openSshFileDialog;
    }
}
