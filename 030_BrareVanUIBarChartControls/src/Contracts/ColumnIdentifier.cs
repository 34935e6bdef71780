/*
 * Seven column positions, in order; SevenColumns gives each slot one of these.
 */
namespace BrareVan.UI.BarChart.Controls.Contracts;

public enum ColumnIdentifier
{
    First,
    Second,
    Third,
    Fourth,
    Fifth,
    Sixth,
    Seventh
}
