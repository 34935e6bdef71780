/*
 * Code-behind for a UserControl; the constructor only calls InitializeComponent, which builds the
 * element tree described in XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views
{
    /// <summary>
    /// Interaction logic for TransactionMonitoringView.xaml
    /// </summary>
    public partial class TransactionMonitoringView : UserControl
    {
        public TransactionMonitoringView()
        {
            InitializeComponent();
        }
    }
}
