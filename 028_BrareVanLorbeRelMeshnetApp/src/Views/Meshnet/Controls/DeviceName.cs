/*
 * A lookless control that carries a text and a style for a theme template to show.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Controls;

internal class DeviceName : Control
{
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(
            nameof(Text),
            typeof(string),
            typeof(DeviceName),
            new PropertyMetadata(null));

    public static readonly DependencyProperty TextStyleProperty =
        DependencyProperty.Register(
            nameof(TextStyle),
            typeof(Style),
            typeof(DeviceName),
            new PropertyMetadata(null));

    /// <summary>
    /// Points the default style key at this type, so the control takes its template from the theme
    /// style keyed on DeviceName.
    /// </summary>
    static DeviceName()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(DeviceName),
            new FrameworkPropertyMetadata(typeof(DeviceName)));
    }

    public Style TextStyle
    {
        get => (Style)GetValue(TextStyleProperty);
        set => SetValue(TextStyleProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Gives the control a plain framework-element peer, so it appears to UI Automation as its own
    /// element.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() =>
        new FrameworkElementAutomationPeer(this);
}
