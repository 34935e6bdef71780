/*
 * Read-only struct carrying a single base path set at construction.
 */
namespace BrareVan.AppHost.Core.Configuration;

internal readonly struct NativeLibraryLocatorOptions
{
    public NativeLibraryLocatorOptions(string basePath)
    {
        BasePath = basePath;
    }

    public string BasePath { get; }
}
