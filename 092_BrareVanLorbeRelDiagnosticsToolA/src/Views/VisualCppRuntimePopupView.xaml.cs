/*
 * Code-behind for another popup window; the constructor only loads its XAML content, with no
 * further logic.
 */
using System.Windows;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for VisualCppRuntimePopupView.xaml
    /// </summary>
    public partial class VisualCppRuntimePopupView : Window
    {
        public VisualCppRuntimePopupView()
        {
            InitializeComponent();
        }
    }
}
