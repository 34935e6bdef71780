/*
 * A switch-style check box that keeps a State value and the inherited IsChecked in step in both
 * directions and drives visual states named after State. A click goes through OnToggle to State;
 * the State callback writes IsChecked and moves the visual state, while a flag stops the resulting
 * Checked or Unchecked handler from writing State back. The first visual state is applied through
 * the dispatcher after the template, and corner radius values are capped by coercion.
 */
using System;
using System.Windows;
using BrareVan.UI.Aurora.Controls.Controls.Checkboxes.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Checkboxes;

public sealed class Toggle : System.Windows.Controls.CheckBox, ICornerRadius
{
    #region Dependency properties

    public static readonly DependencyProperty StateProperty =
        DependencyProperty.Register(nameof(State),
                                    typeof(ToggleState),
                                    typeof(Toggle),
                                    new PropertyMetadata(ToggleState.Off, OnStateChanged));

    /// <summary>
    /// When false, OnToggle returns early, so a click leaves State and IsChecked unchanged.
    /// </summary>
    public static readonly DependencyProperty CanToggleProperty =
        DependencyProperty.Register(nameof(CanToggle),
                                    typeof(bool),
                                    typeof(Toggle),
                                    new PropertyMetadata(true));

    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register(nameof(CornerRadius),
                                    typeof(CornerRadius),
                                    typeof(Toggle),
                                    new PropertyMetadata(default(CornerRadius),
                                                         (_, _) => { },
                                                         CornerRadiusCoerceValueCallback));
    #endregion

    static Toggle()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Toggle), new FrameworkPropertyMetadata(typeof(Toggle)));
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public ToggleState State
    {
        get => (ToggleState)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    public bool CanToggle
    {
        get => (bool)GetValue(CanToggleProperty);
        set => SetValue(CanToggleProperty, value);
    }

    // Indicates whether the value of IsChecked and State was set remotely
    private bool _isChangingState;
    /// <summary>
    /// False from a template change until the deferred update in OnApplyTemplate has run; while
    /// false, visual states change without transitions.
    /// </summary>
    private bool _isTemplateReady;

    protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
    {
        return new Accessibility.ToggleButtonAutomationPeer(this);
    }

    /// <summary>
    /// If IsChecked was set from outside, State follows; if OnStateChanged set it, SetStateSafely
    /// ignores the call.
    /// </summary>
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

    /// <summary>
    /// IsChecked becoming null flips State instead: Off becomes On, and the State callback then
    /// sets IsChecked to true, so the control stays two-state.
    /// </summary>
    protected override void OnIndeterminate(RoutedEventArgs e)
    {
        base.OnIndeterminate(e);
        SetStateSafely(GetNextState());
    }

    /// <summary>
    /// Replaces the base check cycle: only State is written, and IsChecked follows through
    /// OnStateChanged.
    /// </summary>
    protected override void OnToggle()
    {
        if (CanToggle == false)
        {
            return;
        }

        SetStateSafely(GetNextState());
    }

    private void SetStateSafely(ToggleState state)
    {
        if (_isChangingState)
        {
            return;
        }

        SetCurrentValue(StateProperty, state);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Queued at DataBind priority, so it runs after this call returns; after a template change
        // the flag is still false here, so the initial state shows without transitions.
        Dispatcher.BeginInvoke(() =>
        {
            UpdateStates();
            _isTemplateReady = true;
        }, System.Windows.Threading.DispatcherPriority.DataBind);
    }

    protected override void OnTemplateChanged(System.Windows.Controls.ControlTemplate oldTemplate, System.Windows.Controls.ControlTemplate newTemplate)
    {
        _isTemplateReady = false;
        base.OnTemplateChanged(oldTemplate, newTemplate);
    }

    private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        Toggle toggle = (Toggle)d;

        // Writing IsChecked below raises OnChecked or OnUnchecked, which would write State again;
        // finally clears the flag even if a step throws.
        if (toggle._isChangingState)
        {
            return;
        }

        try
        {
            toggle._isChangingState = true;

            toggle.SetCurrentValue(IsCheckedProperty, toggle.GetIsCheckedFromState());

            toggle.UpdateStates();
        }
        finally
        {
            toggle._isChangingState = false;
        }
    }

    private ToggleState GetNextState()
    {
        return State switch
        {
            ToggleState.Off => ToggleState.On,
            ToggleState.On => ToggleState.Off,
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
        // Transitions play only once the control is initialized, visible and past the deferred
        // template update; the state name comes from State.ToString(), such as Off or On.
        var useTransitions = IsInitialized && IsVisible && _isTemplateReady;
        VisualStateManager.GoToState(this, State.ToString(), useTransitions);
    }

    private static object? CornerRadiusCoerceValueCallback(DependencyObject d, object? baseValue)
    {
        // Only a CornerRadius that is out of range, with capping enabled on this element, is
        // replaced by the capped value; any other value passes through.
        if (d.GetIsCornerRadiusCapped() && baseValue is CornerRadius cornerRadiusValue)
        {
            if (!d.IsCornerRadiusWithinRange(cornerRadiusValue))
            {
                return d.CapCornerRadius(cornerRadiusValue);
            }
        }

        return baseValue;
    }
}
