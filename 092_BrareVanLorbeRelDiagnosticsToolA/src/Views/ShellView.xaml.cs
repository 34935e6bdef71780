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
        /// Initializes the window and loads its XAML content.
        /// </summary>
        public ShellView()
        {
            InitializeComponent();
        }
    }
}
