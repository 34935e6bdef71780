/*
 * A single value tied to a column; both properties must be set at initialization, and change
 * notification is woven in.
 */
namespace BrareVan.UI.BarChart.Controls.Contracts;

using PropertyChanged;

[AddINotifyPropertyChangedInterface]
public class ColumnData
{
    public required ColumnIdentifier Column
    {
        get;
        set;
    }

    public required double Value
    {
        get;
        set;
    }
}
