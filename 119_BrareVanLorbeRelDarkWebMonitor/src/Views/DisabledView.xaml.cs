/*
 * Code-behind for a user control; its constructor builds the markup-defined content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views;

public partial class DisabledView : UserControl
{
    public DisabledView()
    {
        InitializeComponent();
    }
}
