/*
 * Code-behind for a popup window; the constructor only loads its XAML-defined content and adds no
 * logic.
 */
using System.Windows;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for ReportSentPopupView.xaml
    /// </summary>
    public partial class ReportSentPopupView : Window
    {
        public ReportSentPopupView()
        {
            InitializeComponent();
        }
    }
}
