/*
 * Code-behind whose constructor only loads this user control's XAML-defined content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views;

public partial class HostView : UserControl
{
    public HostView()
    {
        InitializeComponent();
    }
}
