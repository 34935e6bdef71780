/*
 * A status control with a single Variant dependency property that defaults to Neutral. It reports
 * version 1.1 through IVersionedControl and gives assistive technology its own automation peer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

/// <summary>
/// Control indicating state of an item (attention, neutral, success, ...)
/// </summary>
public class StatusIndicator : Control, IVersionedControl
{
    /// <summary>
    /// Variant DependencyProperty
    /// </summary>
    public static readonly DependencyProperty VariantProperty = DependencyProperty.Register(
        nameof(Variant),
        typeof(StatusIndicatorVariant),
        typeof(StatusIndicator),
        new PropertyMetadata(StatusIndicatorVariant.Neutral));

    static StatusIndicator()
    {
        // Points the default style lookup at the StatusIndicator type key, so subclasses use the
        // same theme style unless they override this.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusIndicator), new FrameworkPropertyMetadata(typeof(StatusIndicator)));
    }

    /// <summary>
    /// Gets or sets StatusIndicatorVariant
    /// </summary>
    public StatusIndicatorVariant Variant
    {
        get => (StatusIndicatorVariant)GetValue(VariantProperty);
        set => SetValue(VariantProperty, value);
    }

    /// <summary>
    /// Each read creates a new Version instance, always equal to 1.1.
    /// </summary>
    public System.Version Version { get => new System.Version(1, 1); }

    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        // Accessibility clients query this peer instead of the default control peer.
        return new StatusIndicatorAutomationPeer(this);
    }
}
