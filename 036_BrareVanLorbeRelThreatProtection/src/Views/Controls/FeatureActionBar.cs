/*
 * Exposes a feature's title, subtext, icon, on/off state, async command and an automation id for
 * its toggle as dependency properties so that each can be set or bound from markup. The class has
 * no logic of its own. Every value is read and written only through the WPF property system, and
 * whatever visual content shows these values decides how they are used.
 */
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Controls;

public class FeatureActionBar : UserControl
{
    /// <summary>
    /// Title and subtext both default to null, so nothing is shown for them until a value is set or
    /// bound.
    /// </summary>
    public static readonly DependencyProperty FeatureTitleProperty =
        DependencyProperty.Register("FeatureTitle", typeof(string), typeof(FeatureActionBar), new PropertyMetadata                               (null)
);

    public static readonly DependencyProperty FeatureSubtextProperty =
        DependencyProperty.Register("FeatureSubtext", typeof(string), typeof(FeatureActionBar), new PropertyMetadata                                 (null)
);

    /// <summary>
    /// Defaults to the virus (bug) icon when no icon type is bound.
    /// </summary>
    public static readonly DependencyProperty IconTypeProperty =
        DependencyProperty.Register("IconType", typeof(IconTypes), typeof (FeatureActionBar), new PropertyMetadata      (IconTypes.SystemVirus24)
);

    /// <summary>
    /// Until a state is set, the bar reads FeatureDisabled, so an unbound bar looks like a
    /// switched-off feature.
    /// </summary>
    public static readonly DependencyProperty StateProperty =
        DependencyProperty.Register("State", typeof(ThreatProtectionFeatureState), typeof(FeatureActionBar), new PropertyMetadata                               (ThreatProtectionFeatureState.FeatureDisabled)
);

    /// <summary>
    /// The property is typed as IAsyncRelayCommand, so a binding can supply only that interface or
    /// null, not a plain ICommand.
    /// </summary>
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register("Command", typeof(IAsyncRelayCommand), typeof(FeatureActionBar), new PropertyMetadata                               (null)
);

    /// <summary>
    /// This class only stores the automation id; nothing here applies it to a control.
    /// </summary>
    public static readonly DependencyProperty TogglerAutomationIdProperty =
        DependencyProperty.Register("TogglerAutomationId", typeof(string), typeof(FeatureActionBar), new PropertyMetadata                               (null)
);

    /// <summary>
    /// WPF bindings and markup call SetValue and GetValue directly and skip these wrappers, so any
    /// logic added to a getter or setter would not run for bound values.
    /// </summary>
    public string TogglerAutomationId
    {
        get => (string)GetValue(TogglerAutomationIdProperty);
        set => SetValue(TogglerAutomationIdProperty, value);
    }

    public IAsyncRelayCommand Command
    {
        get => (IAsyncRelayCommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public ThreatProtectionFeatureState State
    {
        get => (ThreatProtectionFeatureState)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    public string FeatureTitle
    {
        get => (string)GetValue(FeatureTitleProperty);
        set => SetValue(FeatureTitleProperty, value);
    }

    public string FeatureSubtext
    {
        get => (string)GetValue(FeatureSubtextProperty);
        set => SetValue(FeatureSubtextProperty, value);
    }

    public IconTypes IconType
    {
        get => (IconTypes) GetValue(IconTypeProperty);
        set => SetValue(IconTypeProperty, value);
    }
}
