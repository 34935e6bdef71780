using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views
{
    /// <summary>
    /// Interaction logic for DeprecatedView.xaml
    /// </summary>
    public partial class DeprecatedView : UserControl
    {
        /// <summary>
        /// Loads the XAML markup; named elements exist only after this call.
        /// </summary>
        public DeprecatedView()
        {
            InitializeComponent();
        }
    }
}
