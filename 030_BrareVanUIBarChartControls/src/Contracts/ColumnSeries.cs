/*
 * One labelled series keyed by SeriesIdentifier, with an observable list of ColumnData and a
 * legend postfix that defaults to empty.
 */
using System.Collections.ObjectModel;
using PropertyChanged;

namespace BrareVan.UI.BarChart.Controls.Contracts;

[AddINotifyPropertyChangedInterface]
public class ColumnSeries
{
    public required SeriesIdentifier Identifier { get; set; }
    public string LegendValuePostfix { get; set; } = string.Empty;
    public required string Label { get; set; }
    public ObservableCollection<ColumnData> Columns { get; set; } = [];
}
