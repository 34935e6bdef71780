/*
 * User control code-behind whose only work is loading its XAML in the constructor.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views;

public partial class DeprecatedView : UserControl
{
    public DeprecatedView()
    {
        InitializeComponent();
    }
}
