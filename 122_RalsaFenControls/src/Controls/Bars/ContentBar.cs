/*
 * A sealed content control whose only addition is a CornerRadius dependency property for its
 * template to bind to. It uses a default style keyed to its own type and exposes a
 * GenericAutomationPeer to UI Automation.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Bars;

public sealed class ContentBar : ContentControl
{
    /// <summary>
    /// No default is given, so the value starts as default(CornerRadius), with all four corners at
    /// 0.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius), typeof(CornerRadius), typeof(ContentBar), new PropertyMetadata());

    static ContentBar()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentBar),
            new FrameworkPropertyMetadata(typeof(ContentBar)));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new GenericAutomationPeer(this);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }
}
