// Stand-in for the AdvancedWizardControl package, which no registry serves: only what the
// settings wizard uses.
using System;
using AdvancedWizardControl.WizardPages;

namespace AdvancedWizardControl.EventArguments
{
    public class WizardPageChangedEventArgs : EventArgs
    {
        public WizardPageChangedEventArgs(AdvancedWizardPage page, int pageIndex)
        {
            Page = page;
            PageIndex = pageIndex;
        }

        public AdvancedWizardPage Page { get; }

        public int PageIndex { get; }
    }
}
