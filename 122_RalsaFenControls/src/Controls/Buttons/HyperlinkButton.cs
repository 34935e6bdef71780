/*
 * A StandardButton variant styled as a link. It adds properties for an optional icon (visibility,
 * type, brush and margin) for its template to use, and a narration flag that
 * HyperlinkButtonAutomationPeer reads to decide whether the tooltip is spoken as help text.
 * Clicking, busy handling and tooltip placement are inherited from StandardButton. It carries the
 * InfoBarControl and ControlBarControl attributes.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using RalsaFen.Controls.Controls.Bars;
using RalsaFen.Controls.Controls.Buttons.Accessibility;
using RalsaFen.Controls.Controls.Icons;

namespace RalsaFen.Controls.Controls.Buttons;

[InfoBarControl]
[ControlBarControl]
public class HyperlinkButton : StandardButton
{
    /// <summary>
    /// The icon is hidden by default, so a plain link shows only its content.
    /// </summary>
    public static readonly DependencyProperty IsIconVisibleProperty =
        DependencyProperty.Register(nameof(IsIconVisible), typeof(bool), typeof(HyperlinkButton),
            new PropertyMetadata(false));

    /// <summary>
    /// Defaults to IconTypes.Custom.
    /// </summary>
    public static readonly DependencyProperty IconTypeProperty =
        DependencyProperty.Register(nameof(IconType), typeof(IconTypes), typeof(HyperlinkButton),
            new PropertyMetadata(IconTypes.Custom));

    /// <summary>
    /// Null by default, so no icon brush is set unless one is assigned or styled.
    /// </summary>
    public static readonly DependencyProperty IconBrushProperty =
        DependencyProperty.Register(nameof(IconBrush), typeof(Brush), typeof(HyperlinkButton),
            new PropertyMetadata(null));

    /// <summary>
    /// Defaults to true, so unless it is turned off, screen readers hear only the explicit help
    /// text and not the tooltip.
    /// </summary>
    public static readonly DependencyProperty IgnoreTooltipWhenNarratingProperty =
        DependencyProperty.Register(nameof(IgnoreTooltipWhenNarrating), typeof(bool), typeof(HyperlinkButton),
            new PropertyMetadata(true));

    /// <summary>
    /// The default puts a 2-unit gap on the icon's left and no margin on the other sides.
    /// </summary>
    public static readonly DependencyProperty IconMarginProperty =
        DependencyProperty.Register(nameof(IconMargin), typeof(Thickness), typeof(HyperlinkButton),
            new PropertyMetadata(new Thickness(2, 0, 0, 0)));

    static HyperlinkButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperlinkButton),
            new FrameworkPropertyMetadata(typeof(HyperlinkButton)));
    }

    /// <summary>
    /// Returns the peer that applies IgnoreTooltipWhenNarrating and the custom type-name position.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new HyperlinkButtonAutomationPeer(this);
    }

    public Thickness IconMargin
    {
        get => (Thickness)GetValue(IconMarginProperty);
        set => SetValue(IconMarginProperty, value);
    }

    public bool IgnoreTooltipWhenNarrating
    {
        get => (bool)GetValue(IgnoreTooltipWhenNarratingProperty);
        set => SetValue(IgnoreTooltipWhenNarratingProperty, value);
    }

    public Brush IconBrush
    {
        get => (Brush)GetValue(IconBrushProperty);
        set => SetValue(IconBrushProperty, value);
    }

    public IconTypes IconType
    {
        get => (IconTypes)GetValue(IconTypeProperty);
        set => SetValue(IconTypeProperty, value);
    }

    public bool IsIconVisible
    {
        get => (bool)GetValue(IsIconVisibleProperty);
        set => SetValue(IsIconVisibleProperty, value);
    }
}
