using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dialog;

public partial class FirefoxDemanderDialogView : Modal
{
    public FirefoxDemanderDialogView()
    {
        InitializeComponent();
    }
}
