/*
 * Code-behind that only loads the service dump screen's XAML layout.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views;

public partial class ServiceDumpView : UserControl
{
    public ServiceDumpView()
    {
        InitializeComponent();
    }
}
