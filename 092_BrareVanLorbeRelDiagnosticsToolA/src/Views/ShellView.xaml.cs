using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for ShellView.xaml
    /// </summary>
    public partial class ShellView : Window
    {
        /// <summary>
        /// InitializeComponent is never called here, so this window loads no XAML content.
        /// </summary>
        public ShellView()
        {
        }
    }
}
