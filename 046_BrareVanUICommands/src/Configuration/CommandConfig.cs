/*
 * Options for the command factory; DebugLogging is off by default and enables per-execution debug
 * logs.
 */
namespace BrareVan.UI.Commands.Configuration;

public class CommandConfig
{
    public bool DebugLogging { get; set; } = false;
}
