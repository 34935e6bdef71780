using System.Windows;
using System.Windows.Input;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Behaviors;

/// <summary>
/// Runs the attached command
/// when user presses keyboard Enter or Space keys.
/// </summary>
public static class ActivateCommandBehavior
{
    /// <summary>
    /// Defines the Command attached property.
    /// </summary>
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(ActivateCommandBehavior), new(null, OnActivateChanged));

    /// <summary>
    /// Defines the CommandParameter attached property.
    /// </summary>
    public static readonly DependencyProperty CommandParameterProperty =
        DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(ActivateCommandBehavior), new(null, OnActivateChanged));

    /// <summary>
    /// Gets the attached command property.
    /// </summary>
    /// <param name="element">The element.</param>
    public static ICommand GetCommand(DependencyObject element)
    {
        return (ICommand)element.GetValue(CommandProperty);
    }

    /// <summary>
    /// Sets the attached command property.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="value">The command.</param>
    public static void SetCommand(DependencyObject element, ICommand value) => element.SetValue(CommandProperty, value);

    /// <summary>
    /// Gets the command parameter attached property.
    /// </summary>
    /// <param name="element">The element.</param>
    public static object GetCommandParameter(DependencyObject element) => element.GetValue(CommandParameterProperty);

    /// <summary>
    /// Sets the command parameter attached property.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="value">The command parameter value.</param>
    public static void SetCommandParameter(DependencyObject element, object value) => element.SetValue(CommandParameterProperty, value);

    /// <summary>
    /// Handles <see cref="CommandProperty"/> and <see cref="CommandParameterProperty"/> changed events.
    /// </summary>
    /// <param name="dependencyObject">The source of the event.</param>
    /// <param name="e">The instance containing the event data.</param>
    private static void OnActivateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        // Input bindings exist only on UIElement, so other dependency objects are silently
        // ignored.
        if (dependencyObject is not UIElement element)
        {
            return;
        }

        // Iterating backwards keeps the indexes valid while removing. Only bindings this behavior
        // added are removed, so any other key bindings on the element stay.
        for (var i = element.InputBindings.Count - 1; i >= 0; i--)
        {
            if (element.InputBindings[i] is ActivateKeyBinding)
            {
                element.InputBindings.RemoveAt(i);
            }
        }

        // The handler fires for both the command and the parameter. It reads both current values,
        // so after either one changes the bindings are rebuilt with the latest pair.
        var command = GetCommand(element);

        // Clearing the command leaves the element with no activation bindings.
        if (command is null)
        {
            return;
        }

        var commandParameter = GetCommandParameter(element);

        // Both keys share one command and one parameter; the parameter is captured now, so the
        // bindings are rebuilt whenever it changes.
        element.InputBindings.Add(new ActivateKeyBinding { Command = command, CommandParameter = commandParameter, Key = Key.Enter });
        element.InputBindings.Add(new ActivateKeyBinding { Command = command, CommandParameter = commandParameter, Key = Key.Space });
    }

    /// <summary>
    /// Defines an activation key binding.
    /// </summary>
    private sealed class ActivateKeyBinding : KeyBinding
    {
    }
}
