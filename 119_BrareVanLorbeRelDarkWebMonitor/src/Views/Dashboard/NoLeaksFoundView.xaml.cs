/*
 * Code-behind for a user control; construction just runs InitializeComponent on the markup.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views.Dashboard;

public partial class NoLeaksFoundView : UserControl
{
    public NoLeaksFoundView()
    {
        InitializeComponent();
    }
}
