/*
 * Code-behind that only loads the app dump screen's XAML layout.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views;

public partial class AppDumpView : UserControl
{
    public AppDumpView()
    {
        InitializeComponent();
    }
}
