using System.Windows.Controls;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for AppResetView.xaml
    /// </summary>
    public partial class AppResetView : UserControl
    {
        /// <summary>
        /// The view is bound to AppResetViewModel by Caliburn.Micro naming convention.
        /// </summary>
        public AppResetView()
        {
            InitializeComponent();
        }
    }
}
