// Stand-in for the AdvancedWizardControl package, which no registry serves: only what the
// settings wizard uses.
namespace AdvancedWizardControl.Enums
{
    /// <summary>
    /// Where the navigation buttons stand: Default puts Back, Next or Finish, and Cancel at the
    /// right; CancelLeft puts Cancel at the left of Back.
    /// </summary>
    public enum ButtonLayoutKind
    {
        Default = 0,
        CancelLeft = 1
    }
}
