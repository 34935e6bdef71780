/*
 * Eight series keys, used to index the per-series dictionaries in ColumnPayload.
 */
namespace BrareVan.UI.BarChart.Controls.Contracts;

public enum SeriesIdentifier
{
    Series1,
    Series2,
    Series3,
    Series4,
    Series5,
    Series6,
    Series7,
    Series8
}
