/*
 * Code-behind for TransactionMonitoringView that only loads its XAML content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Views;

public partial class TransactionMonitoringView : UserControl
{
    public TransactionMonitoringView()
    {
        InitializeComponent();
    }
}
