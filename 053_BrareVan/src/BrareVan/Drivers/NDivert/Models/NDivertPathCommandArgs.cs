/*
 * An immutable executable path with optional startup arguments, converted by the wrapper into
 * native form for its split and rebind calls.
 */
namespace BrareVan.Drivers.NDivert.Models;

public readonly struct NDivertPathCommandArgs
{
    public readonly string Path;
    public readonly string? StartupArgs;

    public NDivertPathCommandArgs(string path, string? startupArgs)
    {
        Path = path;
        StartupArgs = startupArgs;
    }
}
