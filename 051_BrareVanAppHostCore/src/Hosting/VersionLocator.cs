using BrareVan.AppHost.Core.Abstract.Hosting;
using BrareVan.AppHost.Core.Abstract.IO;
using BrareVan.AppHost.Core.Exceptions;

namespace BrareVan.AppHost.Core.Hosting;

/// <summary>
/// `--version X` picks the folder X under the root (the pair is removed from the arguments);
/// without it the highest version-named folder is taken.
/// </summary>
internal class VersionLocator(IIoWrapper ioWrapper, string rootPath) : IVersionLocator
{
    private const string VersionArgument = "--version";

    public string RootPath => rootPath;

    public string LocateVersion(string[] arguments, out string[] modifiedArguments)
    {
        var index = Array.IndexOf(arguments, VersionArgument);
        if (index >= 0 && index + 1 < arguments.Length)
        {
            modifiedArguments = [.. arguments[..index], .. arguments[(index + 2)..]];
            return arguments[index + 1];
        }

        modifiedArguments = arguments;
        var versions = ioWrapper.PathExists(rootPath) ? ioWrapper.GetDirectories(rootPath, "*") : [];
        return versions
            .Select(path => ioWrapper.GetFileName(path))
            .Where(name => Version.TryParse(name, out _))
            .MaxBy(Version.Parse)
            ?? throw new BasePathNotFoundException($"No version folder found under `{rootPath}`.");
    }
}
