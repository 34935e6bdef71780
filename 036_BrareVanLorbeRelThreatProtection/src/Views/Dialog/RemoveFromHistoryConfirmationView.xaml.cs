using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dialog;

public partial class RemoveFromHistoryConfirmationView : Modal
{
    public RemoveFromHistoryConfirmationView()
    {
        InitializeComponent();
    }
}
