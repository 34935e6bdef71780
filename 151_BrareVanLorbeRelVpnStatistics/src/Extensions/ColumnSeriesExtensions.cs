namespace BrareVan.LorbeRel.Vpn.Statistics.Extensions;

using System.Linq;
using BrareVan.UI.BarChart.Controls.Contracts;

/// <summary>
/// Provides an extension method for the ColumnSeries class.
/// </summary>
internal static class ColumnSeriesExtensions
{
    /// <summary>
    /// Adds an empty column for the specified Column enum if the series has none.
    /// </summary>
    /// <param name="series">ColumnSeries to extend.</param>
    /// <param name="column">Column to add.</param>
    public static void AddEmptyColumnIfMissing(this ColumnSeries series, ColumnIdentifier column)
    {
        // This prevents a duplicate column for the same identifier. Without it, the series could
        // exceed the 7 columns that RefreshAvgValue requires.
        var columnData = series.Columns.Any(x => x.Column == column);

        if (columnData != true)
        {
            series.Columns.Add(new ColumnData { Column = column, Value = 0 });
        }
    }
}
