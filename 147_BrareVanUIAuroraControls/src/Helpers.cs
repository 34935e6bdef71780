using System.Windows.Input;
using BrareVan.UI.Aurora.Controls.Exceptions;

namespace BrareVan.UI.Aurora.Controls;

/// <summary>
/// Checks of template parts and arguments that the controls cannot work without.
/// </summary>
public static class Guard
{
    public static void ThrowIfComponentNull<T>(T? component, string componentName)
    {
        if (component is null)
        {
            throw new RalsaFenMandatoryComponentMissingException(componentName, typeof(T));
        }
    }

    public static void ThrowIfArgumentNull(object? argument, string argumentName)
        => ArgumentNullException.ThrowIfNull(argument, argumentName);
}

/// <summary>
/// Runs clean-up and background work whose failure must not break the UI.
/// </summary>
public static class ActionsUtilities
{
    public static void RunSafe(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            System.Diagnostics.Trace.TraceError(e.ToString());
        }
    }

    public static async void RunSafeAsync(Task task)
    {
        try
        {
            await task;
        }
        catch (Exception e)
        {
            System.Diagnostics.Trace.TraceError(e.ToString());
        }
    }
}

/// <summary>
/// The display scaling of the primary screen, from the system DPI (1.0 at 96 DPI).
/// </summary>
public static class DisplayHelper
{
    public static double GetWindowsDisplayScaling()
        => Application.Current?.MainWindow is { } window ? VisualTreeHelper.GetDpi(window).DpiScaleX : 1.0;
}

/// <summary>
/// Runs an ICommandSource's command the way WPF buttons do: routed commands on the CommandTarget
/// (or the source itself), others directly.
/// </summary>
public static class CommandSourceExtensions
{
    public static bool CanExecuteCommandSource(this ICommandSource source)
        => source.Command switch
        {
            null => false,
            RoutedCommand routed => routed.CanExecute(source.CommandParameter, source.CommandTarget ?? source as IInputElement),
            var command => command.CanExecute(source.CommandParameter)
        };

    public static void ExecuteCommandSource(this ICommandSource source)
    {
        if (!source.CanExecuteCommandSource())
        {
            return;
        }

        if (source.Command is RoutedCommand routed)
        {
            routed.Execute(source.CommandParameter, source.CommandTarget ?? source as IInputElement);
        }
        else
        {
            source.Command.Execute(source.CommandParameter);
        }
    }
}
