/*
 * WPF user control whose constructor loads its XAML-declared content through InitializeComponent
 * before the control is used.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Shell.Views;

public partial class TitleBarResolverView : UserControl
{
    public TitleBarResolverView()
    {
        InitializeComponent();
    }
}
