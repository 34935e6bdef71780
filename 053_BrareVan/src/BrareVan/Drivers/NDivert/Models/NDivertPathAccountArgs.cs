/*
 * An immutable executable path with optional startup arguments and an account name, which the
 * wrapper converts into native structures for its split and rebind calls.
 */
namespace BrareVan.Drivers.NDivert.Models;

public readonly struct NDivertPathAccountArgs
{
    public readonly string Path;
    public readonly string? StartupArgs;
    public readonly string AccountName;

    public NDivertPathAccountArgs(string path, string? startupArgs, string accountName)
    {
        Path = path;
        StartupArgs = startupArgs;
        AccountName = accountName;
    }
}
