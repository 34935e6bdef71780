/*
 * Chart view code-behind that exposes a Header dependency property of type object, so callers can
 * bind or set any header content.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Statistics;

public partial class StatisticsChartView : UserControl
{
    /// <summary>
    /// Registered without metadata, so Header defaults to null until set.
    /// </summary>
    public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
        nameof(Header),
        typeof(object),
        typeof(StatisticsChartView));

    public StatisticsChartView() => InitializeComponent();

    public object Header
    {
        get => GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }
}
