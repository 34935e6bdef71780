using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Accessibility;
using BrareVan.UI.Aurora.Controls.Controls.Visuals.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

/// <summary>
/// Represents a quarinor badge control.
/// </summary>
public class QuarinorBadge : Control
{
    /// <summary>
    /// Identifies the <see cref="Text"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
        nameof(Text),
        typeof(string),
        typeof(QuarinorBadge),
        new PropertyMetadata(null));

    /// <summary>
    /// Identifies the <see cref="CornerRadius"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(QuarinorBadge),
        new PropertyMetadata(
            default(CornerRadius),
            (_, _) => { },
            CornerRadiusCoerceValueCallback));

    static QuarinorBadge()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(QuarinorBadge),
            new FrameworkPropertyMetadata(typeof(QuarinorBadge)));
    }

    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer() => new GenericAutomationPeer(this);

    /// <summary>
    /// Gets or sets the text of the quarinor badge.
    /// </summary>
    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Gets or sets the border corner radius of the background.
    /// </summary>
    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    /// <inheritdoc />
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        // The cap may depend on the badge's rendered size, so the corner radius is coerced again
        // on every resize.
        CoerceValue(CornerRadiusProperty);
        base.OnRenderSizeChanged(sizeInfo);
    }

    /// <summary>
    /// Capped corner radius for consumers that do not use dynamically calculated <see cref="CornerRadius"/>
    /// </summary>
    private static object CornerRadiusCoerceValueCallback(DependencyObject d, object baseValue)
    {
        // A radius is only changed when capping is turned on and the radius is out of range; every
        // other value passes through unchanged.
        if (d.GetIsCornerRadiusCapped() && baseValue is CornerRadius cornerRadius)
        {
            if (!d.IsCornerRadiusWithinRange(cornerRadius))
            {
                return d.CapCornerRadius(cornerRadius);
            }
        }

        return baseValue;
    }
}
