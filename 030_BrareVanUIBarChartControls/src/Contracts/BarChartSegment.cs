/*
 * One drawn column segment's height paired with the series identifier it belongs to.
 */
namespace BrareVan.UI.BarChart.Controls.Contracts;

public class BarChartSegment
{
    public double Height
    {
        get;
        set;
    }

    public SeriesIdentifier Identifier
    {
        get;
        set;
    }
}
