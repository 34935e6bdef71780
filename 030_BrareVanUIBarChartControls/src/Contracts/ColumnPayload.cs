/*
 * One column's data per series, a shared maximum value and a postfix per series; the
 * PropertyChanged weaver adds change notification to every setter.
 */
using BrareVan.UI.BarChart.Controls.Controls;
using PropertyChanged;

namespace BrareVan.UI.BarChart.Controls.Contracts;

[AddINotifyPropertyChangedInterface]
public class ColumnPayload
{
    public required ColumnIdentifier Id { get; set; }
    public IDictionary<SeriesIdentifier, ColumnData>? Series { get; set; }
    public double MaxValue { get; internal set; }
    public IDictionary<SeriesIdentifier, string>? PostfixList { get; set; }
}
