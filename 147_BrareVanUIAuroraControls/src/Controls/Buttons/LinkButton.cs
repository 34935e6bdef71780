/*
 * Defines a link-style button with a restricted variant, an underline flag, text, optional start
 * and end icons, a corner radius, and brushes for hover and disabled states. Variant is coerced
 * into a fixed supported set, the four state brushes default to transparent, and UI Automation
 * gets a GenericAutomationPeer.
 */
using System;
using System.Linq;
using BrareVan.UI.Aurora.Controls.Accessibility;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrareVan.UI.Aurora.Controls.Controls.Buttons;

public class LinkButton : Button, ICornerRadius
{
    /// <summary>
    /// The first entry is the fallback used by VariantCoerceValueCallback, so reordering this array
    /// changes what unsupported variants turn into.
    /// </summary>
    private static readonly Variant[] SupportedVariants =
    [
        Variant.Accent,
        Variant.Neutral,
        Variant.Subtle
    ];

    /// <summary>
    /// Unlike GlassButton, this corner radius has no coerce callback, so the assigned value is used
    /// as is.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(LinkButton),
        new PropertyMetadata(default(CornerRadius)));

    /// <summary>
    /// The default, Neutral, is in the supported list, so the default passes coercion unchanged.
    /// The empty change callback exists only so the coerce callback can be supplied.
    /// </summary>
    public static readonly DependencyProperty VariantProperty = DependencyProperty.Register(nameof(Variant),
        typeof(Variant),
        typeof(LinkButton),
        new PropertyMetadata(Variant.Neutral, (_, _) => { }, VariantCoerceValueCallback));

    public static readonly DependencyProperty UnderlineProperty = DependencyProperty.Register(nameof(Underline),
        typeof(bool),
        typeof(LinkButton),
        new PropertyMetadata(true));

    /// <summary>
    /// All four hover and disabled brushes default to the shared Brushes.Transparent instance,
    /// which is frozen, so one instance serves every button.
    /// </summary>
    public static readonly DependencyProperty HoverBackgroundColorProperty =
        DependencyProperty.Register(nameof(HoverBackgroundColor),
            typeof(Brush),
            typeof(LinkButton), 
            new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty HoverForegroundColorProperty =
        DependencyProperty.Register(nameof(HoverForegroundColor),
            typeof(Brush),
            typeof(LinkButton),
            new PropertyMetadata(Brushes.Transparent));
        
    public static readonly DependencyProperty DisabledBackgroundColorProperty =
        DependencyProperty.Register(nameof(DisabledBackgroundColor),
            typeof(Brush),
            typeof(LinkButton), 
            new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty DisabledForegroundColorProperty =
        DependencyProperty.Register(nameof(DisabledForegroundColor),
            typeof(Brush),
            typeof(LinkButton),
            new PropertyMetadata(Brushes.Transparent));

    /// <summary>
    /// Defaults to an empty string rather than null.
    /// </summary>
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text),
        typeof(string),
        typeof(LinkButton),
        new PropertyMetadata(string.Empty));
        
    public static readonly DependencyProperty IconStartProperty = DependencyProperty.Register(nameof(IconStart),
        typeof(Icon),
        typeof(LinkButton),
        new PropertyMetadata(null));

    public static readonly DependencyProperty IconEndProperty = DependencyProperty.Register(nameof(IconEnd),
        typeof(Icon),
        typeof(LinkButton),
        new PropertyMetadata(null));

    /// <summary>
    /// Reads the coerced value, so the getter never returns a variant outside SupportedVariants.
    /// </summary>
    public Variant Variant
    {
        get => (Variant)GetValue(VariantProperty);
        set => SetValue(VariantProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public bool Underline
    {
        get => (bool)GetValue(UnderlineProperty);
        set => SetValue(UnderlineProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public Icon IconStart
    {
        get => (Icon)GetValue(IconStartProperty);
        set => SetValue(IconStartProperty, value);
    }

    public Icon IconEnd
    {
        get => (Icon)GetValue(IconEndProperty);
        set => SetValue(IconEndProperty, value);
    }

    public Brush HoverBackgroundColor
    {
        get => (Brush)GetValue(HoverBackgroundColorProperty);
        set => SetValue(HoverBackgroundColorProperty, value);
    }

    public Brush HoverForegroundColor
    {
        get => (Brush)GetValue(HoverForegroundColorProperty);
        set => SetValue(HoverForegroundColorProperty, value);
    }

    public Brush DisabledBackgroundColor
    {
        get => (Brush)GetValue(DisabledBackgroundColorProperty);
        set => SetValue(DisabledBackgroundColorProperty, value);
    }

    public Brush DisabledForegroundColor
    {
        get => (Brush)GetValue(DisabledForegroundColorProperty);
        set => SetValue(DisabledForegroundColorProperty, value);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        // Supplies a GenericAutomationPeer instead of the peer that Button would otherwise create.
        return new GenericAutomationPeer(this);
    }

    private static object VariantCoerceValueCallback(DependencyObject d, object baseValue)
    {
        // A Variant found in SupportedVariants is kept. Anything else, including any other Variant
        // or an object of another type, becomes SupportedVariants.First(). For example, setting a
        // variant other than Accent, Neutral or Subtle stores Accent, while WPF keeps the assigned
        // value as the base for later re-coercion.
        if (baseValue is Variant newValue && SupportedVariants.Contains(newValue))
        {
            return baseValue;
        }

        return SupportedVariants.First();
    }
}
