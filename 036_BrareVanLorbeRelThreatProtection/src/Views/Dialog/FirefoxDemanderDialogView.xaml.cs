using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dialog;

public partial class FirefoxDemanderDialogView : UserControl
{
    public FirefoxDemanderDialogView()
    {
        InitializeComponent();
    }
}
