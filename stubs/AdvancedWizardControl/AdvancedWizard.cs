// Stand-in for the AdvancedWizardControl package, which no registry serves: only what the
// settings wizard uses.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using AdvancedWizardControl.Enums;
using AdvancedWizardControl.EventArguments;
using AdvancedWizardControl.WizardPages;

namespace AdvancedWizardControl.Wizard
{
    /// <summary>
    /// Shows one page of WizardPages at a time above a bar of buttons. Next goes to the following
    /// page and Back to the current page's PreviousPage, both raising PageChanged. Finish stands in
    /// place of Next while FinishButton or CurrentPageIsFinishPage is set, and raises Finish;
    /// Cancel raises Cancel.
    /// </summary>
    public class AdvancedWizard : UserControl
    {
        private readonly Panel fButtonBar = new Panel { Dock = DockStyle.Bottom, Height = 40 };
        private readonly Button fHelpButton = new Button { Name = "btnHelp", Text = "&Help" };
        private readonly Button fBackButton = new Button { Name = "btnBack", Text = "< Back" };
        private readonly Button fNextButton = new Button { Name = "btnNext", Text = "Next >" };
        private readonly Button fFinishButton = new Button { Name = "btnFinish", Text = "&Finish" };
        private readonly Button fCancelButton = new Button { Name = "btnCancel", Text = "&Cancel" };
        private int fCurrentIndex;
        private bool fBackButtonEnabled = true, fNextButtonEnabled = true, fFinishButtonEnabled = true;
        private bool fFinishButtonShown, fCurrentPageIsFinishPage, fHelpButtonShown;
        private ButtonLayoutKind fButtonLayout;
        private FlatStyle fFlatStyle = FlatStyle.Standard;

        public event EventHandler<WizardPageChangedEventArgs> PageChanged;
        public event EventHandler Finish;
        public event EventHandler Cancel;

        public AdvancedWizard()
        {
            WizardPages = new WizardPageCollection(this);
            fBackButton.Click += (sender, e) => GoToPage(CurrentPage.PreviousPage);
            fNextButton.Click += (sender, e) => GoToPage(fCurrentIndex + 1);
            fFinishButton.Click += (sender, e) => Finish?.Invoke(this, EventArgs.Empty);
            fCancelButton.Click += (sender, e) => Cancel?.Invoke(this, EventArgs.Empty);
            fButtonBar.Controls.AddRange(new Control[] { fHelpButton, fBackButton, fNextButton, fFinishButton, fCancelButton });
            fButtonBar.Resize += (sender, e) => UpdateButtons();
            Controls.Add(fButtonBar);
            UpdateButtons();
        }

        public WizardPageCollection WizardPages { get; }

        public AdvancedWizardPage CurrentPage => fCurrentIndex < WizardPages.Count ? WizardPages[fCurrentIndex] : null;

        public string BackButtonText { get => fBackButton.Text; set => fBackButton.Text = value; }
        public string NextButtonText { get => fNextButton.Text; set => fNextButton.Text = value; }
        public string FinishButtonText { get => fFinishButton.Text; set => fFinishButton.Text = value; }
        public string CancelButtonText { get => fCancelButton.Text; set => fCancelButton.Text = value; }
        public string HelpButtonText { get => fHelpButton.Text; set => fHelpButton.Text = value; }

        public bool BackButtonEnabled { get => fBackButtonEnabled; set { fBackButtonEnabled = value; UpdateButtons(); } }
        public bool NextButtonEnabled { get => fNextButtonEnabled; set { fNextButtonEnabled = value; UpdateButtons(); } }
        public bool FinishButtonEnabled { get => fFinishButtonEnabled; set { fFinishButtonEnabled = value; UpdateButtons(); } }

        /// <summary>
        /// Shows Finish in place of Next.
        /// </summary>
        public bool FinishButton { get => fFinishButtonShown; set { fFinishButtonShown = value; UpdateButtons(); } }

        /// <summary>
        /// Makes the current page the last one: Finish stands in place of Next.
        /// </summary>
        public bool CurrentPageIsFinishPage { get => fCurrentPageIsFinishPage; set { fCurrentPageIsFinishPage = value; UpdateButtons(); } }

        public bool HelpButton { get => fHelpButtonShown; set { fHelpButtonShown = value; UpdateButtons(); } }
        public bool ButtonsVisible { get => fButtonBar.Visible; set => fButtonBar.Visible = value; }
        public ButtonLayoutKind ButtonLayout { get => fButtonLayout; set { fButtonLayout = value; UpdateButtons(); } }
        public FlatStyle FlatStyle { get => fFlatStyle; set { fFlatStyle = value; UpdateButtons(); } }

        /// <summary>
        /// Kept for the designer; this stand-in handles no keys of its own and has one button size.
        /// </summary>
        public bool ProcessKeys { get; set; }
        public bool TouchScreen { get; set; }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Docking runs from the last control to the first, so the button bar is kept last to
            // take its place at the bottom before a page fills the rest.
            fButtonBar.SendToBack();
        }

        private void GoToPage(int aIndex)
        {
            if (aIndex < 0 || aIndex >= WizardPages.Count)
            {
                return;
            }
            fCurrentIndex = aIndex;
            UpdateButtons();
            PageChanged?.Invoke(this, new WizardPageChangedEventArgs(CurrentPage, aIndex));
        }

        internal void UpdateButtons()
        {
            if (WizardPages == null)
            {
                return;
            }
            foreach (AdvancedWizardPage page in WizardPages)
            {
                page.Visible = page == CurrentPage;
            }

            bool finish = fFinishButtonShown || fCurrentPageIsFinishPage;
            fBackButton.Enabled = fBackButtonEnabled && fCurrentIndex > 0;
            fNextButton.Visible = !finish;
            fNextButton.Enabled = fNextButtonEnabled && fCurrentIndex < WizardPages.Count - 1;
            fFinishButton.Visible = finish;
            fFinishButton.Enabled = fFinishButtonEnabled;
            fHelpButton.Visible = fHelpButtonShown;

            Button advance = finish ? fFinishButton : fNextButton;
            Button[] rightToLeft = fButtonLayout == ButtonLayoutKind.CancelLeft
                ? new[] { advance, fBackButton, fCancelButton }
                : new[] { fCancelButton, advance, fBackButton };
            for (int i = 0; i < rightToLeft.Length; i++)
            {
                rightToLeft[i].SetBounds(fButtonBar.Width - 87 - 81 * i, 9, 75, 23);
            }
            fNextButton.Bounds = fFinishButton.Bounds = advance.Bounds;
            fHelpButton.SetBounds(12, 9, 75, 23);
            foreach (Control button in fButtonBar.Controls)
            {
                ((Button)button).FlatStyle = fFlatStyle;
            }
        }
    }

    /// <summary>
    /// The wizard's pages in the order Next walks them.
    /// </summary>
    public class WizardPageCollection : Collection<AdvancedWizardPage>
    {
        private readonly AdvancedWizard fWizard;

        internal WizardPageCollection(AdvancedWizard aWizard)
        {
            fWizard = aWizard;
        }

        protected override void InsertItem(int index, AdvancedWizardPage item)
        {
            base.InsertItem(index, item);
            fWizard.UpdateButtons();
        }
    }
}
