/*
 * A sealed StandardButton that shows an icon. It adds properties for the icon type, the icon brush
 * and a State value for its template to use. IgnoreTooltipWhenNarrating is read by
 * IconButtonAutomationPeer to keep the tooltip out of the narrated help text. Click, busy and
 * tooltip behaviour come from StandardButton.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using RalsaFen.Controls.Controls.Buttons.Accessibility;
using RalsaFen.Controls.Controls.Icons;

namespace RalsaFen.Controls.Controls.Buttons;

public sealed class IconButton : StandardButton
{
    /// <summary>
    /// Defaults to IconTypes.Custom.
    /// </summary>
    public static readonly DependencyProperty IconTypeProperty =
        DependencyProperty.Register(nameof(IconType), typeof(IconTypes), typeof(IconButton),
            new PropertyMetadata(IconTypes.Custom));

    /// <summary>
    /// Transparent by default, so the icon draws no visible colour until a brush is assigned or
    /// styled.
    /// </summary>
    public static readonly DependencyProperty IconForegroundColorProperty =
        DependencyProperty.Register(nameof(IconForegroundColor), typeof(Brush), typeof(IconButton),
            new PropertyMetadata(Brushes.Transparent));

    /// <summary>
    /// Defaults to State.Info.
    /// </summary>
    public static readonly DependencyProperty StateProperty =
        DependencyProperty.Register(nameof(State), typeof(State), typeof(IconButton),
            new PropertyMetadata(State.Info));
    
    /// <summary>
    /// Defaults to true; when true, the peer returns only the explicit
    /// AutomationProperties.HelpText.
    /// </summary>
    public static readonly DependencyProperty IgnoreTooltipWhenNarratingProperty =
        DependencyProperty.Register(nameof(IgnoreTooltipWhenNarrating), typeof(bool), typeof(IconButton),
            new PropertyMetadata(true));

    static IconButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton),
            new FrameworkPropertyMetadata(typeof(IconButton)));
    }

    public bool IgnoreTooltipWhenNarrating
    {
        get => (bool)GetValue(IgnoreTooltipWhenNarratingProperty);
        set => SetValue(IgnoreTooltipWhenNarratingProperty, value);
    }

    public State State
    {
        get => (State)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    public IconTypes IconType
    {
        get => (IconTypes)GetValue(IconTypeProperty);
        set => SetValue(IconTypeProperty, value);
    }

    public Brush IconForegroundColor
    {
        get => (Brush)GetValue(IconForegroundColorProperty);
        set => SetValue(IconForegroundColorProperty, value);
    }

    /// <summary>
    /// Returns the peer that applies IgnoreTooltipWhenNarrating to the help text.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new IconButtonAutomationPeer(this);
    }
}
