/*
 * Two comparison kinds: less than or equal, or strictly greater.
 */
namespace BrareVan.UI.BarChart.Controls.Contracts;

public enum ThresholdOperation
{
    LessOrEqual,
    Greater
}
