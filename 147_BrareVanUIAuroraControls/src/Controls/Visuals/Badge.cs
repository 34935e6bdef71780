/*
 * A small label control with text, optional start and end icons, a loading flag, and styling
 * chosen by Variant and Appearance. Its default style is looked up by the Badge type key. Variant
 * and Appearance are coerced into their supported sets, and any unsupported value falls back to
 * the first entry of its set. The corner radius uses the same capping as Alert and is checked
 * again whenever the rendered size changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using BrareVan.UI.Aurora.Controls.Accessibility;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;
public class Badge : Control
{
    /// <summary>
    /// Any Variant outside this list is coerced to Accent, the first entry, not to the Neutral
    /// default.
    /// </summary>
    private static readonly Variant[] SupportedVariants =
        [
            Variant.Accent,
            Variant.Neutral,
            Variant.Success,
            Variant.Warning,
            Variant.Critical
        ];

    /// <summary>
    /// Appearance values outside these three are coerced to Default.
    /// </summary>
    private static readonly Appearance[] SupportedAppearances =
        [
            Appearance.Default,
            Appearance.Subtle,
            Appearance.Glass
        ];

    /// <summary>
    /// Unlike Alert's Text there is no coercion here, so an empty string is stored as is.
    /// </summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(nameof(Text), typeof(string), typeof(Badge), new PropertyMetadata(null));

    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(Badge),
            new PropertyMetadata(new(), (d, e) => { }, CornerRadiusCoerceValueCallback));

    public static readonly DependencyProperty VariantProperty =
        DependencyProperty.Register(nameof(Variant), typeof(Variant), typeof(Badge),
            new PropertyMetadata(Variant.Neutral, (d, e) => { }, VariantCoerceValueCallback));

    public static readonly DependencyProperty AppearanceProperty =
        DependencyProperty.Register(nameof(Appearance), typeof(Appearance), typeof(Badge),
            new PropertyMetadata(Appearance.Default, (d, e) => { }, AppearanceCoerceValueCallback));

    public static readonly DependencyProperty IconStartProperty =
        DependencyProperty.Register(nameof(IconStart), typeof(Icon), typeof(Badge), new PropertyMetadata(null));

    public static readonly DependencyProperty IconEndProperty =
        DependencyProperty.Register(nameof(IconEnd), typeof(Icon), typeof(Badge), new PropertyMetadata(null));

    public static readonly DependencyProperty IsLoadingProperty =
        DependencyProperty.Register(nameof(IsLoading), typeof(bool), typeof(Badge), new PropertyMetadata(false));

    internal static readonly DependencyProperty IconBrushProperty =
        DependencyProperty.Register(nameof(IconBrush), typeof(Brush), typeof(Badge), new PropertyMetadata(null));

    /// <summary>
    /// Points the default style key at Badge, so theme resources keyed by this type supply the
    /// template.
    /// </summary>
    static Badge() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Badge), new FrameworkPropertyMetadata(typeof(Badge)));

    protected override AutomationPeer OnCreateAutomationPeer() => new GenericAutomationPeer(this);

    public bool IsLoading
    {
        get { return (bool)GetValue(IsLoadingProperty); }
        set { SetValue(IsLoadingProperty, value); }
    }

    public string? Text
    {
        get { return (string)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }

    public Variant Variant
    {
        get { return (Variant)GetValue(VariantProperty); }
        set { SetValue(VariantProperty, value); }
    }

    public Appearance Appearance
    {
        get { return (Appearance)GetValue(AppearanceProperty); }
        set { SetValue(AppearanceProperty, value); }
    }

    public CornerRadius CornerRadius
    {
        get { return (CornerRadius)GetValue(CornerRadiusProperty); }
        set { SetValue(CornerRadiusProperty, value); }
    }

    public Icon? IconStart
    {
        get { return (Icon?)GetValue(IconStartProperty); }
        set { SetValue(IconStartProperty, value); }
    }

    public Icon? IconEnd
    {
        get { return (Icon?)GetValue(IconEndProperty); }
        set { SetValue(IconEndProperty, value); }
    }

    internal Brush? IconBrush
    {
        get { return (Brush?)GetValue(IconBrushProperty); }
        set { SetValue(IconBrushProperty, value); }
    }

    /// <summary>
    /// Running coercion again on each size change lets the cap follow the current size, while the
    /// base radius stays as it was set.
    /// </summary>
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        CoerceValue(CornerRadiusProperty);
        base.OnRenderSizeChanged(sizeInfo);
    }

    /// <summary>
    /// Returns CapCornerRadius's result only when capping is on for this element and the radius is
    /// out of range; otherwise the value is unchanged.
    /// </summary>
    private static object? CornerRadiusCoerceValueCallback(DependencyObject d, object? baseValue)
    {
        if (d.GetIsCornerRadiusCapped() && baseValue is CornerRadius cornerRadius)
        {
            if (!d.IsCornerRadiusWithinRange(cornerRadius))
            {
                return d.CapCornerRadius(cornerRadius);
            }
        }

        return baseValue;
    }

    /// <summary>
    /// Example: Variant.Success stays as it is, while a Variant not in SupportedVariants comes back
    /// as Variant.Accent.
    /// </summary>
    private static object VariantCoerceValueCallback(DependencyObject d, object baseValue)
    {
        return baseValue is Variant variant && SupportedVariants.Contains(variant)
            ? baseValue
            : SupportedVariants.First();
    }

    /// <summary>
    /// Example: Appearance.Glass stays as it is, while any value not listed comes back as
    /// Appearance.Default.
    /// </summary>
    private static object AppearanceCoerceValueCallback(DependencyObject d, object baseValue)
    {
        return baseValue is Appearance appearance && SupportedAppearances.Contains(appearance)
            ? baseValue
            : SupportedAppearances.First();
    }
}
