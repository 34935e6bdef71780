/*
 * The base Button for the library. It adds brushes for the pressed, hovered, disabled and busy
 * states and a corner radius for its template to use. It also adds a busy state that can block
 * clicks. Keyboard handling replaces Button's own: Enter or Space presses the button and clicks at
 * once on key down, and key up releases it. Applying the template attaches
 * PanelPlacementCalculator's tooltip opening and closing handlers. These stay attached until
 * Dispose removes them, so the owner must call Dispose to detach them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using RalsaFen.Controls.Controls.Bars;
using RalsaFen.Controls.Helpers;

namespace RalsaFen.Controls.Controls.Buttons;

[InfoBarControl]
[ControlBarControl]
[CardControl]
public class StandardButton : Button, IDisposable
{
    /// <summary>
    /// All state brushes default to Transparent, so each state draws nothing until a brush is set
    /// or styled.
    /// </summary>
    public static readonly DependencyProperty PressBackgroundColorProperty =
        DependencyProperty.Register(nameof(PressBackgroundColor), typeof(Brush), typeof(StandardButton),
            new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty PressForegroundColorProperty =
        DependencyProperty.Register(nameof(PressForegroundColor), typeof(Brush), typeof(StandardButton),
            new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty HoverBackgroundColorProperty =
        DependencyProperty.Register(nameof(HoverBackgroundColor), typeof(Brush), typeof(StandardButton),
            new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty HoverForegroundColorProperty =
        DependencyProperty.Register(nameof(HoverForegroundColor), typeof(Brush), typeof(StandardButton),
            new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty DisabledBackgroundColorProperty =
        DependencyProperty.Register(nameof(DisabledBackgroundColor), typeof(Brush), typeof(StandardButton),
            new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty DisabledForegroundColorProperty =
        DependencyProperty.Register(nameof(DisabledForegroundColor), typeof(Brush), typeof(StandardButton),
            new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(StandardButton),
            new PropertyMetadata(default(CornerRadius)));

    /// <summary>
    /// While true, OnClick drops clicks unless ExecuteClickWhileBusy is also true.
    /// </summary>
    public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
        nameof(IsBusy), typeof(bool), typeof(StandardButton),
        new PropertyMetadata(false));

    public static readonly DependencyProperty IsBusyForegroundColorProperty =
        DependencyProperty.Register(nameof(IsBusyForegroundColor), typeof(Brush), typeof(StandardButton),
            new PropertyMetadata(Brushes.Transparent));

    /// <summary>
    /// Lets clicks through while the button is busy; false by default, so a busy button ignores
    /// clicks.
    /// </summary>
    public static readonly DependencyProperty ExecuteClickWhileBusyProperty =
        DependencyProperty.Register(nameof(ExecuteClickWhileBusy), typeof(bool), typeof(StandardButton),
            new PropertyMetadata(false));

    /// <summary>
    /// Empty by default; this class only stores the value and does not read it.
    /// </summary>
    public static readonly DependencyProperty AutomationHelpTextWhileBusyProperty =
        DependencyProperty.Register(nameof(AutomationHelpTextWhileBusy), typeof(string), typeof(StandardButton),
            new PropertyMetadata(string.Empty));

    static StandardButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(StandardButton),
            new FrameworkPropertyMetadata(typeof(StandardButton)));
    }

    public bool ExecuteClickWhileBusy
    {
        get => (bool)GetValue(ExecuteClickWhileBusyProperty);
        set => SetValue(ExecuteClickWhileBusyProperty, value);
    }

    public Brush PressBackgroundColor
    {
        get => (Brush)GetValue(PressBackgroundColorProperty);
        set => SetValue(PressBackgroundColorProperty, value);
    }

    public Brush PressForegroundColor
    {
        get => (Brush)GetValue(PressForegroundColorProperty);
        set => SetValue(PressForegroundColorProperty, value);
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

    public Brush IsBusyForegroundColor
    {
        get => (Brush)GetValue(IsBusyForegroundColorProperty);
        set => SetValue(IsBusyForegroundColorProperty, value);
    }

    public bool IsBusy
    {
        get => (bool)GetValue(IsBusyProperty);
        set => SetValue(IsBusyProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public string AutomationHelpTextWhileBusy
    {
        get => (string)GetValue(AutomationHelpTextWhileBusyProperty);
        set => SetValue(AutomationHelpTextWhileBusyProperty, value);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Key.Return and Key.Enter have the same value, so this reacts to Enter and Space. The
        // click fires on key down, not on release, and base handling is skipped, so other keys get
        // none of Button's key handling.
        if (e.Key == Key.Return || e.Key == Key.Space || e.Key == Key.Enter)
        {
            // Marks the button pressed so pressed-state visuals show while the key is held;
            // OnKeyUp clears it.
            IsPressed = true;
            OnClick();
        }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        // Only Enter and Space release the pressed state.
        if (e.Key == Key.Return || e.Key == Key.Space)
            IsPressed = false;
    }

    protected override void OnClick()
    {
        // For example, with IsBusy true and ExecuteClickWhileBusy false, it returns here and
        // neither the Click event nor the Command runs. With both true, the click goes through.
        if (IsBusy && !ExecuteClickWhileBusy)
        {
            return;
        }

        base.OnClick();
    }

    public override void OnApplyTemplate()
    {
        // The handlers are added each time the template is applied; Dispose is the only place that
        // removes them.
        ToolTipOpening += PanelPlacementCalculator.OnToolTipOpening;
        ToolTipClosing += PanelPlacementCalculator.OnToolTipClosing;
        base.OnApplyTemplate();
    }

    public void Dispose()
    {
        // Each removal goes through ActionsUtilities.RunSafe separately, the closing handler first
        // and then the opening one.
        ActionsUtilities.RunSafe(() => ToolTipClosing -= PanelPlacementCalculator.OnToolTipClosing);
        ActionsUtilities.RunSafe(() => ToolTipOpening -= PanelPlacementCalculator.OnToolTipOpening);
    }
}
