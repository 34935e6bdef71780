/*
 * Implements a top bar icon button that can act as a toggle and whose enabled state also serves as
 * a loading indicator. Coerce callbacks lock Variant, Appearance and Size to a single supported
 * value each, and the constructor forces that coercion for Appearance and Size. CornerRadius is
 * re-coerced on each resize through the corner-radius extension methods. IsEnabledCore reads the
 * bound Command and sets the read-only IsLoading flag, which the key handlers check before
 * reacting to Enter or Space. Every click, by mouse or keyboard, passes through OnClick, which
 * flips IsToggled when IsToggleable is set.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Buttons;

public class TopBarIconButton : Button, ICornerRadius
{
    /// <summary>
    /// Each list holds one entry, so coercion turns every set value into that entry:
    /// default(Variant), Fill or Md. The constructor coerces the unsupported metadata defaults
    /// (Default, Lg) as well.
    /// </summary>
    private static readonly Variant[] SupportedVariants = [default(Variant),];
    private static readonly Appearance[] SupportedAppearances = [Appearance.Fill,];
    private static readonly ComponentSize[] SupportedSizes = [ComponentSize.Md,];

    /// <summary>
    /// Icon and ToggledIcon are plain storage with no callbacks, and both default to default(Icon).
    /// </summary>
    public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
        nameof(Icon),
        typeof(Icon),
        typeof(TopBarIconButton),
        new PropertyMetadata(default(Icon))
    );

    /// <summary>
    /// The key is internal, so only this assembly can write IsLoading, and within this class only
    /// IsEnabledCore does.
    /// </summary>
    internal static readonly DependencyPropertyKey IsLoadingPropertyKey = DependencyProperty.RegisterReadOnly(
        nameof(IsLoading),
        typeof(bool),
        typeof(TopBarIconButton),
        new PropertyMetadata(false)
    );

    /// <summary>
    /// The constructor does not coerce this default, so Variant reports Neutral until a value is
    /// set or the property is coerced.
    /// </summary>
    public static readonly DependencyProperty VariantProperty = DependencyProperty.Register(
        nameof(Variant),
        typeof(Variant),
        typeof(TopBarIconButton),
        new PropertyMetadata(Variant.Neutral, (_, _) => { }, VariantCoerceValueCallback)
    );

    public static readonly DependencyProperty AppearanceProperty = DependencyProperty.Register(
        nameof(Appearance),
        typeof(Appearance),
        typeof(TopBarIconButton),
        new PropertyMetadata(Appearance.Default, (_, _) => { }, AppearanceCoerceValueCallback)
    );

    public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
        nameof(Size),
        typeof(ComponentSize),
        typeof(TopBarIconButton),
        new PropertyMetadata(ComponentSize.Lg, (_, _) => { }, SizeCoerceValueCallback)
    );

    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(TopBarIconButton),
        new PropertyMetadata(new CornerRadius(), (_, _) => { }, CornerRadiusCoerceValueCallback)
    );

    public static readonly DependencyProperty ToggledIconProperty = DependencyProperty.Register(
        nameof(ToggledIcon),
        typeof(Icon),
        typeof(TopBarIconButton),
        new PropertyMetadata(default(Icon))
    );

    /// <summary>
    /// Binds two-way by default, so a binding on IsToggled receives the value OnClick writes
    /// without needing Mode=TwoWay.
    /// </summary>
    public static readonly DependencyProperty IsToggledProperty = DependencyProperty.Register(
        nameof(IsToggled),
        typeof(bool),
        typeof(TopBarIconButton),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
    );

    /// <summary>
    /// Hover and disabled brushes are internal storage with no callbacks. Background and foreground
    /// default to Transparent, and the border brushes default to null.
    /// </summary>
    internal static readonly DependencyProperty HoverBackgroundColorProperty = DependencyProperty.Register(
        nameof(HoverBackgroundColor),
        typeof(Brush),
        typeof(TopBarIconButton),
        new PropertyMetadata(Brushes.Transparent)
    );

    internal static readonly DependencyProperty HoverBorderBrushColorProperty = DependencyProperty.Register(
        nameof(HoverBorderBrushColor),
        typeof(Brush),
        typeof(TopBarIconButton),
        new PropertyMetadata(default(Brush))
    );

    internal static readonly DependencyProperty HoverForegroundColorProperty = DependencyProperty.Register(
        nameof(HoverForegroundColor),
        typeof(Brush),
        typeof(TopBarIconButton),
        new PropertyMetadata(Brushes.Transparent)
    );

    internal static readonly DependencyProperty DisabledBackgroundColorProperty = DependencyProperty.Register(
        nameof(DisabledBackgroundColor),
        typeof(Brush),
        typeof(TopBarIconButton),
        new PropertyMetadata(Brushes.Transparent)
    );

    internal static readonly DependencyProperty DisabledBorderBrushColorProperty = DependencyProperty.Register(
        nameof(DisabledBorderBrushColor),
        typeof(Brush),
        typeof(TopBarIconButton),
        new PropertyMetadata(null)
    );

    internal static readonly DependencyProperty DisabledForegroundColorProperty = DependencyProperty.Register(
        nameof(DisabledForegroundColor),
        typeof(Brush),
        typeof(TopBarIconButton),
        new PropertyMetadata(Brushes.Transparent)
    );

    /// <summary>
    /// When false, clicks leave IsToggled untouched. The flag is read on every OnClick, so it can
    /// be changed at any time.
    /// </summary>
    public static readonly DependencyProperty IsToggleableProperty = DependencyProperty.Register(
        nameof(IsToggleable),
        typeof(bool),
        typeof(TopBarIconButton),
        new PropertyMetadata(false)
    );

    static TopBarIconButton()
    {
        // Makes WPF look up the implicit style keyed by this type instead of the one for Button.
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(TopBarIconButton),
            new FrameworkPropertyMetadata(typeof(TopBarIconButton))
        );
    }

    public TopBarIconButton()
    {
        // WPF does not run coerce callbacks on metadata defaults, so without these calls
        // Appearance would read Default and Size would read Lg until someone set them.
        CoerceValue(AppearanceProperty);
        CoerceValue(SizeProperty);
    }

    internal Brush HoverBackgroundColor
    {
        get => (Brush)GetValue(HoverBackgroundColorProperty);
        set => SetValue(HoverBackgroundColorProperty, value);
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

    public bool IsToggled
    {
        get => (bool)GetValue(IsToggledProperty);

        set => SetValue(IsToggledProperty, value);
    }

    public Icon ToggledIcon
    {
        get => (Icon)GetValue(ToggledIconProperty);

        set => SetValue(ToggledIconProperty, value);
    }

    public bool IsToggleable
    {
        get => (bool)GetValue(IsToggleableProperty);

        set => SetValue(IsToggleableProperty, value);
    }

    public bool IsLoading
    {
        get => (bool)GetValue(IsLoadingPropertyKey.DependencyProperty);

        private set => SetValue(IsLoadingPropertyKey, value);
    }

    public Icon Icon
    {
        get => (Icon)GetValue(IconProperty);

        set => SetValue(IconProperty, value);
    }

    public Appearance Appearance
    {
        get => (Appearance)GetValue(AppearanceProperty);
        set => SetValue(AppearanceProperty, value);
    }

    public Variant Variant
    {
        get => (Variant)GetValue(VariantProperty);
        set => SetValue(VariantProperty, value);
    }

    public ComponentSize Size
    {
        get => (ComponentSize)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    /// <summary>
    /// A Command whose CanExecute is false while the base reports disabled is shown as loading:
    /// IsLoading becomes true and the button stays enabled. Example: with CanExecute true,
    /// IsLoading is cleared and true is returned. With no Command, CanExecute yields null, neither
    /// pattern matches, and the base result is returned with IsLoading unchanged.
    /// </summary>
    protected override bool IsEnabledCore
    {
        get
        {
            var canExecute = Command?.CanExecute(CommandParameter);

            // For a nullable bool, "is false" matches only a non-null false, so a missing Command
            // never enters this branch.
            if (canExecute is false && !base.IsEnabledCore)
            {
                IsLoading = true;
                return true;
            }

            canExecute = Command?.CanExecute(CommandParameter);

            if (canExecute is true)
            {
                IsLoading = false;
                return true;
            }

            return base.IsEnabledCore;
        }
    }

    /// <summary>
    /// Enter or Space clicks on key-down; auto-repeat of a held key is ignored. Keys are ignored
    /// while IsLoading, and base is never called.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        if ((e.Key == Key.Enter || e.Key == Key.Space) && !IsLoading)
        {
            // Set for auto-repeat too, so a held key keeps the pressed state until OnKeyUp clears
            // it.
            IsPressed = true;
            if (!e.IsRepeat)
            {
                OnClick();
            }
        }
    }

    protected override void OnClick()
    {
        // base.OnClick raises Click and runs the Command first, so their handlers still see the
        // old IsToggled.
        base.OnClick();

        if (IsToggleable)
        {
            // SetCurrentValue changes the value without replacing a local binding, so the two-way
            // binding on IsToggled stays in place and receives the flipped value. Example:
            // IsToggled false, one click gives true, a second click gives false.
            this.SetCurrentValue(IsToggledProperty, !IsToggled);
        }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        // Mirrors OnKeyDown: releasing Enter or Space clears IsPressed unless IsLoading is set,
        // and base is not called.
        if ((e.Key == Key.Enter || e.Key == Key.Space) && !IsLoading)
        {
            IsPressed = false;
        }
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        // Re-runs the coerce callback on the stored base value, so a radius capped at one size is
        // recomputed from the original request after a resize.
        CoerceValue(CornerRadiusProperty);
        base.OnRenderSizeChanged(sizeInfo);
    }

    private static object CornerRadiusCoerceValueCallback(DependencyObject d, object baseValue)
    {
        // The request is replaced only when capping is enabled for this element and the radius
        // falls outside the allowed range; otherwise it passes through unchanged.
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
        if (baseValue is Variant variant)
        {
            if (SupportedVariants.Contains(variant))
            {
                return baseValue;
            }
        }

        // With one supported entry, any other value, including an undefined number, becomes that
        // entry.
        return SupportedVariants.First();
    }

    private static object AppearanceCoerceValueCallback(DependencyObject d, object baseValue)
    {
        if (baseValue is Appearance appearance)
        {
            if (SupportedAppearances.Contains(appearance))
            {
                return baseValue;
            }
        }

        // Example: any Appearance other than Fill, such as the Default metadata value, comes back
        // as Fill.
        return SupportedAppearances.First();
    }

    private static object SizeCoerceValueCallback(DependencyObject d, object baseValue)
    {
        if (baseValue is ComponentSize size)
        {
            if (SupportedSizes.Contains(size))
            {
                return baseValue;
            }
        }

        // Example: Size set to Lg, or to anything other than Md, is stored as Md.
        return SupportedSizes.First();
    }
}
