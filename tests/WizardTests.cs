/*
 * Drives the configuration wizard through WizardDriver, reading its private controls by field name
 * and answering its modal dialogs. Each test writes an .ini, opens the wizard on it and checks how
 * pages, buttons and messages respond. The tests cover a start page that follows the disabled
 * switch, and agencies that are added, renamed, switched and deleted with their own fields. They
 * also cover last-page checks that gate Finish and the saved .ini, each page's Test button,
 * per-type secrets on the logon-type switch, and the confirmation asked by Cancel.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common.sftp.connector;
using Xunit;

namespace SftpConnector.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// Builds one agency section, with the password encrypted as the .ini stores it.
        /// </summary>
        private static string AgencyIni(string code, string password, string inputFolder) =>
            $"[AGENCY:{code}]\nsftp.host = {TestServer.Host}\nsftp.port = {TestServer.Port}\nsftp.username = {TestServer.User}\n" +
            $"sftp.password = {new CryptoService().EncryptPassword(password)}\nsftp.folder = {TestServer.Folder}\ninput.folder = {inputFolder}\n";

        [Fact]
        public void Starts_with_the_settings_of_its_ini()
        {
            // With disabled set, the first page offers Finish and no Next until the connector is
            // enabled.
            WizardDriver.Run("disabled = True\n[AGENCY:A1]\n[AGENCY:B2]\n", wizard =>
            {
                Assert.True(wizard.Get<RadioButton>("rbConnectorDisabled").Checked);
                Assert.Equal(new[] { "A1", "B2" }, wizard.Get<ListBox>("lbAgencies").Items.Cast<string>());
                Assert.True(wizard.WizardButton("btnFinish").Visible);
                Assert.False(wizard.WizardButton("btnNext").Visible);

                wizard.Get<RadioButton>("rbConnectorEnabled").Checked = true;
                Assert.True(wizard.WizardButton("btnNext").Visible);
            });
        }
    
        /// <summary>
        /// Tries each value in the input box in turn, clicks OK after each and collects the error
        /// label text. An accepted value closes the box with an empty error, which is why the
        /// joined result ends in "|".
        /// </summary>
        private static string AnswerInputBox(Form box, params string[] tries)
        {
            var text = (TextBox)box.Controls.Find("txtValue", false).Single();
            var errors = new System.Collections.Generic.List<string>();
            foreach (var value in tries)
            {
                text.Text = value;
                WizardDriver.Click((Button)box.Controls.Find("btnOK", false).Single());
                errors.Add(box.Controls.Find("lblError", false).Single().Text);
            }
            return string.Join("|", errors);
        }

        [Fact]
        public void Agencies_are_added_renamed_switched_and_deleted()
        {
            WizardDriver.Run("[AGENCY:A1]\nsftp.host = hostA\n", wizard =>
            {
                wizard.Next();
                var agencies = wizard.Get<ListBox>("lbAgencies");
                var host = wizard.Get<TextBox>("txtSFtpHost");
                // With only one agency, Delete is disabled.
                Assert.False(wizard.Get<Button>("btnDelete").Enabled);
                host.Text = "hostA1";

                // Empty is refused, and so is "a1", so codes are compared ignoring case; "B2" is
                // accepted and closes the box.
                var errors = WizardDriver.WithDialog(() => wizard.Click("btnAdd"), box => AnswerInputBox(box, "", "a1", "B2"));
                Assert.Equal("Agency Code cannot be empty|Agency Code in use|", errors);
                Assert.Equal(new[] { "A1", "B2" }, agencies.Items.Cast<string>());
                // The new agency becomes current with blank fields.
                Assert.Equal("AGENCY: B2", wizard.Get<Label>("lblCurrentAgency").Text);
                Assert.Equal("", host.Text);
                host.Text = "hostB";

                // Changing the selection keeps the edited fields of the agency being left and
                // loads those of the one chosen: hostA1, typed before Add, comes back.
                agencies.SelectedIndex = 0;
                Assert.Equal("hostA1", host.Text);
                agencies.SelectedIndex = 1;
                Assert.Equal("hostB", host.Text);

                WizardDriver.WithDialog(() => wizard.Click("btnRename"), box => AnswerInputBox(box, "C3"));
                Assert.Equal(new[] { "A1", "C3" }, agencies.Items.Cast<string>());

                // Cancelling the add dialog leaves the list at two agencies.
                var cancelled = WizardDriver.WithDialog(() => wizard.Click("btnAdd"), box => { box.DialogResult = DialogResult.Cancel; return "cancelled"; });
                Assert.Equal("cancelled", cancelled);
                Assert.Equal(2, agencies.Items.Count);

                // Delete asks first, under the caption "Confirm". After deleting, A1 is current
                // again with its host, and Delete is disabled with one agency left.
                var asked = WizardDriver.WithDialog(() => wizard.Click("btnDelete"), box => WizardDriver.AnswerMessageBox(box, DialogResult.Yes));
                Assert.StartsWith("Confirm", asked);
                Assert.Equal(new[] { "A1" }, agencies.Items.Cast<string>());
                Assert.Equal("hostA1", host.Text);
                Assert.False(wizard.Get<Button>("btnDelete").Enabled);
            });
        }
    
        [Fact]
        public void Checks_on_the_last_page_gate_Finish_which_saves_the_ini()
        {
            var input = TestServer.NewFolder();
            var archive = Path.Combine(input, "archive");
            // A1 has a wrong password and B2 the right one. The archive keys follow the B2
            // section, so the archive check is reported for B2.
            WizardDriver.Run(AgencyIni("A1", "wrong", input) + AgencyIni("B2", TestServer.Password, input) + $"move.processed.files = True\nprocessed.files.folder = {archive}\n", wizard =>
            {
                var message = wizard.Get<Label>("lblMessage");
                // Three Next clicks reach the last page, where the checks run.
                wizard.Next();
                wizard.Next();
                wizard.Next();
                // Checks stop at the first failure, A1's credentials, and Finish stays disabled.
                Assert.StartsWith("SFTP access information or credentials provided for agency 'A1'", message.Text);
                Assert.False(wizard.WizardButton("btnFinish").Enabled);

                wizard.Back();
                wizard.Back();
                wizard.Get<TextBox>("txtSFtpAccess").Text = TestServer.Password;
                // With the password right, the missing input folder becomes the next check to
                // fail.
                wizard.Get<TextBox>("txtCADInputFolder").Text = Path.Combine(input, "missing");
                wizard.Next();
                wizard.Next();
                Assert.StartsWith("CAD input folder for agency 'A1' seems to have an issue", message.Text);

                wizard.Back();
                wizard.Back();
                wizard.Get<TextBox>("txtCADInputFolder").Text = input;
                wizard.Next();
                wizard.Next();
                // The archive folder does not exist yet, so B2 fails and Finish stays disabled.
                Assert.StartsWith("The Archive folder for 'B2' seems to have an issue", message.Text);
                Assert.False(wizard.WizardButton("btnFinish").Enabled);

                Directory.CreateDirectory(archive);
                wizard.Back();
                // Leaving and re-entering the last page runs the checks again, now with the
                // archive in place.
                wizard.Next();
                Assert.StartsWith("This configuration seems to be perfect", message.Text);
                Assert.True(wizard.WizardButton("btnFinish").Enabled);

                // Finish hides the form and writes the .ini beside the executable.
                WizardDriver.Click(wizard.WizardButton("btnFinish"));
                Assert.False(wizard.Form.Visible);
                var text = File.ReadAllText(WizardDriver.IniPath);
                // The plain password must not appear in the file, yet decrypting the saved value
                // must give it back.
                Assert.DoesNotContain(TestServer.Password, text);
                var saved = new ConfigurationService(WizardDriver.IniPath).Load();
                Assert.False(saved.Disabled);
                Assert.Equal(2, saved.Agencies.Count);
                var agency = saved.Agencies[0];
                Assert.Equal(("A1", input, TestServer.Password), (agency.Code, agency.InputFolder, new CryptoService().DecryptPassword(agency.SFtpPassword)));
            });
        }

        [Fact]
        public void Test_buttons_check_each_page()
        {
            var input = TestServer.NewFolder();
            // The logs sync settings have no password and A1's input folder is missing, so the
            // first test on each page fails.
            WizardDriver.Run($"logs.sync.enabled = True\nlogs.sync.sftp.host = {TestServer.Host}\nlogs.sync.sftp.port = {TestServer.Port}\nlogs.sync.sftp.username = {TestServer.User}\nlogs.sync.sftp.folder = upload\n" +
                AgencyIni("A1", TestServer.Password, Path.Combine(input, "missing")), wizard =>
            {
                var test = wizard.Get<Button>("btnTest");
                wizard.Next();
                Assert.True(test.Visible);
                var said = WizardDriver.WithDialog(() => WizardDriver.Click(test), box => WizardDriver.AnswerMessageBox(box, DialogResult.OK));
                Assert.StartsWith("Test failed: CAD input folder for agency 'A1' seems to have an issue", said);

                wizard.Get<TextBox>("txtCADInputFolder").Text = input;
                said = WizardDriver.WithDialog(() => WizardDriver.Click(test), box => WizardDriver.AnswerMessageBox(box, DialogResult.OK));
                Assert.StartsWith("Test sucessfully", said);
                // A passing test disables Test until the page changes.
                Assert.False(test.Enabled);

                wizard.Next();
                // Next to the logs sync page enables Test again.
                Assert.True(test.Enabled);
                said = WizardDriver.WithDialog(() => WizardDriver.Click(test), box => WizardDriver.AnswerMessageBox(box, DialogResult.OK));
                Assert.StartsWith("Test failed: SFTP access information or credentials provided for Logs Sync", said);

                wizard.Get<TextBox>("txtLogsSyncSFtpAccess").Text = TestServer.Password;
                said = WizardDriver.WithDialog(() => WizardDriver.Click(test), box => WizardDriver.AnswerMessageBox(box, DialogResult.OK));
                Assert.StartsWith("Test sucessfully", said);

                wizard.Next();
                // The last page hides Test and runs its own checks.
                Assert.False(test.Visible);
                Assert.StartsWith("This configuration seems to be perfect", wizard.Get<Label>("lblMessage").Text);
            });
        }

        [Fact]
        public void Logon_type_switch_keeps_each_secret_and_takes_a_checked_key_file()
        {
            WizardDriver.Run("[AGENCY:A1]\n", wizard =>
            {
                wizard.Next();
                var logonType = wizard.Get<ComboBox>("cbSFtpLogonType");
                var access = wizard.Get<TextBox>("txtSFtpAccess");
                access.Text = "pw";
                // Index 1 is key logon: the access box empties and turns read-only, because the
                // key comes from a file.
                logonType.SelectedIndex = 1;
                Assert.Equal(("", true), (access.Text, access.ReadOnly));

                var dialog = wizard.Get<OpenFileDialog>("openSshFileDialog");
                // Sets the file dialog's private name box and clicks its private open button
                // through reflection, from the timer that answers the dialog.
                void Browse(string path) => WizardDriver.WithDialog(() => wizard.Click("btnSFtpBrowsePrivateKey"), box =>
                {
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog)).Text = path;
                    WizardDriver.Click((Button)typeof(FileDialog).GetField("openSaveButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog));
                    return null;
                });
                // Choosing the public key file brings up an error box. The MessageBoxForm filter
                // makes this outer WithDialog answer that box and not the file dialog.
                var refused = WizardDriver.WithDialog(() => Browse(TestServer.PrivateKeyPath + ".pub"), box => WizardDriver.AnswerMessageBox(box, DialogResult.OK), "MessageBoxForm");
                Assert.StartsWith("Error: A valid OpenSSH private key file could not be read", refused);
                // A refused key leaves the access box empty.
                Assert.Equal("", access.Text);
                Browse(TestServer.PrivateKeyPath);
                var key = File.ReadAllText(TestServer.PrivateKeyPath);
                Assert.Equal(key, access.Text);

                // Switching back restores the typed password in an editable box, and switching
                // again restores the key, so each logon type keeps its own secret.
                logonType.SelectedIndex = 0;
                Assert.Equal(("pw", false), (access.Text, access.ReadOnly));
                logonType.SelectedIndex = 1;
                Assert.Equal(key, access.Text);

                // The logs sync logon type keeps its own secrets the same way.
                var logsType = wizard.Get<ComboBox>("cbLogsSyncSFtpLogonType");
                var logsAccess = wizard.Get<TextBox>("txtLogsSyncSFtpAccess");
                logsAccess.Text = "logs-pw";
                logsType.SelectedIndex = 1;
                Assert.Equal("", logsAccess.Text);
                logsType.SelectedIndex = 0;
                Assert.Equal("logs-pw", logsAccess.Text);
            });
        }

        [Fact]
        public void Cancel_asks_before_losing_changes()
        {
            WizardDriver.Run("", wizard =>
            {
                // Answering No keeps the form open.
                var asked = WizardDriver.WithDialog(() => WizardDriver.Click(wizard.WizardButton("btnCancel")), box => WizardDriver.AnswerMessageBox(box, DialogResult.No));
                Assert.StartsWith("Confirm: Are you sure you want to exit", asked);
                Assert.True(wizard.Form.Visible);

                WizardDriver.WithDialog(() => WizardDriver.Click(wizard.WizardButton("btnCancel")), box => WizardDriver.AnswerMessageBox(box, DialogResult.Yes));
                Assert.False(wizard.Form.Visible);
                // After Yes the form closes, and any .ini left has no agency section, so Cancel
                // saved no agency.
                Assert.False(File.Exists(WizardDriver.IniPath) && File.ReadAllText(WizardDriver.IniPath).Contains("[AGENCY:"));
            });
        }
    }
}
