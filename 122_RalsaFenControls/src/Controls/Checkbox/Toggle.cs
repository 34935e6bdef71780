/*
 * A checkbox whose four-value State (Off, TogglingOn, On, TogglingOff) selects its visual state
 * and is kept in step with IsChecked. A click goes through OnToggle, which moves State on by one
 * step through GetNextState. OnStateChanged then writes the matching IsChecked value. The base
 * class's Checked, Unchecked and Indeterminate callbacks feed the other way, from IsChecked back
 * into State. The _isChangingState flag stops these two directions from driving each other in a
 * loop. UpdateStates moves the template to the visual state named after State, and it animates
 * only after the template's deferred setup has run.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RalsaFen.Controls.Controls.Bars;
using RalsaFen.Controls.Controls.Buttons.Accessibility;

namespace RalsaFen.Controls.Controls.Checkbox;

[ControlBarControl]
#nullable disable
public sealed class Toggle : System.Windows.Controls.CheckBox
{
    /// <summary>
    /// State is the value that counts; changing it rewrites IsChecked through OnStateChanged. It
    /// defaults to Off.
    /// </summary>
    public static readonly DependencyProperty StateProperty =
        DependencyProperty.Register(
            nameof(State),
            typeof(ToggleState),
            typeof(Toggle),
            new PropertyMetadata(ToggleState.Off, OnStateChanged));

    /// <summary>
    /// ShowLabels and the four label properties are only stored; nothing in this class reads them.
    /// Each label defaults to its enum member's name, for example "TogglingOn".
    /// </summary>
    public static readonly DependencyProperty ShowLabelsProperty =
        DependencyProperty.Register(
            nameof(ShowLabels),
            typeof(bool),
            typeof(Toggle),
            new PropertyMetadata(false));

    public static readonly DependencyProperty OnLabelProperty =
        DependencyProperty.Register(
            nameof(OnLabel),
            typeof(string),
            typeof(Toggle),
            new PropertyMetadata(ToggleState.On.ToString()));

    public static readonly DependencyProperty OffLabelProperty =
        DependencyProperty.Register(
            nameof(OffLabel),
            typeof(string),
            typeof(Toggle),
            new PropertyMetadata(ToggleState.Off.ToString()));

    public static readonly DependencyProperty TogglingOnLabelProperty =
        DependencyProperty.Register(
            nameof(TogglingOnLabel),
            typeof(string),
            typeof(Toggle),
            new PropertyMetadata(ToggleState.TogglingOn.ToString()));

    public static readonly DependencyProperty TogglingOffLabelProperty =
        DependencyProperty.Register(
            nameof(TogglingOffLabel),
            typeof(string),
            typeof(Toggle),
            new PropertyMetadata(ToggleState.TogglingOff.ToString()));

    /// <summary>
    /// When false, OnToggle returns early so clicks leave State unchanged; setting State or
    /// IsChecked in code still works.
    /// </summary>
    public static readonly DependencyProperty CanToggleProperty =
        DependencyProperty.Register(
            nameof(CanToggle),
            typeof(bool),
            typeof(Toggle),
            new PropertyMetadata(true));

    /// <summary>
    /// True only while OnStateChanged writes IsChecked, so the callbacks that write raises don't
    /// set State again.
    /// </summary>
    private bool _isChangingState;
    /// <summary>
    /// False from a template change until the deferred update after OnApplyTemplate; while false,
    /// UpdateStates jumps without transitions.
    /// </summary>
    private bool _isTemplateReady;

    static Toggle()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Toggle), new FrameworkPropertyMetadata(typeof(Toggle)));
    }

    public ToggleState State
    {
        get => (ToggleState)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    public bool ShowLabels
    {
        get => (bool)GetValue(ShowLabelsProperty);
        set => SetValue(ShowLabelsProperty, value);
    }

    public string OnLabel
    {
        get => (string)GetValue(OnLabelProperty);
        set => SetValue(OnLabelProperty, value);
    }

    public string TogglingOffLabel
    {
        get => (string)GetValue(TogglingOffLabelProperty);
        set => SetValue(TogglingOffLabelProperty, value);
    }

    public string TogglingOnLabel
    {
        get => (string)GetValue(TogglingOnLabelProperty);
        set => SetValue(TogglingOnLabelProperty, value);
    }

    public string OffLabel
    {
        get => (string)GetValue(OffLabelProperty);
        set => SetValue(OffLabelProperty, value);
    }

    public bool CanToggle
    {
        get => (bool)GetValue(CanToggleProperty);
        set => SetValue(CanToggleProperty, value);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new Buttons.Accessibility.ToggleButtonAutomationPeer(this);
    }

    protected override void OnChecked(RoutedEventArgs e)
    {
        base.OnChecked(e);

        SetStateSafely(ToggleState.On);
    }

    protected override void OnUnchecked(RoutedEventArgs e)
    {
        base.OnUnchecked(e);

        SetStateSafely(ToggleState.Off);
    }

    protected override void OnIndeterminate(RoutedEventArgs e)
    {
        base.OnIndeterminate(e);

        // Indeterminate maps to the step after the current State, not to a fixed value: from Off
        // with IsThreeState it becomes TogglingOn.
        SetStateSafely(GetNextState());
    }

    protected override void OnToggle()
    {
        // base.OnToggle is never called on either path, so a click changes IsChecked only through
        // State and OnStateChanged.
        if (!CanToggle)
        {
            return;
        }

        SetStateSafely(GetNextState());
    }

    private void SetStateSafely(ToggleState state)
    {
        // Skipped while OnStateChanged is syncing IsChecked, since State already holds the value
        // that caused the callback.
        if (_isChangingState)
        {
            return;
        }

        // SetCurrentValue changes the effective value without replacing a binding on State.
        SetCurrentValue(StateProperty, state);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Deferred to DataBind priority so the new template's bindings settle first. The first
        // state change after a template swap snaps because _isTemplateReady is still false then.
        Dispatcher.BeginInvoke(
            () =>
            {
                UpdateStates();
                _isTemplateReady = true;
            },
            System.Windows.Threading.DispatcherPriority.DataBind);
    }

    protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
    {
        // Cleared before the new template is applied, so state changes snap rather than animate
        // until the deferred update runs.
        _isTemplateReady = false;

        base.OnTemplateChanged(oldTemplate, newTemplate);
    }

    private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var toggle = (Toggle)d;

        if (toggle._isChangingState)
        {
            return;
        }

        try
        {
            toggle._isChangingState = true;

            // Off gives false, On gives true, and either toggling state gives null. The Checked,
            // Unchecked or Indeterminate callback this raises returns early because the flag is
            // set.
            toggle.SetCurrentValue(IsCheckedProperty, toggle.GetIsCheckedFromState());
            toggle.UpdateStates();
        }
        finally
        {
            // Reset in finally so an exception during the visual-state change can't leave the
            // control ignoring all later check callbacks.
            toggle._isChangingState = false;
        }
    }

    /// <summary>
    /// With IsThreeState the cycle is Off, TogglingOn, On, TogglingOff and back to Off; without it,
    /// State flips between Off and On. An undefined enum value throws.
    /// </summary>
    private ToggleState GetNextState()
    {
        return State switch
        {
            ToggleState.Off => IsThreeState ? ToggleState.TogglingOn : ToggleState.On,
            ToggleState.TogglingOn => ToggleState.On,
            ToggleState.On => IsThreeState ? ToggleState.TogglingOff : ToggleState.Off,
            ToggleState.TogglingOff => ToggleState.Off,
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    private bool? GetIsCheckedFromState()
    {
        return State switch
        {
            ToggleState.Off => false,
            ToggleState.On => true,
            _ => null
        };
    }

    private void UpdateStates()
    {
        // Transitions play only when the control is initialized, visible and its template is
        // ready; otherwise the state is set instantly.
        var useTransitions = IsInitialized && IsVisible && _isTemplateReady;

        // The template's visual state names must match the enum member names exactly.
        VisualStateManager.GoToState(this, State.ToString(), useTransitions);
    }
}
