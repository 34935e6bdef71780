/*
 * Looks up a native library by name; the result may be null.
 */
namespace BrareVan.AppHost.Core.Abstract.IO;

internal interface INativeLibraryLocator
{
    string? FindLibrary(string libraryName);
}
