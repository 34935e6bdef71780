using System.Windows.Controls;

namespace BrareVan.LorbeRel.Vpn.Statistics.Views;

public class BarChartView : UserControl
{
    public BarChartView()
    {
    }
}
