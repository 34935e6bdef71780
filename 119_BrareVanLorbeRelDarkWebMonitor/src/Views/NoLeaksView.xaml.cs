/*
 * Code-behind for a user control; construction only loads the XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views;

public partial class NoLeaksView : UserControl
{
    public NoLeaksView()
    {
        InitializeComponent();
    }
}
