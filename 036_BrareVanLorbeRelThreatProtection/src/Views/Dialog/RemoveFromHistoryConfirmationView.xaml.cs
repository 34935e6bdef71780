using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dialog;

public partial class RemoveFromHistoryConfirmationView : UserControl
{
    public RemoveFromHistoryConfirmationView()
    {
        InitializeComponent();
    }
}
