/*
 * Provides attached properties that give any FrameworkElement a text tooltip with its own initial
 * show delay. Setting the ToolTip text runs a callback that builds a ToolTip object holding the
 * text and copies the InitialToolTipDelay value into ToolTipService.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.ToolTip;

public static class ToolTipExtensions
{
    public static readonly DependencyProperty ToolTipProperty = DependencyProperty.RegisterAttached(
        nameof(ToolTip),
        typeof(string),
        typeof(ToolTipExtensions),
        new PropertyMetadata(null, ToolTipPropertyChangedCallback)
    );

    /// <summary>
    /// Defaults to 100; the value is passed to ToolTipService.SetInitialShowDelay, which measures
    /// it in milliseconds.
    /// </summary>
    public static readonly DependencyProperty InitialToolTipDelayProperty = DependencyProperty.RegisterAttached(
        "InitialToolTipDelay",
        typeof(int),
        typeof(ToolTipExtensions),
        new PropertyMetadata(100)
    );

    public static void SetInitialToolTipDelay(DependencyObject element, int value)
    {
        element.SetValue(InitialToolTipDelayProperty, value);
    }

    public static int GetInitialToolTipDelay(DependencyObject element)
    {
        return (int)element.GetValue(InitialToolTipDelayProperty);
    }

    public static void SetToolTip(DependencyObject element, string value)
    {
        element.SetValue(ToolTipProperty, value);
    }

    public static string? GetToolTip(DependencyObject element)
    {
        return element.GetValue(ToolTipProperty) as string;
    }

    /// <summary>
    /// The delay is read only here, when the text changes, so a delay set after the text is not
    /// applied. Null text, and targets that are not FrameworkElements, leave the element unchanged.
    /// </summary>
    private static void ToolTipPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement element)
        {
            var tooltipText = GetToolTip(element);
            if (tooltipText is not null)
            {
                element.ToolTip             = new System.Windows.Controls.ToolTip { Content = tooltipText };
                ToolTipService.SetInitialShowDelay(element, GetInitialToolTipDelay(element));
            }
        }
    }
}
