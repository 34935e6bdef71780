using BrareVan.AppHost.Core.Abstract.IO;

namespace BrareVan.AppHost.Core.IO;

/// <summary>
/// Native libraries are looked up only in the version folder, by their name with or without `.dll`.
/// </summary>
internal class NativeLibraryLocator(IIoWrapper ioWrapper, string basePath) : INativeLibraryLocator
{
    public string? FindLibrary(string libraryName)
        => new[] { libraryName, $"{libraryName}.dll" }
            .Select(name => ioWrapper.PathCombine(basePath, name))
            .FirstOrDefault(ioWrapper.PathExists);
}
