/*
 * Lets a BarChart be narrated by screen readers, using localized text pieces supplied through
 * attached properties. Setting any of these properties on a BarChart wires keyboard handlers to it
 * through WeakEventManager. When the chart itself gets focus, its automation name becomes a
 * summary of the totals for each series. Pressing Down announces a breakdown for each column
 * instead. Both texts are built by JoinSeries from the chart's current data payload and segment
 * definitions.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using BrareVan.UI.Aurora.Controls.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.BarChart.Controls.Contracts;
using BrareVan.UI.BarChart.Controls.Controls;
using BarChart = BrareVan.UI.BarChart.Controls.Controls.BarChart;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Behaviors;

public static class BarChartNarrationBehavior
{
    /// <summary>
    /// All three properties share OnChanged, so setting any one of them wires the handlers. On an
    /// element that is not a BarChart, the values are stored but have no effect.
    /// </summary>
    public static readonly DependencyProperty TotalsHeadingTextProperty = DependencyProperty.RegisterAttached(
        "TotalsHeadingText",
        typeof(string),
        typeof(BarChartNarrationBehavior),
        new PropertyMetadata(null, OnChanged));

    public static readonly DependencyProperty NoThreatsTextProperty = DependencyProperty.RegisterAttached(
        "NoThreatsText",
        typeof(string),
        typeof(BarChartNarrationBehavior),
        new PropertyMetadata(null, OnChanged));

    public static readonly DependencyProperty MoreDetailsTextProperty = DependencyProperty.RegisterAttached(
        "MoreDetailsText",
        typeof(string),
        typeof(BarChartNarrationBehavior),
        new PropertyMetadata(null, OnChanged));

    public static string GetTotalsHeadingText(DependencyObject element) => (string)element.GetValue(TotalsHeadingTextProperty);

    public static void SetTotalsHeadingText(DependencyObject element, string value) =>
        element.SetValue(TotalsHeadingTextProperty, value);

    public static string GetNoThreatsText(DependencyObject element) => (string)element.GetValue(NoThreatsTextProperty);

    public static void SetNoThreatsText(DependencyObject element, string value) =>
        element.SetValue(NoThreatsTextProperty, value);

    public static string GetMoreDetailsText(DependencyObject element) => (string)element.GetValue(MoreDetailsTextProperty);

    public static void SetMoreDetailsText(DependencyObject element, string value) =>
        element.SetValue(MoreDetailsTextProperty, value);

    private static void OnChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is not BarChart barChart)
        {
            return;
        }

        // The handlers are removed before being added, so that setting several properties, or one
        // property again, leaves only one subscription for each event.
        WeakEventManager<UIElement, KeyboardFocusChangedEventArgs>.RemoveHandler(
            barChart,
            nameof(UIElement.PreviewGotKeyboardFocus),
            OnPreviewGotKeyboardFocus);
        WeakEventManager<UIElement, KeyboardFocusChangedEventArgs>.AddHandler(
            barChart,
            nameof(UIElement.PreviewGotKeyboardFocus),
            OnPreviewGotKeyboardFocus);
        WeakEventManager<UIElement, KeyEventArgs>.RemoveHandler(barChart, nameof(UIElement.KeyDown), OnKeyDown);
        WeakEventManager<UIElement, KeyEventArgs>.AddHandler(barChart, nameof(UIElement.KeyDown), OnKeyDown);
        ExtendedAutomationProperties.SetCustomLocalizedTypeName(barChart, string.Empty);
    }

    private static void OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        // The name is recomputed only when the chart itself becomes the new focus, not a child
        // inside it. This keeps it in step with the data at that moment.
        if (sender is BarChart barChart && e.NewFocus == barChart)
        {
            AutomationProperties.SetName(barChart, GetTotalsText(barChart));
        }
    }

    private static void OnKeyDown(object sender, KeyEventArgs e)
    {
        // Events already handled elsewhere and keys other than Down are left alone. After
        // announcing, the key is marked handled so it goes no further.
        if (e.Handled || e.Key != Key.Down || sender is not BarChart barChart)
        {
            return;
        }

        AutomationAnnouncer.Announce(
            barChart,
            GetDaysText(barChart),
            AutomationNotificationKind.ActionCompleted,
            AutomationNotificationProcessing.MostRecent);
        e.Handled = true;
    }

    /// <summary>
    /// For example, a series "Blocked" with column values 2 and 3 and no postfix gives "Heading. 5
    /// Blocked. More". If every series sums to zero or less, NoThreatsText takes the middle slot
    /// instead.
    /// </summary>
    private static string GetTotalsText(BarChart barChart)
    {
        var threats = JoinSeries(barChart);
        if (threats.Length == 0)
        {
            threats = GetNoThreatsText(barChart) ?? string.Empty;
        }

        return $"{GetTotalsHeadingText(barChart)}. {threats}. {GetMoreDetailsText(barChart)}";
    }

    /// <summary>
    /// Builds one sentence for each column label, in label order. Each sentence starts with the
    /// label's automation name, and the sentences are joined by spaces.
    /// </summary>
    private static string GetDaysText(BarChart barChart)
    {
        var days = new List<string>();
        foreach (var label in barChart.ColumnLabels)
        {
            var threats = JoinSeries(barChart, label.ColumnId);
            if (threats.Length == 0)
            {
                threats = GetNoThreatsText(barChart) ?? string.Empty;
            }

            days.Add($"{AutomationProperties.GetName(label)}. {threats}.");
        }

        return string.Join(" ", days);
    }

    /// <summary>
    /// With no day given, every column of a series is summed. With a day, only columns matching it
    /// count, so columns Mon=1 and Tue=2 give 3 overall and 2 for Tue. A null payload counts as
    /// having no series.
    /// </summary>
    private static string JoinSeries(BarChart barChart, ColumnIdentifier? day = null)
    {
        var values = new List<string>();
        foreach (var series in barChart.DataPayload?.Series ?? [])
        {
            var value = series.Columns.Where(column => !day.HasValue || column.Column == day.Value).Sum(column => column.Value);
            // Series whose total is zero or negative are left out of the text entirely.
            if (value <= 0)
            {
                continue;
            }

            // When no segment definition matches the series, the label is null and the entry ends
            // with the value and a trailing space.
            var label = barChart.SegmentsDefinitions.FirstOrDefault(definition => definition.SegmentId == series.Identifier)?.Label;
            values.Add($"{value}{series.LegendValuePostfix} {label}");
        }

        return string.Join(", ", values);
    }
}
