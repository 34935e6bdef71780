using BrareVan.UI.BarChart.Controls;
using BrareVan.UI.BarChart.Controls.Contracts;
using System.Collections.ObjectModel;

namespace BrareVan.LorbeRel.Shell.Dashboard.Test.ViewModels;
/// <summary>
/// Sample weekly chart data with two series, one column per weekday from Sunday to Saturday.
/// </summary>
public class MockViewModel
{
    public BarChartPayload BarChartData { get; } = new();

    public MockViewModel()
    {
        MockBarChartData();
    }

    private void MockBarChartData()
    {
        // 24 equals the largest value in either series, which is Thursday and Friday under Not
        // Secured.
        BarChartData.MaxValue = 24;
        BarChartData.AvgValue = 6;

        // Each day's Secured and Not Secured values add up to 24, for example Monday 6 plus 18.
        BarChartData.Series.Add(new ColumnSeries
        {
            Identifier = SeriesIdentifier.Secured,
            Label = "Secured",
            Columns = new ObservableCollection<ColumnData>
            {
                new ColumnData { Column = ColumnIdentifier.Sunday, Value = 1 },
                new ColumnData { Column = ColumnIdentifier.Monday, Value = 6 },
                new ColumnData { Column = ColumnIdentifier.Tuesday, Value = 2 },
                new ColumnData { Column = ColumnIdentifier.Wednesday, Value = 1 },
                new ColumnData { Column = ColumnIdentifier.Thursday, Value = 0 },
                new ColumnData { Column = ColumnIdentifier.Friday, Value = 0 },
                new ColumnData { Column = ColumnIdentifier.Saturday, Value = 1 },
            }
        });

        BarChartData.Series.Add(new ColumnSeries
        {
            Identifier = SeriesIdentifier.NotSecured,
            Label = "Not Secured",
            Columns = new ObservableCollection<ColumnData>
            {
                new ColumnData { Column = ColumnIdentifier.Sunday, Value = 23 },
                new ColumnData { Column = ColumnIdentifier.Monday, Value = 18 },
                new ColumnData { Column = ColumnIdentifier.Tuesday, Value = 22 },
                new ColumnData { Column = ColumnIdentifier.Wednesday, Value = 23 },
                new ColumnData { Column = ColumnIdentifier.Thursday, Value = 24 },
                new ColumnData { Column = ColumnIdentifier.Friday, Value = 24 },
                new ColumnData { Column = ColumnIdentifier.Saturday, Value = 23 },
            }
        });
    }

    public void HandleBarError(BarChartErrorArgs e)
    {
    }
}
