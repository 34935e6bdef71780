/*
 * Locates a version string from arguments, also outputting modified arguments.
 */
namespace BrareVan.AppHost.Core.Abstract.Hosting;

internal interface IVersionLocator
{
    string RootPath { get; }

    string LocateVersion(string[] arguments, out string[] modifiedArguments);
}
