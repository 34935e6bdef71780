/*
 * Code-behind for the kill switch logout confirmation modal; the constructor loads its XAML.
 */
using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.LorbeRel.Security.UI.Logout.Views;

public partial class LogoutWithKillSwitchConfirmationDialogView : Modal
{
    public LogoutWithKillSwitchConfirmationDialogView()
    {
        InitializeComponent();
    }
}
