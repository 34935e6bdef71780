/*
 * A dismissable message control whose heading, text, variant and corner radius are dependency
 * properties, several of them coerced before the template sees them. When the template is applied,
 * the button named CloseButton is looked up and its Click is wired through a weak event handler. A
 * click closes the alert only if Closable is true: IsOpen is set to false and then the bubbling
 * Closed event is raised. The corner radius is coerced again on every render size change, so any
 * cap follows the current size.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Markup;
using BrareVan.UI.Aurora.Controls.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

/// <summary>
/// Child XAML content placed inside an Alert element is assigned to Slot.
/// </summary>
[ContentProperty(nameof(Slot))]
public class Alert : Control, IVersionedControl, Shared.ICornerRadius
{
    /// <summary>
    /// Variant is coerced to one of these; any other value becomes the first entry, Accent, not the
    /// Neutral default.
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
    /// Reports the fixed version 1.3 for IVersionedControl, building a new Version object on each
    /// read.
    /// </summary>
    public Version Version => new Version(1, 3);
    public static readonly DependencyProperty SlotProperty =
        DependencyProperty.Register(nameof(Slot), typeof(object), typeof(Alert), new PropertyMetadata(null));

    public static readonly DependencyProperty FooterSlotProperty =
        DependencyProperty.Register(nameof(FooterSlot), typeof(object), typeof(Alert), new PropertyMetadata(null));

    public static readonly DependencyProperty ClosableProperty = DependencyProperty.Register(nameof(Closable), typeof(bool), typeof(Alert), new PropertyMetadata(false));

    public static readonly DependencyProperty CloseButtonAutomationNameProperty = DependencyProperty.Register(nameof(CloseButtonAutomationName), typeof(string), typeof(Alert), new PropertyMetadata("Close"));

    /// <summary>
    /// Heading and Text pass through CoerceEmptyToNull, so an empty string is stored as null and a
    /// template only has to test for null.
    /// </summary>
    public static readonly DependencyProperty HeadingProperty =
        DependencyProperty.Register(nameof(Heading), typeof(string), typeof(Alert), new PropertyMetadata(null, null, CoerceEmptyToNull));

    /// <summary>
    /// Defaults to open and binds two-way by default, so a close through the button flows back to a
    /// bound source.
    /// </summary>
    public static readonly DependencyProperty IsOpenProperty =
        DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(Alert), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(nameof(Text), typeof(string), typeof(Alert), new PropertyMetadata(null, null, CoerceEmptyToNull));

    public static readonly DependencyProperty VariantProperty =
        DependencyProperty.Register(nameof(Variant), typeof(Variant), typeof(Alert), new PropertyMetadata(Variant.Neutral, (d, e) => { }, VariantCoerceValueCallback));

    public static readonly DependencyProperty IconStartProperty =
        DependencyProperty.Register(nameof(IconStart), typeof(bool), typeof(Alert), new PropertyMetadata(true));

    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(Alert),
            new PropertyMetadata(new(), (d, e) => { }, CornerRadiusCoerceValueCallback));

    public static readonly RoutedEvent ClosedEvent =
        EventManager.RegisterRoutedEvent(nameof(Closed), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Alert));

    /// <summary>
    /// Must match the x:Name of the button in the control template; if FindName finds no Button
    /// under this name, no close handler is attached.
    /// </summary>
    private const string CloseButtonName = "CloseButton";

    private Button? _closeButton;

    protected override AutomationPeer OnCreateAutomationPeer() => new GenericAutomationPeer(this);

    public bool IsOpen
    {
        get { return (bool)GetValue(IsOpenProperty); }
        set { SetValue(IsOpenProperty, value); }
    }

    public bool IconStart
    {
        get { return (bool)GetValue(IconStartProperty); }
        set { SetValue(IconStartProperty, value); }
    }

    public string? Heading
    {
        get { return (string?)GetValue(HeadingProperty); }
        set { SetValue(HeadingProperty, value); }
    }

    /// <summary>
    /// The Alert Text or message. 
    /// </summary>
    public string? Text
    {
        get { return (string?)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }

    /// <summary>
    /// If the Alert should be closable, and
    /// show an icon button to close the alert.
    /// </summary>
    public bool Closable
    {
        get { return (bool)GetValue(ClosableProperty); }
        set { SetValue(ClosableProperty, value); }
    }

    /// <summary>
    /// Automation name for the close button. Ignored when <see cref="Closable"/> is false.
    /// </summary>
    public string CloseButtonAutomationName
    {
        get { return (string)GetValue(CloseButtonAutomationNameProperty); }
        set { SetValue(CloseButtonAutomationNameProperty, value); }
    }

    public Variant Variant
    {
        get { return (Variant)GetValue(VariantProperty); }
        set { SetValue(VariantProperty, value); }
    }

    public CornerRadius CornerRadius
    {
        get { return (CornerRadius)GetValue(CornerRadiusProperty); }
        set { SetValue(CornerRadiusProperty, value); }
    }

    public object? Slot
    {
        get { return GetValue(SlotProperty); }
        set { SetValue(SlotProperty, value); }
    }

    public object? FooterSlot
    {
        get { return GetValue(FooterSlotProperty); }
        set { SetValue(FooterSlotProperty, value); }
    }

    public event RoutedEventHandler Closed
    {
        add => AddHandler(ClosedEvent, value);
        remove => RemoveHandler(ClosedEvent, value);
    }

    /// <summary>
    /// Runs on each template application. When a new CloseButton is found, the handler is detached
    /// from the previously stored button first, so only the latest button closes the alert. The
    /// weak event manager keeps the button's Click from holding a strong reference to this alert.
    /// </summary>
    public override void OnApplyTemplate()
    {
        if (Template.FindName(CloseButtonName, this) is Button closeButton)
        {
            if (_closeButton != null)
            {
                WeakEventManager<Button, RoutedEventArgs>.RemoveHandler(_closeButton, nameof(_closeButton.Click), OnCloseButtonClick);
            }

            _closeButton = closeButton;
            WeakEventManager<Button, RoutedEventArgs>.AddHandler(_closeButton, nameof(_closeButton.Click), OnCloseButtonClick);
        }
        base.OnApplyTemplate();
    }

    /// <summary>
    /// When Closable is false the click does nothing. SetCurrentValue changes IsOpen without
    /// replacing a binding or style setter on it. Closed is raised after the change, so its
    /// handlers already see IsOpen as false.
    /// </summary>
    private void OnCloseButtonClick(object? sender, RoutedEventArgs e)
    {
        if (Closable)
        {
            SetCurrentValue(IsOpenProperty, false);
            RaiseEvent(new RoutedEventArgs(ClosedEvent, this));
        }
    }

    /// <summary>
    /// Keeps the value only when it is a string with at least one character; empty strings, null
    /// and non-strings all become null. Example: "" gives null, and "Saved" stays "Saved".
    /// </summary>
    private static object? CoerceEmptyToNull(DependencyObject d, object? baseValue) => baseValue as string is { Length: > 0 } ? baseValue : null;

    private static object VariantCoerceValueCallback(DependencyObject d, object baseValue)
    {
        return baseValue is Variant variant && SupportedVariants.Contains(variant)
            ? baseValue
            : SupportedVariants.First();
    }
    /// <summary>
    /// The capping extensions take the element itself, so the radius is coerced again on each size
    /// change. Because coercion starts from the stored base value, a control that grows can get
    /// back a radius that was capped earlier.
    /// </summary>
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        CoerceValue(CornerRadiusProperty);
        base.OnRenderSizeChanged(sizeInfo);
    }

    /// <summary>
    /// The radius is replaced only when GetIsCornerRadiusCapped is true for the element and
    /// IsCornerRadiusWithinRange rejects the value; the replacement is whatever CapCornerRadius
    /// returns. Any other value passes through unchanged.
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
}
