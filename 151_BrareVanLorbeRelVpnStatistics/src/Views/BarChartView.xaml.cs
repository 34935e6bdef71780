/*
 * Code-behind that forwards the chart control's error event to HandleBarError when the DataContext
 * is a BarChartViewModel, and otherwise drops it.
 */
using System.Windows.Controls;
using BrareVan.LorbeRel.Vpn.Statistics.ViewModels;
using BrareVan.UI.BarChart.Controls.Contracts;

namespace BrareVan.LorbeRel.Vpn.Statistics.Views;

public partial class BarChartView : UserControl
{
    public BarChartView()
    {
        InitializeComponent();
    }

    private void OnBarChartError(object? sender, BarChartErrorArgs e) => (DataContext as BarChartViewModel)?.HandleBarError(e);
}
