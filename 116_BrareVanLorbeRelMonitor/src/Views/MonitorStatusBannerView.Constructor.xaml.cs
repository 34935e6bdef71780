/*
 * Code-behind for a UserControl; the constructor does nothing beyond InitializeComponent, which
 * builds the element tree from the XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views
{
    /// <summary>
    /// Interaction logic for MonitorStatusBannerView.xaml
    /// </summary>
    public partial class MonitorStatusBannerView : UserControl
    {
        public MonitorStatusBannerView()
        {
            InitializeComponent();
        }
    }
}
