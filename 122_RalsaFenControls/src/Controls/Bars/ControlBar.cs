/*
 * Defines an abstract bar that hosts one Control, together with a corner radius and its own
 * automation peer. The Control property has a validate callback. It accepts null or a value whose
 * exact runtime type carries ControlBarControlAttribute. Any other value raises
 * RalsaFenArgumentException naming the rejected type.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Bars.Accessibility;
using RalsaFen.Controls.Exceptions;

namespace RalsaFen.Controls.Controls.Bars;

public abstract class ControlBar : BaseBar
{
    public static readonly DependencyProperty ControlProperty;

    public static readonly DependencyProperty CornerRadiusProperty;

    static ControlBar()
    {
        ControlProperty = DependencyProperty.Register
        (
            nameof(Control),
            typeof(Control),
            typeof(ControlBar),
            new PropertyMetadata(),
            ValidateActionControl
        );

        CornerRadiusProperty = DependencyProperty.Register
        (
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(ControlBar),
            new PropertyMetadata()
        );

        // Points the default style lookup at ControlBar, so a theme style keyed by this type
        // supplies the template.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ControlBar),
            new FrameworkPropertyMetadata(typeof(ControlBar)));
    }

    public Control Control
    {
        get => (Control)GetValue(ControlProperty);
        set => SetValue(ControlProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new ControlBarAutomationPeer(this);
    }

    /// <summary>
    /// GetCustomAttributes is called with inherit false, and the attribute is declared with
    /// Inherited = false, so a subclass of a marked control is rejected unless it carries the
    /// attribute itself. Throwing rather than returning false puts the offending type name into the
    /// error.
    /// </summary>
    private static bool ValidateActionControl(object value)
    {
        if (value == null)
        {
            return true;
        }

        if (value.GetType().GetCustomAttributes(typeof(ControlBarControlAttribute), false).Any())
        {
            return true;
        }

        throw new RalsaFenArgumentException(string.Concat("[", value.GetType().FullName, "] cannot be action bar control"));
    }
}

/// <summary>
/// Marker read by ValidateActionControl; only the exact type it is applied to is accepted.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class ControlBarControlAttribute : Attribute
{
}
