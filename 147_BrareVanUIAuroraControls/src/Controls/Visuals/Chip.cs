using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;
using MouseButtonEventHandler = System.Windows.Input.MouseButtonEventHandler;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Aurora.Controls.Shared;
using BrareVan.UI.Aurora.Controls.Controls.Visuals.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;



namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

/// <summary>
/// Chip
/// </summary>
public class Chip : Control, ICornerRadius
{
    /// <summary>
    /// Identifies the <see cref="IsSelected"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
        nameof(IsSelected),
        typeof(bool),
        typeof(Chip),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// Identifies the <see cref="IconStart"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IconStartProperty = DependencyProperty.Register(
        nameof(IconStart),
        typeof(Icon),
        typeof(Chip),
        new PropertyMetadata(defaultValue: null));

    /// <summary>
    /// Identifies the <see cref="IconEnd"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IconEndProperty = DependencyProperty.Register(
        nameof(IconEnd),
        typeof(Icon),
        typeof(Chip),
        new PropertyMetadata(defaultValue: null));

    /// <summary>
    /// Identifies the <see cref="Text"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
        nameof(Text),
        typeof(string),
        typeof(Chip),
        new PropertyMetadata(defaultValue: null));

    /// <summary>
    /// Identifies the <see cref="Slot"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SlotProperty = DependencyProperty.Register(
        nameof(Slot),
        typeof(object),
        typeof(Chip),
        new PropertyMetadata(defaultValue: null));

    /// <summary>
    /// Identifies the <see cref="CornerRadius"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(Chip),
        new PropertyMetadata(
            default(CornerRadius),
            (_, _) => { },
            CornerRadiusCoerceValueCallback));

    /// <summary>
    /// Identifies the <see cref="IsSelfSelectionAllowed"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsSelfSelectionAllowedProperty = DependencyProperty.Register(
        nameof(IsSelfSelectionAllowed),
        typeof(bool),
        typeof(Chip),
        new PropertyMetadata(defaultValue: true));

    static Chip()
    {
        // This lets the theme supply the default template through Chip's own style key.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Chip), new FrameworkPropertyMetadata(typeof(Chip)));
    }

    /// <summary>
    /// Indicates whether the chip is selected
    /// </summary>
    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    /// <summary>
    /// Gets or sets the start icon.
    /// </summary>
    public Icon? IconStart
    {
        get => (Icon)GetValue(IconStartProperty);
        set => SetValue(IconStartProperty, value);
    }

    /// <summary>
    /// Gets or sets the end icon.
    /// </summary>
    public Icon? IconEnd
    {
        get => (Icon)GetValue(IconEndProperty);
        set => SetValue(IconEndProperty, value);
    }

    /// <summary>
    /// Gets or sets the text of the chip
    /// </summary>
    public string? Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Gets or sets the slot content of the chip
    /// </summary>
    public object? Slot
    {
        get => GetValue(SlotProperty);
        set => SetValue(SlotProperty, value);
    }

    /// <summary>
    /// Gets or sets the border corner radius of the chip
    /// </summary>
    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    /// <summary>
    /// Gets or sets whether the chip can change its selection state
    /// </summary>
    public bool IsSelfSelectionAllowed
    {
        get => (bool)GetValue(IsSelfSelectionAllowedProperty);
        set => SetValue(IsSelfSelectionAllowedProperty, value);
    }

    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer() => new ChipAutomationPeer(this);

    /// <inheritdoc />
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        // The cap may depend on the rendered size, so the corner radius is coerced again on every
        // resize. The coercion is done before the base call so the size-changed handlers see the
        // capped value.
        CoerceValue(CornerRadiusProperty);
        base.OnRenderSizeChanged(sizeInfo);
    }

    /// <inheritdoc />
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        if (IsSelfSelectionAllowed)
        {
            // SetCurrentValue keeps any two-way binding on IsSelected alive; setting IsSelected
            // directly would replace the binding with a local value.
            SetCurrentValue(IsSelectedProperty, !IsSelected);
        }

        base.OnMouseLeftButtonDown(e);
    }

    /// <inheritdoc />
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Enter and Space toggle the selection just like a click, so keyboard users get the same
        // behavior. Setting IsSelfSelectionAllowed to false blocks both ways.
        if (e.Key is Key.Enter or Key.Space && IsSelfSelectionAllowed)
        {
            SetCurrentValue(IsSelectedProperty, !IsSelected);
        }

        base.OnKeyDown(e);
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
