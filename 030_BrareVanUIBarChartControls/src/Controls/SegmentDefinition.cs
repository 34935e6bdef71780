/*
 * Describes one kind of segment for templates: its label, the series identifier it stands for and
 * the brush to fill it with. No property has a change callback, so the class only holds values for
 * bindings.
 */
namespace BrareVan.UI.BarChart.Controls.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BrareVan.UI.BarChart.Controls.Contracts;

public class SegmentDefinition : Control
{
    public static readonly DependencyProperty LabelProperty;
    public static readonly DependencyProperty SegmentIdProperty;
    public static readonly DependencyProperty FillProperty;

    static SegmentDefinition()
    {
        LabelProperty = DependencyProperty.Register(
            nameof(Label),
            typeof(string),
            typeof(SegmentDefinition),
            new PropertyMetadata(string.Empty)
        );

        // Uses the same SeriesIdentifier type that BarChartSegment carries as its Identifier.
        SegmentIdProperty = DependencyProperty.Register(
            nameof(SegmentId),
            typeof(SeriesIdentifier),
            typeof(SegmentDefinition),
            new PropertyMetadata(default(SeriesIdentifier))
        );

        // Fill defaults to null, so nothing is painted until a brush is set.
        FillProperty = DependencyProperty.Register(
            nameof(Fill),
            typeof(Brush),
            typeof(SegmentDefinition),
            new PropertyMetadata(default(Brush))
        );

        DefaultStyleKeyProperty.OverrideMetadata(typeof(SegmentDefinition), new FrameworkPropertyMetadata(typeof(SegmentDefinition)));
    }

    public string Label
    {
        get => (string)this.GetValue(LabelProperty);
        set => this.SetValue(LabelProperty, value);
    }

    public SeriesIdentifier SegmentId
    {
        get => (SeriesIdentifier)this.GetValue(SegmentIdProperty);
        set => this.SetValue(SegmentIdProperty, value);
    }

    public Brush Fill
    {
        get => (Brush)this.GetValue(FillProperty);
        set => this.SetValue(FillProperty, value);
    }
}
