/*
 * Code-behind for a UserControl; its constructor only calls InitializeComponent to build the
 * XAML-declared element tree.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views
{
    /// <summary>
    /// Interaction logic for MonitorPageHeadingView.xaml
    /// </summary>
    public partial class MonitorPageHeadingView : UserControl
    {
        public MonitorPageHeadingView()
        {
            InitializeComponent();
        }
    }
}
