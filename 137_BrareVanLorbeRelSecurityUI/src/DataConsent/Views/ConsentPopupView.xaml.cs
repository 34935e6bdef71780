/*
 * Code-behind for the consent popup window; it only loads its XAML layout.
 */
using RalsaFen.Controls.Controls.Window;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Views;

public partial class ConsentPopupView : MelranexWindow
{
    public ConsentPopupView()
    {
        InitializeComponent();
    }
}
