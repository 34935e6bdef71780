/*
 * A list box that carries extra look-related settings as dependency properties and reports itself
 * to UI Automation through its own peer. The settings are item borders, a tight layout, a corner
 * radius, spacing flags for the first and last elements, and a scroll viewer style. The class
 * itself never reads them, so they take effect only through whatever style or template binds to
 * them. The static constructor registers every property before any instance exists, and it also
 * replaces the default style key.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using RalsaFen.Controls.Controls.Lists.Accessibility;

namespace RalsaFen.Controls.Controls.Lists;

public sealed class ListBox : System.Windows.Controls.ListBox
{
    public static readonly DependencyProperty ShowItemBordersProperty;
    public static readonly DependencyProperty MakeTightProperty;
    public static readonly DependencyProperty CornerRadiusProperty;
    public static readonly DependencyProperty FirstElementsTopSpacingEnabledProperty;
    public static readonly DependencyProperty LastElementsBottomSpacingEnabledProperty;
    public static readonly DependencyProperty ScrollViewerStyleProperty;

    /// <summary>
    /// Runs once per type before first use, so each field below is assigned exactly once and never
    /// reassigned.
    /// </summary>
    static ListBox()
    {
        ShowItemBordersProperty = DependencyProperty.Register(
            nameof(ShowItemBorders),
            typeof(bool),
            typeof(ListBox),
            new PropertyMetadata(false)
        );

        MakeTightProperty = DependencyProperty.Register(
            nameof(MakeTight),
            typeof(bool),
            typeof(ListBox),
            new PropertyMetadata(false)
        );

        // The default is a CornerRadius with all four corners at 0, so the corners stay square
        // unless a value is set.
        CornerRadiusProperty = DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(ListBox),
            new PropertyMetadata(new CornerRadius())
        );

        // Both spacing flags default to true, unlike the other boolean settings, which default to
        // false.
        FirstElementsTopSpacingEnabledProperty = DependencyProperty.Register(
            nameof(FirstElementsTopSpacingEnabled),
            typeof(bool),
            typeof(ListBox),
            new PropertyMetadata(true)
        );

        LastElementsBottomSpacingEnabledProperty = DependencyProperty.Register(
            nameof(LastElementsBottomSpacingEnabled),
            typeof(bool),
            typeof(ListBox),
            new PropertyMetadata(true)
        );

        // A null default means no scroll viewer style is supplied until one is set.
        ScrollViewerStyleProperty = DependencyProperty.Register(
            nameof(ScrollViewerStyle),
            typeof(System.Windows.Style),
            typeof(ListBox),
            new PropertyMetadata(null)
        );

        // Sets the default style key for this type to null instead of inheriting the base list box
        // key.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListBox), new FrameworkPropertyMetadata(null));
    }

    /// <summary>
    /// Replaces the stock peer so that automation clients see this control through the custom
    /// ListBoxAutomationPeer.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new Accessibility.ListBoxAutomationPeer(this);
    }

    public bool FirstElementsTopSpacingEnabled
    {
        get => (bool)GetValue(FirstElementsTopSpacingEnabledProperty);
        set => SetValue(FirstElementsTopSpacingEnabledProperty, value);
    }

    public bool LastElementsBottomSpacingEnabled
    {
        get => (bool)GetValue(LastElementsBottomSpacingEnabledProperty);
        set => SetValue(LastElementsBottomSpacingEnabledProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public bool ShowItemBorders
    {
        get => (bool)GetValue(ShowItemBordersProperty);
        set => SetValue(ShowItemBordersProperty, value);
    }

    public System.Windows.Style ScrollViewerStyle
    {
        get => (System.Windows.Style)GetValue(ScrollViewerStyleProperty);
        set => SetValue(ScrollViewerStyleProperty, value);
    }

    public bool MakeTight
    {
        get => (bool)GetValue(MakeTightProperty);
        set => SetValue(MakeTightProperty, value);
    }
}
