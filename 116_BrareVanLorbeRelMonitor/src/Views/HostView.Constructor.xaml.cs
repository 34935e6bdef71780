using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views
{
    /// <summary>
    /// Interaction logic for HostView.xaml
    /// </summary>
    public partial class HostView : UserControl
    {
        /// <summary>
        /// Loads the XAML markup; named elements exist only after this call.
        /// </summary>
        public HostView()
        {
            InitializeComponent();
        }
    }
}
