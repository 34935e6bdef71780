/*
 * Code-behind for a popup window; the constructor only loads its XAML-defined content and adds no
 * logic.
 */
using System.Windows;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for UploadToEvriLixPopupView.xaml
    /// </summary>
    public partial class UploadToEvriLixPopupView : Window
    {
        public UploadToEvriLixPopupView()
        {
            InitializeComponent();
        }
    }
}
