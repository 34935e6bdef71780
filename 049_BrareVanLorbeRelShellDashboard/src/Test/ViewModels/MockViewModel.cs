/*
 * Supplies fixed sample data for a bar chart: two series of seven columns each, filled once by the
 * constructor.
 */
using BrareVan.UI.BarChart.Controls;
using BrareVan.UI.BarChart.Controls.Contracts;
using System.Collections.ObjectModel;

namespace BrareVan.LorbeRel.Shell.Dashboard.Test.ViewModels;
public class MockViewModel
{
    /// <summary>
    /// Get-only, so the payload object stays the same and the constructor fills it in place.
    /// </summary>
    public BarChartPayload BarChartData { get; } = new();

    public MockViewModel()
    {
        MockBarChartData();
    }

    private void MockBarChartData()
    {
        // Each column's two series values add up to this maximum of 24, for example 1 + 23 in the
        // first column and 6 + 18 in the second.
        BarChartData.MaxValue = 24;
        BarChartData.AvgValue = 6;

        BarChartData.Series.Add(new ColumnSeries
        {
            Identifier = SeriesIdentifier.Series1,
            Label = "Secured",
            Columns = new ObservableCollection<ColumnData>
            {
                new ColumnData { Column = ColumnIdentifier.First, Value = 1 },
                new ColumnData { Column = ColumnIdentifier.Second, Value = 6 },
                new ColumnData { Column = ColumnIdentifier.Third, Value = 2 },
                new ColumnData { Column = ColumnIdentifier.Fourth, Value = 1 },
                new ColumnData { Column = ColumnIdentifier.Fifth, Value = 0 },
                new ColumnData { Column = ColumnIdentifier.Sixth, Value = 0 },
                new ColumnData { Column = ColumnIdentifier.Seventh, Value = 1 },
            }
        });

        // For each column this series holds the rest of 24 after the first series' value, so every
        // stacked total reaches the maximum.
        BarChartData.Series.Add(new ColumnSeries
        {
            Identifier = SeriesIdentifier.Series2,
            Label = "Not Secured",
            Columns = new ObservableCollection<ColumnData>
            {
                new ColumnData { Column = ColumnIdentifier.First, Value = 23 },
                new ColumnData { Column = ColumnIdentifier.Second, Value = 18 },
                new ColumnData { Column = ColumnIdentifier.Third, Value = 22 },
                new ColumnData { Column = ColumnIdentifier.Fourth, Value = 23 },
                new ColumnData { Column = ColumnIdentifier.Fifth, Value = 24 },
                new ColumnData { Column = ColumnIdentifier.Sixth, Value = 24 },
                new ColumnData { Column = ColumnIdentifier.Seventh, Value = 23 },
            }
        });
    }

    public void HandleBarError(BarChartErrorArgs e)
    {
    }
}
