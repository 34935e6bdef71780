/*
 * Holds the series, segment definitions and maximum value for a chart footer's template to bind
 * to. It has no change callbacks or logic of its own, so everything shown comes from the template.
 */
namespace BrareVan.UI.BarChart.Controls.Controls;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BrareVan.UI.BarChart.Controls.Contracts;

public class BarChartFooter : Control
{
    /// <summary>
    /// Typed as IEnumerable, so any sequence of series can be bound; the default is null.
    /// </summary>
    public static readonly DependencyProperty SeriesProperty;

    public static readonly DependencyProperty SegmentsDefinitionsProperty;

    /// <summary>
    /// Defaults to 0.0 and is stored with no range check.
    /// </summary>
    public static readonly DependencyProperty MaxValueProperty;

    static BarChartFooter()
    {
        SeriesProperty = DependencyProperty.Register(
            nameof(Series),
            typeof(IEnumerable<ColumnSeries>),
            typeof(BarChartFooter),
            new PropertyMetadata(default(IEnumerable<ColumnSeries>))
        );

        SegmentsDefinitionsProperty = DependencyProperty.Register(
            nameof(SegmentsDefinitions),
            typeof(ListOfSegmentDefinitions),
            typeof(BarChartFooter),
            new PropertyMetadata(default(ListOfSegmentDefinitions))
        );

        MaxValueProperty = DependencyProperty.Register(
            nameof(MaxValue),
            typeof(double),
            typeof(BarChartFooter),
            new PropertyMetadata(0.0)
        );

        // Points default-style lookup at this type, so a theme style keyed by BarChartFooter
        // supplies the template.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BarChartFooter), new FrameworkPropertyMetadata(typeof(BarChartFooter)));
    }

    public IEnumerable<ColumnSeries> Series
    {
        get => (IEnumerable<ColumnSeries>)this.GetValue(SeriesProperty);
        set => this.SetValue(SeriesProperty, value);
    }

    public ListOfSegmentDefinitions SegmentsDefinitions
    {
        get => (ListOfSegmentDefinitions)this.GetValue(SegmentsDefinitionsProperty);
        set => this.SetValue(SegmentsDefinitionsProperty, value);
    }

    public double MaxValue
    {
        get => (double)this.GetValue(MaxValueProperty);
        set => this.SetValue(MaxValueProperty, value);
    }
}
