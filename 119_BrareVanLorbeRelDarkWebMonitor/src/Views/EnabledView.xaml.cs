/*
 * User control code-behind; the constructor calls InitializeComponent to load its XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views;

public partial class EnabledView : UserControl
{
    public EnabledView()
    {
        InitializeComponent();
    }
}
