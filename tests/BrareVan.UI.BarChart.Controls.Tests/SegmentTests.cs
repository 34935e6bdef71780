using BrareVan.UI.BarChart.Controls.Contracts;
using BrareVan.UI.BarChart.Controls.Helpers;

namespace BrareVan.UI.BarChart.Controls.Tests;

public class SegmentTests
{
    private static Dictionary<SeriesIdentifier, ColumnData> Column(params double[] values)
        => values.Select((v, i) => (v, i)).ToDictionary(x => (SeriesIdentifier)x.i, x => new ColumnData { Column = ColumnIdentifier.First, Value = x.v });

    [Test]
    public void Segments_ScaleToColumn_RaiseSmallOnes_HighestSeriesFirst()
    {
        var segments = BarChartColumnHelpers.GenerateSegmentsList(2, 8, 10, 2, 100, 100, Column(45, 1)).ToList();

        Assert.That(segments.Select(s => s.Identifier), Is.EqualTo(new[] { SeriesIdentifier.Series2, SeriesIdentifier.Series1 }));
        Assert.That(segments.Select(s => s.Height), Is.EqualTo(new[] { 12d, 43d }));
    }

    [TestCase(9, 100, 30d, "max count")]
    [TestCase(2, 10, 30d, "not in range")]
    [TestCase(2, 26, 30d, "not in range")]
    [TestCase(2, 100, 130d, "exceeded max data value")]
    public void InvalidInput_GivesNoSegments_AndReportsWhy(int series, double height, double first, string reason)
    {
        var errors = new List<string>();

        var segments = BarChartColumnHelpers.GenerateSegmentsList(series, 8, 10, 2, height, 100, Column(first, 1), (m, _) => errors.Add(m));

        Assert.That(segments, Is.Empty);
        Assert.That(errors.Single(), Does.Contain(reason));
    }
}
