/*
 * Pairs a column payload with a ColumnLabel; either may be null, and each setter raises change
 * notifications.
 */
using BrareVan.UI.BarChart.Controls.Controls;
using PropertyChanged;

namespace BrareVan.UI.BarChart.Controls.Contracts;

[AddINotifyPropertyChangedInterface]
public class ColumnTooltipPayload
{
    public ColumnPayload? ColumnPayload { get; set; }
    public ColumnLabel? ColumnLabel { get; set; }
}
