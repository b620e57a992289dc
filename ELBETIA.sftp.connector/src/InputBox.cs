using System.Drawing;
using System.Windows.Forms;

namespace ELBETIA.sftp.connector
{
    /// <summary>
    /// A small modal dialog that asks for one text value.
    /// </summary>
    public static class InputBox
    {
        /// <summary>
        /// Shows the prompt and a labelled text box holding aValue. On OK the text goes to the
        /// validation, and a non-empty answer is shown under the box while the dialog stays open.
        /// On OK the text is returned in aValue.
        /// </summary>
        public static DialogResult Show(string aPrompt, string aLabel, ref string aValue, InputBoxValidation aValidation)
        {
            using (var form = new Form())
            {
                var prompt = new Label { Text = aPrompt, AutoSize = true, Location = new Point(12, 12) };
                var label = new Label { Text = aLabel, AutoSize = true, Location = new Point(12, 43) };
                var textBox = new TextBox { Name = "txtValue", Text = aValue, Location = new Point(100, 40), Size = new Size(230, 20) };
                var errorLabel = new Label { Name = "lblError", ForeColor = Color.Red, AutoSize = true, Location = new Point(12, 70) };
                var okButton = new Button { Name = "btnOK", Text = "OK", Location = new Point(174, 95), Size = new Size(75, 23) };
                var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(255, 95), Size = new Size(75, 23) };

                okButton.Click += (sender, e) =>
                {
                    string error = aValidation?.Invoke(textBox.Text);
                    errorLabel.Text = error;
                    if (string.IsNullOrEmpty(error))
                    {
                        form.DialogResult = DialogResult.OK;
                    }
                };

                form.Text = aPrompt;
                form.ClientSize = new Size(342, 130);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.Controls.AddRange(new Control[] { prompt, label, textBox, errorLabel, okButton, cancelButton });
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;

                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    aValue = textBox.Text;
                }
                return result;
            }
        }
    }
}
