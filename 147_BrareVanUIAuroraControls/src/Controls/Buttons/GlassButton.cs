/*
 * Defines a button with optional start and end icons and a corner radius that coercion can hold
 * within range. The corner radius is re-coerced on every render-size change. Once the template is
 * applied, tooltip opening and closing go to a shared placement calculator. Space and Enter press
 * and click the button on key down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Buttons;

public class GlassButton : Button, IVersionedControl, ICornerRadius
{
    public static readonly DependencyProperty IconStartProperty = DependencyProperty.Register(
        nameof(IconStart),
        typeof(Icon),
        typeof(GlassButton),
        new PropertyMetadata(null));

    public static readonly DependencyProperty IconEndProperty = DependencyProperty.Register(
        nameof(IconEnd),
        typeof(Icon),
        typeof(GlassButton),
        new PropertyMetadata(null));

    /// <summary>
    /// This has an empty change callback and a coerce callback, so every assigned value passes
    /// through CornerRadiusCoerceValueCallback before it takes effect.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(GlassButton),
        new PropertyMetadata(
            default(CornerRadius),
            (_, _) => { },
            CornerRadiusCoerceValueCallback));

    static GlassButton()
    {
        // Points the default style key at this type, so the theme style for GlassButton is looked
        // up instead of the plain Button style.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(GlassButton), new FrameworkPropertyMetadata(typeof(GlassButton)));
    }

    public Version Version
    {
        // A new Version of 1.0 is built on each read; the value never varies.
        get => new(1, 0);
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

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public override void OnApplyTemplate()
    {
        // Each handler is removed before it is added, so applying the template again does not
        // register it twice. The weak event manager does not keep this button alive through the
        // subscription.
        WeakEventManager<FrameworkElement, ToolTipEventArgs>.RemoveHandler(this, nameof(ToolTipOpening), PanelPlacementCalculator.OnToolTipOpening);
        WeakEventManager<FrameworkElement, ToolTipEventArgs>.AddHandler(this, nameof(ToolTipOpening), PanelPlacementCalculator.OnToolTipOpening);
        WeakEventManager<FrameworkElement, ToolTipEventArgs>.RemoveHandler(this, nameof(ToolTipClosing), PanelPlacementCalculator.OnToolTipClosing);
        WeakEventManager<FrameworkElement, ToolTipEventArgs>.AddHandler(this, nameof(ToolTipClosing), PanelPlacementCalculator.OnToolTipClosing);
        base.OnApplyTemplate();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // For Space or Enter, the button shows as pressed and clicks on key down, and the event is
        // marked handled.
        if (e.Key == Key.Space || e.Key == Key.Enter)
        {
            IsPressed = true;
            // Holding the key sends repeated key-down events, and only the first one clicks. One
            // press gives one Click, while IsPressed stays true until key up.
            if (!e.IsRepeat)
            {
                OnClick();
            }

            e.Handled = true;
        }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        if (e.Key == Key.Space || e.Key == Key.Enter)
        {
            // Clears the pressed state set in OnKeyDown; the click has already fired there.
            IsPressed = false;
            e.Handled = true;
        }
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        // WPF coerces only when the value is set or coerced explicitly, so the cap is checked
        // again here whenever the rendered size changes.
        CoerceValue(CornerRadiusProperty);

        base.OnRenderSizeChanged(sizeInfo);
    }

    private static object CornerRadiusCoerceValueCallback(DependencyObject d, object baseValue)
    {
        // The value is left as set unless capping is on for this element and the value is out of
        // range. In that case the value from CapCornerRadius takes effect, while WPF keeps the
        // assigned value as the base for later re-coercion.
        if (d.GetIsCornerRadiusCapped() && baseValue is CornerRadius corner)
        {
            if (!d.IsCornerRadiusWithinRange(corner))
            {
                return d.CapCornerRadius(corner);
            }
        }

        return baseValue;
    }
}
