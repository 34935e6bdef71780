/*
 * Code-behind for the consent popup window; it only loads its XAML markup.
 */
using RalsaFen.Controls.Controls.Window;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent;

public partial class UserConsentPopupView : MelranexWindow
{
    public UserConsentPopupView()
    {
        InitializeComponent();
    }
}
