/*
 * Observable chart-wide data: the largest and average values plus the column series, with change
 * notification added to each property by the PropertyChanged weaver.
 */
namespace BrareVan.UI.BarChart.Controls.Contracts;

using PropertyChanged;
using System.Collections.ObjectModel;

[AddINotifyPropertyChangedInterface]
public class BarChartPayload
{
    public double                            MaxValue { get; set; }
    public double                            AvgValue { get; set; }
    public ObservableCollection<ColumnSeries> Series   { get; set; } = [];
}
