/*
 * Code-behind for a WPF user control whose content comes from its XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Leap.Pro;

public partial class QuarantineFilesView : UserControl
{
    public QuarantineFilesView()
    {
        InitializeComponent();
    }
}
