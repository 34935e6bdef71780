/*
 * Implements a window caption button (minimize, maximize, restore, close) whose enabled state also
 * serves as a loading indicator. Coerce callbacks normalise two properties: Variant falls back to
 * Minimize for anything outside the four supported values, and CornerRadius is re-coerced on each
 * resize through the corner-radius extension methods. IsEnabledCore reads the bound Command and
 * sets the read-only IsLoading flag. The key handlers check that flag, so Enter and Space do
 * nothing while it is set. The internal brushes are plain storage for hover and disabled colours.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Buttons;

public class NativeWindowControlButton : Button
{
    /// <summary>
    /// Order matters: the first entry, Minimize, is what VariantCoerceValueCallback returns for any
    /// unsupported value.
    /// </summary>
    private static readonly NativeWindowControlButtonVariant[] SupportedVariants =
    [
        NativeWindowControlButtonVariant.Minimize,
        NativeWindowControlButtonVariant.Maximize,
        NativeWindowControlButtonVariant.Restore,
        NativeWindowControlButtonVariant.Close,
    ];

    /// <summary>
    /// The hover, disabled and secondary brushes are internal storage with no callbacks. The
    /// background and foreground ones default to Transparent, while ForegroundSecondary and the
    /// border brushes default to null.
    /// </summary>
    internal static readonly DependencyProperty ForegroundSecondaryProperty = DependencyProperty.Register(
        nameof(ForegroundSecondary),
        typeof(Brush),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(null)
    );

    internal static readonly DependencyProperty HoverBackgroundColorProperty = DependencyProperty.Register(
        nameof(HoverBackgroundColor),
        typeof(Brush),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(Brushes.Transparent)
    );

    internal static readonly DependencyProperty HoverSecondaryBackgroundColorProperty = DependencyProperty.Register(
        nameof(HoverSecondaryBackgroundColor),
        typeof(Brush),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(Brushes.Transparent)
    );

    internal static readonly DependencyProperty HoverBorderBrushColorProperty = DependencyProperty.Register(
        nameof(HoverBorderBrushColor),
        typeof(Brush),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(null)
    );

    internal static readonly DependencyProperty HoverForegroundColorProperty = DependencyProperty.Register(
        nameof(HoverForegroundColor),
        typeof(Brush),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(Brushes.Transparent)
    );

    internal static readonly DependencyProperty DisabledBackgroundColorProperty = DependencyProperty.Register(
        nameof(DisabledBackgroundColor),
        typeof(Brush),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(Brushes.Transparent)
    );

    internal static readonly DependencyProperty DisabledBorderBrushColorProperty = DependencyProperty.Register(
        nameof(DisabledBorderBrushColor),
        typeof(Brush),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(null)
    );

    internal static readonly DependencyProperty DisabledForegroundColorProperty = DependencyProperty.Register(
        nameof(DisabledForegroundColor),
        typeof(Brush),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(Brushes.Transparent)
    );

    /// <summary>
    /// The key is internal, so only code in this assembly can write IsLoading; in this class that
    /// happens only inside IsEnabledCore.
    /// </summary>
    internal static readonly DependencyPropertyKey IsLoadingPropertyKey = DependencyProperty.RegisterReadOnly(
        nameof(IsLoading),
        typeof(bool),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(false)
    );

    /// <summary>
    /// The empty change callback is there so the coerce callback can be supplied;
    /// VariantCoerceValueCallback keeps every stored value within SupportedVariants.
    /// </summary>
    public static readonly DependencyProperty VariantProperty = DependencyProperty.Register(
        nameof(Variant),
        typeof(NativeWindowControlButtonVariant),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(NativeWindowControlButtonVariant.Minimize, (_, _) => { }, VariantCoerceValueCallback)
    );

    /// <summary>
    /// The default is a zero radius; any capping happens in CornerRadiusCoerceValueCallback and is
    /// re-applied on each render size change.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(NativeWindowControlButton),
        new PropertyMetadata(new CornerRadius(), (_, _) => { }, CornerRadiusCoerceValueCallback)
    );

    static NativeWindowControlButton()
    {
        // Makes WPF look up the implicit style keyed by this type instead of the one for Button.
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(NativeWindowControlButton),
            new FrameworkPropertyMetadata(typeof(NativeWindowControlButton))
        );
    }

    public NativeWindowControlButtonVariant Variant
    {
        get => (NativeWindowControlButtonVariant)GetValue(VariantProperty);
        set => SetValue(VariantProperty, value);
    }

    public bool IsLoading
    {
        get => (bool)GetValue(IsLoadingPropertyKey.DependencyProperty);

        private set => SetValue(IsLoadingPropertyKey, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    internal Brush ForegroundSecondary
    {
        get => (Brush)GetValue(ForegroundSecondaryProperty);
        set => SetValue(ForegroundSecondaryProperty, value);
    }

    internal Brush HoverBackgroundColor
    {
        get => (Brush)GetValue(HoverBackgroundColorProperty);
        set => SetValue(HoverBackgroundColorProperty, value);
    }

    internal Brush HoverSecondaryBackgroundColor
    {
        get => (Brush)GetValue(HoverSecondaryBackgroundColorProperty);
        set => SetValue(HoverSecondaryBackgroundColorProperty, value);
    }

    internal Brush HoverBorderBrushColor
    {
        get => (Brush)GetValue(HoverBorderBrushColorProperty);
        set => SetValue(HoverBorderBrushColorProperty, value);
    }

    internal Brush HoverForegroundColor
    {
        get => (Brush)GetValue(HoverForegroundColorProperty);
        set => SetValue(HoverForegroundColorProperty, value);
    }

    internal Brush DisabledBackgroundColor
    {
        get => (Brush)GetValue(DisabledBackgroundColorProperty);
        set => SetValue(DisabledBackgroundColorProperty, value);
    }

    internal Brush DisabledBorderBrushColor
    {
        get => (Brush)GetValue(DisabledBorderBrushColorProperty);
        set => SetValue(DisabledBorderBrushColorProperty, value);
    }

    internal Brush DisabledForegroundColor
    {
        get => (Brush)GetValue(DisabledForegroundColorProperty);
        set => SetValue(DisabledForegroundColorProperty, value);
    }

    /// <summary>
    /// Enter or Space clicks on key-down; auto-repeat of a held key is ignored. While IsLoading,
    /// keys do nothing. base is not called, so Button's own key handling never runs for any key.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        if ((e.Key == Key.Enter || e.Key == Key.Space) && !IsLoading)
        {
            // IsPressed is set even for auto-repeat events, so a held key keeps the pressed state
            // until OnKeyUp clears it.
            IsPressed = true;
            if (!e.IsRepeat)
            {
                OnClick();
            }
        }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        if ((e.Key == Key.Enter || e.Key == Key.Space) && !IsLoading)
        {
            IsPressed = false;
        }
    }

    /// <summary>
    /// A Command that cannot execute while the base reports disabled is treated as loading:
    /// IsLoading becomes true and the button still reports itself enabled. Example: CanExecute
    /// false with base false gives IsLoading true and enabled. CanExecute true clears IsLoading and
    /// returns enabled. With no Command, or CanExecute false while the base is enabled, the base
    /// result is returned and IsLoading is left as it was.
    /// </summary>
    protected override bool IsEnabledCore
    {
        get
        {
            var canExecute = Command?.CanExecute(CommandParameter);

            if (canExecute.HasValue && canExecute is false && !base.IsEnabledCore)
            {
                IsLoading = true;
                return true;
            }

            canExecute = Command?.CanExecute(CommandParameter);

            if (canExecute.HasValue && canExecute is true)
            {
                IsLoading = false;
                return true;
            }

            return base.IsEnabledCore;
        }
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        // Re-runs the coerce callback against the stored base value, so a radius capped at one
        // size is recomputed from the original request after a resize.
        CoerceValue(CornerRadiusProperty);
        base.OnRenderSizeChanged(sizeInfo);
    }

    private static object CornerRadiusCoerceValueCallback(DependencyObject d, object baseValue)
    {
        // The requested radius is replaced by the capped value only when capping is turned on for
        // this element and the radius is out of range; otherwise the request is kept unchanged.
        if (d.GetIsCornerRadiusCapped() && baseValue is CornerRadius cornerRadiusValue)
        {
            if (!d.IsCornerRadiusWithinRange(cornerRadiusValue))
            {
                return d.CapCornerRadius(cornerRadiusValue);
            }
        }

        return baseValue;
    }

    private static object VariantCoerceValueCallback(DependencyObject d, object baseValue)
    {
        if (baseValue is NativeWindowControlButtonVariant variant)
        {
            if (SupportedVariants.Contains(variant))
            {
                return baseValue;
            }
        }

        // Any value not in the list, including one cast from an undefined number, becomes
        // Minimize.
        return SupportedVariants.First();
    }
}
