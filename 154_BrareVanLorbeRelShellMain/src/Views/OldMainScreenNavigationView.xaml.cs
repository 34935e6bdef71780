/*
 * Code-behind for a WPF user control whose layout is declared in XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Shell.Main.Views;

public partial class OldMainScreenNavigationView : UserControl
{
    public OldMainScreenNavigationView()
    {
        // Loads the XAML content; named elements stay null until this runs.
        InitializeComponent();
    }
}
