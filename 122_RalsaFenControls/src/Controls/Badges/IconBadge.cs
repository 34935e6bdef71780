using System.Windows;
using System.Windows.Media;
using RalsaFen.Controls.Controls.Bars;
using RalsaFen.Controls.Controls.Icons;

namespace RalsaFen.Controls.Controls.Badges;
 
/// <summary>
/// Represents an icon badge control
/// </summary>
[InfoBarBadgeContent]
public sealed class IconBadge : Badge
{
    /// <summary>
    /// Identifies the <see cref="BadgeBackground"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BadgeBackgroundProperty =
        DependencyProperty.Register(
            nameof(BadgeBackground),
            typeof(Brush),
            typeof(IconBadge),
            new PropertyMetadata(null));

    /// <summary>
    /// Identifies the <see cref="IconType"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IconTypeProperty =
        DependencyProperty.Register(
            nameof(IconType),
            typeof(IconTypes),
            typeof(IconBadge),
            new PropertyMetadata(IconTypes.Custom));

    /// <summary>
    /// Identifies the <see cref="IconBrush"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IconBrushProperty =
        DependencyProperty.Register(
            nameof(IconBrush),
            typeof(Brush),
            typeof(IconBadge),
            new PropertyMetadata(null));

    /// <summary>
    /// Without this override the icon badge would not find its own default template.
    /// </summary>
    static IconBadge()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(IconBadge),
            new FrameworkPropertyMetadata(typeof(IconBadge)));
    }

    /// <summary>
    /// Gets or sets the <see cref="Brush"/> of the badge zone behind the icon
    /// </summary>
    public Brush IconBrush
    {
        get => (Brush)this.GetValue(IconBrushProperty);
        set => this.SetValue(IconBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="IconTypes"/> for the badge
    /// </summary>
    public IconTypes IconType
    {
        get => (IconTypes)this.GetValue(IconTypeProperty);
        set => this.SetValue(IconTypeProperty, value);
    }

    /// <summary>
    /// Gets or sets the backround <see cref="Brush"/>
    /// </summary>
    public Brush BadgeBackground
    {
        get => (Brush)this.GetValue(BadgeBackgroundProperty);
        // Only code in this assembly can set the background; external callers can only read it.
        internal set => this.SetValue(BadgeBackgroundProperty, value);
    }
}
