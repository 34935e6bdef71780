// Stands in for WPF's System.Windows.Input.CommandManager, which net10.0 lacks: only the event the linked commands hook.
namespace System.Windows.Input;

internal static class CommandManager
{
    public static event EventHandler? RequerySuggested;
}
