/*
 * User control code-behind whose constructor just loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views;

public partial class UnsubscribedView : UserControl
{
    public UnsubscribedView()
    {
        InitializeComponent();
    }
}
