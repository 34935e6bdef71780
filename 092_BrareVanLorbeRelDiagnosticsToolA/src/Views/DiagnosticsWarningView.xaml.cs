/*
 * Code-behind for a top-level window, not a user control; the constructor only loads its XAML
 * content.
 */
using System.Windows;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for DiagnosticsWarningView.xaml
    /// </summary>
    public partial class DiagnosticsWarningView : Window
    {
        public DiagnosticsWarningView()
        {
            InitializeComponent();
        }
    }
}
