using System.Windows;
using System.Windows.Automation.Peers;
using RalsaFen.Controls.Controls.Bars;
using RalsaFen.Controls.Controls.Badges.Accessibility;

namespace RalsaFen.Controls.Controls.Badges;

/// <summary>
/// Represents a text badge control
/// </summary>
[ControlBarControl]
public sealed class TextBadge : Badge
{
    /// <summary>
    /// Identifies the <see cref="Text"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(
            nameof(Text),
            typeof(string),
            typeof(TextBadge));

    /// <summary>
    /// Identifies the <see cref="ContentStyle"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ContentStyleProperty =
        DependencyProperty.Register(
            nameof(ContentStyle),
            typeof(Style),
            typeof(TextBadge));

    /// <summary>
    /// Identifies the <see cref="TextMargin"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty TextMarginProperty =
        DependencyProperty.Register(
            nameof(TextMargin), 
            typeof(Thickness),
            typeof(TextBadge), new PropertyMetadata(new Thickness()));

    /// <summary>
    /// Gives TextBadge its own default style key so it loads its own template.
    /// </summary>
    static TextBadge()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(TextBadge),
            new FrameworkPropertyMetadata(typeof(TextBadge)));
    }

    /// <inheritdoc/>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        // Peer narrates the badge text alongside its name.
        return new TextBadgeAutomationPeer(this);
    }

    /// <summary>
    /// Gets or sets the <see cref="string"/> text of the badge
    /// </summary>
    public string Text
    {
        get => (string)this.GetValue(TextProperty);
        set => this.SetValue(TextProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="Style"/> for the badge
    /// </summary>
    public Style ContentStyle
    {
        get => (Style)this.GetValue(ContentStyleProperty);
        set => this.SetValue(ContentStyleProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="Thickness"/> margin for the badge - specifies separate spacing for left, top, right, and bottom sides
    /// </summary>
    public Thickness TextMargin
    {
        get => (Thickness)this.GetValue(TextMarginProperty);
        set => this.SetValue(TextMarginProperty, value);
    }
}
