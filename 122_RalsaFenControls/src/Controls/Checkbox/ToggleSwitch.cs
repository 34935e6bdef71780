/*
 * A checkbox drawn as a sliding switch that tells its template about changes through bubbling
 * routed events, not visual states. Hover, press, release and leave raise events only when the
 * switch counts as checked, and Loaded raises one for an initial checked or indeterminate value.
 * LastStableState keeps the last definite checked value, and CheckDirection, derived from it,
 * records which way an indeterminate phase is heading. The check callbacks do nothing until the
 * template part named "slider" has been found and initialized. OnToggle and OnKeyDown change how
 * clicks and keys reach the base toggle logic.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using RalsaFen.Controls.Controls.Bars;
using RalsaFen.Controls.Controls.Buttons.Accessibility;

namespace RalsaFen.Controls.Controls.Checkbox;

[ControlBarControl]
public class ToggleSwitch : System.Windows.Controls.CheckBox
{
    /// <summary>
    /// Internal events raised only by this class; each bubbles up from the switch so the template
    /// or a parent can react.
    /// </summary>
    internal static readonly RoutedEvent ExitCheckedSliderPressedEvent =
        EventManager.RegisterRoutedEvent(nameof(ExitCheckedSliderPressed), RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(ToggleSwitch));

    internal static readonly RoutedEvent ExitCheckedSliderHoverEvent =
        EventManager.RegisterRoutedEvent(nameof(ExitCheckedSliderHover), RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(ToggleSwitch));

    internal static readonly RoutedEvent EnterCheckedHoverEvent =
        EventManager.RegisterRoutedEvent(nameof(EnterCheckedHover), RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(ToggleSwitch));

    internal static readonly RoutedEvent EnterCheckedPressedEvent =
        EventManager.RegisterRoutedEvent(nameof(EnterCheckedPressed), RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(ToggleSwitch));

    internal static readonly RoutedEvent LoadCheckedStateEvent =
        EventManager.RegisterRoutedEvent(nameof(LoadCheckedState), RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(ToggleSwitch));

    internal static readonly RoutedEvent LoadIndeterminateStateEvent =
        EventManager.RegisterRoutedEvent(nameof(LoadIndeterminateState), RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(ToggleSwitch));

    /// <summary>
    /// Internal brushes with no default value; nothing in this class reads them.
    /// </summary>
    internal static readonly DependencyProperty SliderBrushProperty =
        DependencyProperty.Register(nameof(SliderBrush), typeof(Brush), typeof(ToggleSwitch),
            new PropertyMetadata(null));

    internal static readonly DependencyProperty LoaderBrushProperty =
        DependencyProperty.Register(nameof(LoaderBrush), typeof(Brush), typeof(ToggleSwitch),
            new PropertyMetadata(null));

    /// <summary>
    /// Stable while IsChecked is true or false; set to ToCheck or ToUnCheck when the switch becomes
    /// indeterminate.
    /// </summary>
    internal static readonly DependencyProperty CheckDirectionProperty =
        DependencyProperty.Register(nameof(CheckDirection), typeof(CheckDirection), typeof(ToggleSwitch),
            new PropertyMetadata(global::RalsaFen.Controls.Controls.Checkbox.CheckDirection.Stable));

    /// <summary>
    /// The last non-indeterminate IsChecked value. It decides CheckDirection during an
    /// indeterminate phase and gates the checked hover and press events.
    /// </summary>
    internal static readonly DependencyProperty LastStableStateProperty =
        DependencyProperty.Register(
            nameof(LastStableState), typeof(bool), typeof(ToggleSwitch),
            new PropertyMetadata(false));

    public static readonly DependencyProperty OnLabelProperty =
        DependencyProperty.Register(
            nameof(OnLabel), typeof(string), typeof(ToggleSwitch),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty OffLabelProperty =
        DependencyProperty.Register(
            nameof(OffLabel), typeof(string), typeof(ToggleSwitch),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty CheckboxLabelVisibilityProperty =
        DependencyProperty.Register(
            nameof(CheckboxLabelVisibility), typeof(Visibility), typeof(ToggleSwitch),
            new PropertyMetadata(Visibility.Hidden));

    private const string SliderName = "slider";

    /// <summary>
    /// Null until OnApplyTemplate finds the part; the check callbacks return early while it is
    /// missing or not yet initialized.
    /// </summary>
    private Border _slider;

    static ToggleSwitch()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleSwitch),
            new FrameworkPropertyMetadata((object)null));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new Buttons.Accessibility.ToggleButtonAutomationPeer(this);
    }

    internal event RoutedEventHandler ExitCheckedSliderPressed
    {
        add { AddHandler(ExitCheckedSliderPressedEvent, value); }
        remove { RemoveHandler(ExitCheckedSliderPressedEvent, value); }
    }

    internal event RoutedEventHandler ExitCheckedSliderHover
    {
        add { AddHandler(ExitCheckedSliderHoverEvent, value); }
        remove { RemoveHandler(ExitCheckedSliderHoverEvent, value); }
    }

    internal event RoutedEventHandler EnterCheckedHover
    {
        add { AddHandler(EnterCheckedHoverEvent, value); }
        remove { RemoveHandler(EnterCheckedHoverEvent, value); }
    }

    internal event RoutedEventHandler EnterCheckedPressed
    {
        add { AddHandler(EnterCheckedPressedEvent, value); }
        remove { RemoveHandler(EnterCheckedPressedEvent, value); }
    }

    internal event RoutedEventHandler LoadCheckedState
    {
        add { AddHandler(LoadCheckedStateEvent, value); }
        remove { RemoveHandler(LoadCheckedStateEvent, value); }
    }

    internal event RoutedEventHandler LoadIndeterminateState
    {
        add { AddHandler(LoadIndeterminateStateEvent, value); }
        remove { RemoveHandler(LoadIndeterminateStateEvent, value); }
    }

    internal CheckDirection CheckDirection
    {
        get => (CheckDirection)GetValue(CheckDirectionProperty);
        set => SetValue(CheckDirectionProperty, value);
    }

    internal bool LastStableState
    {
        get => (bool)GetValue(LastStableStateProperty);
        set => SetValue(LastStableStateProperty, value);
    }

    internal Brush SliderBrush
    {
        get => (Brush)GetValue(SliderBrushProperty);
        set => SetValue(SliderBrushProperty, value);
    }

    internal Brush LoaderBrush
    {
        get => (Brush)GetValue(LoaderBrushProperty);
        set => SetValue(LoaderBrushProperty, value);
    }

    public string OnLabel
    {
        get => (string)GetValue(OnLabelProperty);
        set => SetValue(OnLabelProperty, value);
    }

    public string OffLabel
    {
        get => (string)GetValue(OffLabelProperty);
        set => SetValue(OffLabelProperty, value);
    }

    public Visibility CheckboxLabelVisibility
    {
        get => (Visibility)GetValue(CheckboxLabelVisibilityProperty);
        set => SetValue(CheckboxLabelVisibilityProperty, value);
    }

    public ToggleSwitch()
    {
        // Runs on each Loaded event, so the initial-state events can fire again after the control
        // is reloaded.
        Loaded += OnLoaded;
    }

    public override void OnApplyTemplate()
    {
        // The base applies the template first; the "as" cast leaves _slider null if the part is
        // missing or isn't a Border.
        base.OnApplyTemplate();

        // Get slider
        _slider = Template.FindName(SliderName, this) as Border;
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
        base.OnMouseEnter(e);

        AttemptEnterCheckedHoverState();
    }

    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseLeftButtonDown(e);

        // The preview handler fires before the base button handles the press.
        AttemptEnterCheckPressedState();
    }

    protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseUp(e);

        // Exit events fire only when checked; an unchecked or indeterminate switch raises none.
        if (IsChecked == true)
        {
            RaiseEvent(new RoutedEventArgs(ExitCheckedSliderPressedEvent));
        }
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
        base.OnMouseLeave(e);

        if (IsChecked == true)
        {
            RaiseEvent(new RoutedEventArgs(ExitCheckedSliderHoverEvent));
        }
    }

    protected override void OnIndeterminate(RoutedEventArgs e)
    {
        // Before the slider is ready, the event is marked handled and the base call is skipped, so
        // no Indeterminate event is raised, although IsChecked has already changed.
        if (_slider?.IsInitialized != true)
        {
            e.Handled = true;
            return;
        }

        if (!IsThreeState)
        {
            // A switch that isn't three-state never stays indeterminate: this assignment raises
            // Unchecked and runs OnUnchecked.
            IsChecked = false;
            return;
        }

        // Coming from checked (LastStableState true) the direction is ToCheck; coming from
        // unchecked it is ToUnCheck.
        CheckDirection = LastStableState ? CheckDirection.ToCheck : CheckDirection.ToUnCheck;

        base.OnIndeterminate(e);

        AttemptEnterCheckedState();
    }

    protected override void OnChecked(RoutedEventArgs e)
    {
        if (_slider?.IsInitialized != true)
        {
            e.Handled = true;
            return;
        }

        ApplyTemplate();

        // A definite value becomes the new LastStableState and resets the direction to Stable.
        LastStableState = true;
        CheckDirection = CheckDirection.Stable;
        base.OnChecked(e);

        AttemptEnterCheckedState();
    }

    protected override void OnUnchecked(RoutedEventArgs e)
    {
        if (_slider?.IsInitialized != true)
        {
            e.Handled = true;
            return;
        }

        LastStableState = false;
        CheckDirection = CheckDirection.Stable;
        base.OnUnchecked(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Enter toggles directly through OnClick. Space is only marked handled. The base handler
        // still runs for both keys, with Handled already set.
        if (e.Key == Key.Enter)
        {
            e.Handled = true;
            OnClick();
        }
        else if (e.Key == Key.Space)
        {
            e.Handled = true;
        }

        base.OnKeyDown(e);
    }

    /// <summary>
    /// When IsChecked is bound without a way to write back, for example OneWay, a three-state click
    /// changes nothing and the source decides the value; a TwoWay, Default or OneWayToSource binding,
    /// or no binding, toggles as usual.
    /// </summary>
    protected override void OnToggle()
    {
        var bindingExpression = GetBindingExpression(IsCheckedProperty);

        // With IsThreeState false a click toggles even under a OneWay binding; only a three-state
        // switch bound without write-back skips the toggle.
        if (bindingExpression == null
            || !IsThreeState
            || bindingExpression.ParentBinding.Mode == BindingMode.OneWayToSource
            || bindingExpression.ParentBinding.Mode == BindingMode.TwoWay
            || bindingExpression.ParentBinding.Mode == BindingMode.Default)
        {
            base.OnToggle();
        }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // A switch that isn't visible skips initial-state setup entirely on this Loaded event.
        if (!IsVisible)
        {
            return;
        }

        // OnChecked may have returned before the slider existed, so an initial true value has to
        // be recorded here.
        if (IsChecked == true
            && !LastStableState)
        {
            LastStableState = true;
        }

        // A false value raises nothing. A null value also derives CheckDirection from
        // LastStableState, in the same way as OnIndeterminate.
        switch (IsChecked)
        {
            case true:
                RaiseEvent(new RoutedEventArgs(LoadCheckedStateEvent));
                break;
            case null:
                RaiseEvent(new RoutedEventArgs(LoadIndeterminateStateEvent));
                CheckDirection = LastStableState ? CheckDirection.ToCheck : CheckDirection.ToUnCheck;
                break;
        }
    }

    private void AttemptEnterCheckedHoverState()
    {
        // The checked hover and press events depend on LastStableState, not on IsChecked, so they
        // also fire while indeterminate after a checked state.
        if (LastStableState)
        {
            RaiseEvent(new RoutedEventArgs(EnterCheckedHoverEvent));
        }
    }

    private void AttemptEnterCheckPressedState()
    {
        if (LastStableState)
        {
            RaiseEvent(new RoutedEventArgs(EnterCheckedPressedEvent));
        }
    }

    /// <summary>
    /// After a state change, the hover and press events are raised again if the pointer is still
    /// over the switch or still pressing it, so the template shows the new state at once.
    /// </summary>
    private void AttemptEnterCheckedState()
    {
        if (IsMouseOver)
        {
            AttemptEnterCheckedHoverState();
        }

        if (IsPressed)
        {
            AttemptEnterCheckPressedState();
        }
    }
}
