/*
 * Exposes heading, sub-heading, slot and icon properties for a chart header template, plus an
 * optional command and its parameter. Setting HeaderCommand updates the internal IsHeaderClickable
 * flag through SetCurrentValue, so the template can tell whether a command exists.
 * SubHeadingPercentageVariant is coerced to one of three supported variants and falls back to the
 * first one. The remaining properties only hold values for the template.
 */
namespace BrareVan.UI.BarChart.Controls.Controls;

using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Aurora.Controls.Shared;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

public class BarChartHeader : Control
{
    /// <summary>
    /// Order matters: the first entry is both the default value and the coercion fallback for the
    /// percentage variant.
    /// </summary>
    private static readonly Variant[]            SupportedPercentageVariants = new[] {Variant.VpnLargePrimary, Variant.VpnLargeWarning, Variant.VpnLargePositive};
    public static readonly  DependencyProperty   HeaderCommandProperty;

    public static readonly DependencyProperty IsHeaderClickableProperty;

    public static readonly DependencyProperty HeaderCommandParameterProperty;

    public static readonly DependencyProperty SlotStartProperty;

    public static readonly DependencyProperty HeadingProperty;

    public static readonly DependencyProperty SlotEndProperty;

    public static readonly DependencyProperty IconEndProperty;

    public static readonly DependencyProperty SubHeadingLabelProperty;
    public static readonly DependencyProperty SubHeadingValueProperty;

    public static readonly DependencyProperty SubHeadingPercentageProperty;
    public static readonly DependencyProperty SubHeadingPercentageVariantProperty;

    public static readonly DependencyProperty SubHeadingPercentageToolTipProperty;

    static BarChartHeader()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BarChartHeader), new FrameworkPropertyMetadata(typeof(BarChartHeader)));
        // The change callback keeps IsHeaderClickable in step with whether a command is set.
        HeaderCommandProperty = DependencyProperty.Register(nameof(HeaderCommand), typeof(ICommand), typeof(BarChartHeader), new PropertyMetadata(null, OnHeaderCommandUpdated));
        IsHeaderClickableProperty = DependencyProperty.Register(nameof(IsHeaderClickable), typeof(bool), typeof(BarChartHeader), new PropertyMetadata(false));
        HeaderCommandParameterProperty = DependencyProperty.Register(nameof(HeaderCommandParameter), typeof(object), typeof(BarChartHeader));
        SlotStartProperty = DependencyProperty.Register(nameof(SlotStart), typeof(object), typeof(BarChartHeader));
        HeadingProperty = DependencyProperty.Register(nameof(Heading), typeof(string), typeof(BarChartHeader));
        SlotEndProperty = DependencyProperty.Register(nameof(SlotEnd), typeof(object), typeof(BarChartHeader));
        IconEndProperty = DependencyProperty.Register(nameof(IconEnd), typeof(Icon), typeof(BarChartHeader));
        SubHeadingLabelProperty = DependencyProperty.Register(nameof(SubHeadingLabel), typeof(string), typeof(BarChartHeader));
        SubHeadingValueProperty = DependencyProperty.Register(nameof(SubHeadingValue), typeof(string), typeof(BarChartHeader));
        SubHeadingPercentageProperty = DependencyProperty.Register(nameof(SubHeadingPercentage), typeof(string), typeof(BarChartHeader));
        // The third metadata argument is a coerce callback, so an unsupported variant is replaced
        // rather than rejected or stored.
        SubHeadingPercentageVariantProperty = DependencyProperty.Register(nameof(SubHeadingPercentageVariant), typeof(Variant), typeof(BarChartHeader),
            new PropertyMetadata(SupportedPercentageVariants.First(), null, VariantCoerceValueCallback));
        SubHeadingPercentageToolTipProperty = DependencyProperty.Register(nameof(SubHeadingPercentageToolTip), typeof(object), typeof(BarChartHeader));
    }


    public ICommand? HeaderCommand
    {
        get => (ICommand)this.GetValue(HeaderCommandProperty);
        set => this.SetValue(HeaderCommandProperty, value);
    }

    /// <summary>
    /// Internal, and updated from the command callback with SetCurrentValue, which changes the
    /// effective value without replacing a binding set on it.
    /// </summary>
    internal bool IsHeaderClickable
    {
        get => (bool)this.GetValue(IsHeaderClickableProperty);
        set => this.SetValue(IsHeaderClickableProperty, value);
    }

    public object HeaderCommandParameter
    {
        get => this.GetValue(HeaderCommandParameterProperty);
        set => this.SetValue(HeaderCommandParameterProperty, value);
    }

    public object SlotStart
    {
        get => this.GetValue(SlotStartProperty);
        set => this.SetValue(SlotStartProperty, value);
    }

    public string Heading
    {
        get => (string)this.GetValue(HeadingProperty);
        set => this.SetValue(HeadingProperty, value);
    }

    public object SlotEnd
    {
        get => this.GetValue(SlotEndProperty);
        set => this.SetValue(SlotEndProperty, value);
    }

    public Icon IconEnd
    {
        get => (Icon)this.GetValue(IconEndProperty);
        set => this.SetValue(IconEndProperty, value);
    }

    public string SubHeadingLabel
    {
        get => (string)this.GetValue(SubHeadingLabelProperty);
        set => this.SetValue(SubHeadingLabelProperty, value);
    }

    public string SubHeadingValue
    {
        get => (string)this.GetValue(SubHeadingValueProperty);
        set => this.SetValue(SubHeadingValueProperty, value);
    }

    public string SubHeadingPercentage
    {
        get => (string)this.GetValue(SubHeadingPercentageProperty);
        set => this.SetValue(SubHeadingPercentageProperty, value);
    }

    public object SubHeadingPercentageToolTip
    {
        get => this.GetValue(SubHeadingPercentageToolTipProperty);
        set => this.SetValue(SubHeadingPercentageToolTipProperty, value);
    }

    public Variant SubHeadingPercentageVariant
    {
        get => (Variant)this.GetValue(SubHeadingPercentageVariantProperty);
        set => this.SetValue(SubHeadingPercentageVariantProperty, value);
    }


    /// <summary>
    /// A null new command gives false; any non-null command gives true.
    /// </summary>
    private static void OnHeaderCommandUpdated(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not BarChartHeader barChartHeader)
        {
            return;
        }

        barChartHeader.SetCurrentValue(IsHeaderClickableProperty, e.NewValue != null);
    }

    /// <summary>
    /// For example, VpnLargeWarning passes through unchanged, while any other Variant, or a value
    /// that is not a Variant, becomes VpnLargePrimary.
    /// </summary>
    private static object VariantCoerceValueCallback(DependencyObject d, object baseValue)
    {
        if (baseValue is Variant variant && SupportedPercentageVariants.Contains(variant))
        {
            return baseValue;
        }

        return SupportedPercentageVariants.First();
    }
}
