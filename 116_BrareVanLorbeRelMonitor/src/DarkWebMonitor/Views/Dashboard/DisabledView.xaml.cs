/*
 * Loads this user control's XAML-defined content when constructed; no other logic.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Views.Dashboard;

public partial class DisabledView : UserControl
{
    public DisabledView() => InitializeComponent();
}
