// Stand-in for the AdvancedWizardControl package, which no registry serves: only what the
// settings wizard uses.
using System.Drawing;
using System.Windows.Forms;

namespace AdvancedWizardControl.WizardPages
{
    /// <summary>
    /// A wizard page: a panel with a header band (title, subtitle and image) above its controls.
    /// </summary>
    public class AdvancedWizardPage : Panel
    {
        private const int HEADER_HEIGHT = 64;

        public bool Header { get; set; } = true;
        public string HeaderTitle { get; set; } = string.Empty;
        public string SubTitle { get; set; } = string.Empty;
        public Font HeaderFont { get; set; } = new Font("Tahoma", 10f, FontStyle.Bold);
        public Font SubTitleFont { get; set; } = new Font("Tahoma", 8f);
        public Color HeaderBackgroundColor { get; set; } = Color.White;
        public Image HeaderImage { get; set; }
        public bool HeaderImageVisible { get; set; }

        /// <summary>
        /// The index of the page that Back returns to.
        /// </summary>
        public int PreviousPage { get; set; }

        public AdvancedWizardPage()
        {
            DoubleBuffered = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!Header)
            {
                return;
            }
            using (var background = new SolidBrush(HeaderBackgroundColor))
            {
                e.Graphics.FillRectangle(background, 0, 0, Width, HEADER_HEIGHT);
            }
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, HEADER_HEIGHT, Width, HEADER_HEIGHT);
            TextRenderer.DrawText(e.Graphics, HeaderTitle, HeaderFont, new Point(16, 14), ForeColor);
            TextRenderer.DrawText(e.Graphics, SubTitle, SubTitleFont, new Point(28, 36), ForeColor);
            if (HeaderImageVisible && HeaderImage != null)
            {
                e.Graphics.DrawImage(HeaderImage, new Rectangle(Width - HEADER_HEIGHT + 8, 8, HEADER_HEIGHT - 16, HEADER_HEIGHT - 16));
            }
        }
    }
}
