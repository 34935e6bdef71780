using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Accessibility;
using BrareVan.UI.Aurora.Controls.Controls.Buttons;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

/// <summary>
/// Represents a control that displays a hero section with a heading, subheading, badge, content slot, footer slot, and a custom button.
/// </summary>
public sealed class Hero : Control, IVersionedControl, ICornerRadius
{
    /// <summary>
    /// Identifies the <see cref="Appearance"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty AppearanceProperty = DependencyProperty.Register(
        nameof(Appearance),
        typeof(HeroAppearance),
        typeof(Hero),
        new PropertyMetadata(HeroAppearance.Default));

    /// <summary>
    /// Identifies the <see cref="CornerRadius"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(Hero),
        new PropertyMetadata(
            default(CornerRadius),
            (_, _) => { },
            CornerRadiusCoerceValueCallback));

    /// <summary>
    /// Identifies the <see cref="Heading"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register(
        nameof(Heading),
        typeof(string),
        typeof(Hero),
        new PropertyMetadata(defaultValue: null));

    /// <summary>
    /// Identifies the <see cref="SubHeading"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SubHeadingProperty = DependencyProperty.Register(
        nameof(SubHeading),
        typeof(string),
        typeof(Hero),
        new PropertyMetadata(defaultValue: null));

    /// <summary>
    /// Identifies the <see cref="Badge"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BadgeProperty = DependencyProperty.Register(
        nameof(Badge),
        typeof(Badge),
        typeof(Hero),
        new PropertyMetadata(defaultValue: null));

    /// <summary>
    /// Identifies the <see cref="Button"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ButtonProperty = DependencyProperty.Register(
        nameof(Button),
        typeof(Controls.Buttons.Button),
        typeof(Hero),
        new PropertyMetadata(defaultValue: null));

    /// <summary>
    /// Identifies the <see cref="ContentSlot"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ContentSlotProperty = DependencyProperty.Register(
        nameof(ContentSlot),
        typeof(object),
        typeof(Hero),
        new PropertyMetadata(defaultValue: null));

    /// <summary>
    /// Identifies the <see cref="FooterSlot"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty FooterSlotProperty = DependencyProperty.Register(
        nameof(FooterSlot),
        typeof(object),
        typeof(Hero),
        new PropertyMetadata(defaultValue: null));

    /// <summary>
    /// Identifies the <see cref="EndSlot"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty EndSlotProperty = DependencyProperty.Register(
        nameof(EndSlot),
        typeof(object),
        typeof(Hero),
        new PropertyMetadata(defaultValue: null));

    /// <inheritdoc />
    public System.Version Version => new(1, 3);

    static Hero()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(Hero),
            new FrameworkPropertyMetadata(typeof(Hero)));
    }

    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer() => new GenericAutomationPeer(this);

    /// <summary>
    /// Gets or sets the visual style of the Hero control.
    /// </summary>
    public HeroAppearance Appearance
    {
        get => (HeroAppearance)GetValue(AppearanceProperty);
        set => SetValue(AppearanceProperty, value);
    }

    /// <summary>
    /// Gets or sets the border corner radius of the hero section.
    /// </summary>
    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    /// <summary>
    /// Gets or sets the heading of the hero section.
    /// </summary>
    public string? Heading
    {
        get => (string)GetValue(HeadingProperty);
        set => SetValue(HeadingProperty, value);
    }

    /// <summary>
    /// Gets or sets the subheading of the hero section.
    /// </summary>
    public string? SubHeading
    {
        get => (string)GetValue(SubHeadingProperty);
        set => SetValue(SubHeadingProperty, value);
    }

    /// <summary>
    /// Gets or sets the badge of the hero section.
    /// </summary>
    public Badge? Badge
    {
        get => (Badge)GetValue(BadgeProperty);
        set => SetValue(BadgeProperty, value);
    }

    /// <summary>
    /// Gets or sets the button of the hero section.
    /// </summary>
    public Controls.Buttons.Button? Button
    {
        get => (Controls.Buttons.Button)GetValue(ButtonProperty);
        set => SetValue(ButtonProperty, value);
    }

    /// <summary>
    /// Gets or sets the content slot of the hero section.
    /// </summary>
    public object? ContentSlot
    {
        get => GetValue(ContentSlotProperty);
        set => SetValue(ContentSlotProperty, value);
    }

    /// <summary>
    /// Gets or sets the footer slot of the hero section.
    /// </summary>
    public object? FooterSlot
    {
        get => GetValue(FooterSlotProperty);
        set => SetValue(FooterSlotProperty, value);
    }

    /// <summary>
    /// Gets or sets the end slot of the hero section.
    /// </summary>
    public object? EndSlot
    {
        get => GetValue(EndSlotProperty);
        set => SetValue(EndSlotProperty, value);
    }

    /// <inheritdoc />
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        // The cap may depend on the rendered size, so the corner radius is coerced again on every
        // resize. The coercion is done before the base call so the size-changed handlers see the
        // capped value.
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
