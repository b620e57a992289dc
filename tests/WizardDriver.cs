using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELBETIA.sftp.connector;

namespace SftpConnector.Tests
{
    /// <summary>
    /// Opens the wizard as Program does, on a UI thread of its own, with its .ini beside the
    /// running executable; reaches its controls by name and answers its modal dialogs.
    /// </summary>
    internal sealed class WizardDriver
    {
        public static readonly string IniPath = Path.ChangeExtension(Application.ExecutablePath, ".ini");

        public WizardForm Form { get; private set; }

        public static void Run(string ini, Action<WizardDriver> script)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                var driver = new WizardDriver();
                try
                {
                    File.WriteAllText(IniPath, ini);
                    typeof(WizardForm).Assembly.GetType("ELBETIA.sftp.connector.Program").GetMethod("ReloadConfig").Invoke(null, null);
                    driver.Form = new WizardForm();
                    driver.Form.Show();
                    Application.DoEvents();
                    script(driver);
                }
                catch (Exception e)
                {
                    failure = e;
                }
                finally
                {
                    driver.Form?.Dispose();
                    File.Delete(IniPath);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                throw new Exception("wizard script failed", failure);
            }
        }

        public T Get<T>(string field) => (T)typeof(WizardForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

        public Control Wizard => Get<Control>("SFtpWizard");

        public Button WizardButton(string name) => (Button)Wizard.Controls.Find(name, true).Single();

        public void Click(string buttonField) => Click(Get<Button>(buttonField));

        public static void Click(Button button)
        {
            button.PerformClick();
            Application.DoEvents();
        }

        public void Next() => Click(WizardButton("btnNext"));

        public void Back() => Click(WizardButton("btnBack"));

        /// <summary>
        /// Runs the action, which opens a modal dialog, and hands that dialog to the answer from a
        /// timer on this same UI thread (only a dialog of that type, where one is named). Returns
        /// what the answer returned.
        /// </summary>
        public static string WithDialog(Action opens, Func<Form, string> answer, string type = null)
        {
            string answered = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && (type == null || f.GetType().Name == type));
                if (modal != null)
                {
                    timer.Stop();
                    answered = answer(modal);
                }
            };
            timer.Start();
            opens();
            timer.Dispose();
            Application.DoEvents();
            return answered;
        }

        /// <summary>
        /// Answers a message box and gives back its caption and text.
        /// </summary>
        public static string AnswerMessageBox(Form box, DialogResult result)
        {
            var text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box);
            box.DialogResult = result;
            return box.Text + ": " + text;
        }
    }
}
