/*
 * Holds the same path, optional arguments and account name as the plain account record, plus a
 * child-inheritance flag. The wrapper converts each record into a native structure before calling
 * NDivertSplitEnable.
 */
namespace BrareVan.Drivers.NDivert.Models;

public readonly struct NDivertPathAccountArgsAndChild
{
    public readonly string Path;
    public readonly string? StartupArgs;
    public readonly string AccountName;
    public readonly bool ProcessChildInherit;

    public NDivertPathAccountArgsAndChild(string path, string? startupArgs, string accountName, bool processChildInherit)
    {
        Path = path;
        StartupArgs = startupArgs;
        AccountName = accountName;
        ProcessChildInherit = processChildInherit;
    }
}
