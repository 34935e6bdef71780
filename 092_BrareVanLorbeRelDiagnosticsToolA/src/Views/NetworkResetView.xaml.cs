/*
 * Code-behind for the network reset user control; the constructor does nothing but load its XAML
 * content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    /// <summary>
    /// Interaction logic for NetworkResetView.xaml
    /// </summary>
    public partial class NetworkResetView : UserControl
    {
        public NetworkResetView()
        {
            InitializeComponent();
        }
    }
}
