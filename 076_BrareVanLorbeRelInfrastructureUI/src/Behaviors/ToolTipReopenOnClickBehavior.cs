/*
 * An attached property for buttons that reopens their ToolTip after a click while the pointer is
 * still over the button, and closes it on MouseLeave. It acts only when the ToolTip property holds
 * a ToolTip instance, not plain content such as a string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Behaviors;

public static class ToolTipReopenOnClickBehavior
{
    public static readonly DependencyProperty ReopenOnClickProperty =
        DependencyProperty.RegisterAttached(
            "ReopenOnClick",
            typeof(bool),
            typeof(ToolTipReopenOnClickBehavior),
            new PropertyMetadata(false, OnReopenOnClickChanged));

    public static bool GetReopenOnClick(DependencyObject dependencyObject)
        => (bool)dependencyObject.GetValue(ReopenOnClickProperty);

    public static void SetReopenOnClick(DependencyObject dependencyObject, bool value)
        => dependencyObject.SetValue(ReopenOnClickProperty, value);

    private static void OnReopenOnClickChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is not ButtonBase button)
        {
            return;
        }

        // Unsubscribing first means repeated true values leave exactly one subscription, and false
        // leaves none.
        button.Click -= OnClick;
        button.MouseLeave -= OnMouseLeave;

        if (e.NewValue is true)
        {
            button.Click += OnClick;
            button.MouseLeave += OnMouseLeave;
        }
    }

    private static void OnClick(object sender, RoutedEventArgs e)
    {
        if (sender is not FrameworkElement element || element.ToolTip is not ToolTip toolTip)
        {
            return;
        }

        // Reopening is deferred at Input priority, so it runs after the current Click dispatch
        // returns rather than inside it.
        _ = element.Dispatcher.BeginInvoke(DispatcherPriority.Input, () => Reopen(element, toolTip));
    }

    private static void Reopen(FrameworkElement element, ToolTip toolTip)
    {
        // The pointer may leave before the deferred call runs; in that case the tooltip stays
        // closed.
        if (!element.IsMouseOver)
        {
            return;
        }

        // PlacementTarget is set so the reopened tooltip is positioned against this button.
        toolTip.PlacementTarget = element;
        toolTip.IsOpen = true;
    }

    private static void OnMouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is FrameworkElement { ToolTip: ToolTip toolTip })
        {
            toolTip.IsOpen = false;
        }
    }
}
