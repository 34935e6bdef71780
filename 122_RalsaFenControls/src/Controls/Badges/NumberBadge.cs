using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Bars;
using RalsaFen.Controls.Controls.Badges.Accessibility;

namespace RalsaFen.Controls.Controls.Badges;

/// <summary>
/// Represents a number badge control
/// </summary>
[TemplatePart(Name = ContentHostName)]
public sealed class NumberBadge : Badge
{
    /// <summary>
    /// Identifies the <see cref="Number"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty NumberProperty = DependencyProperty.Register(
        nameof(Number),
        typeof(int),
        typeof(NumberBadge));

    /// <summary>
    /// Identifies the <see cref="ContentStyle"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ContentStyleProperty =
        DependencyProperty.Register(
            nameof(ContentStyle),
            typeof(Style),
            typeof(NumberBadge));

    /// <summary>
    /// Must equal the x:Name of the TextBlock in the NumberBadge template; the automation peer
    /// looks it up by this name to narrate the shown text.
    /// </summary>
    internal const string ContentHostName = "textBlockInner";

    static NumberBadge()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(NumberBadge),
            new FrameworkPropertyMetadata(typeof(NumberBadge)));
    }

    /// <summary>
    /// Gets or sets the <see cref="int"/> number of the badge
    /// </summary>
    public int Number
    {
        get => (int)this.GetValue(NumberProperty);
        set => this.SetValue(NumberProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="Style"/> for the badge
    /// </summary>
    public Style ContentStyle
    {
        get => (Style)this.GetValue(ContentStyleProperty);
        set => this.SetValue(ContentStyleProperty, value);
    }

    /// <inheritdoc/>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        // Narrates the displayed count followed by a singular or plural wording.
        return new NumberBadgeAutomationPeer(this);
    }
}
