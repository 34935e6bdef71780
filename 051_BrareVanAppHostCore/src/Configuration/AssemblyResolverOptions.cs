using BrareVan.AppHost.Core.Abstract.IO;

namespace BrareVan.AppHost.Core.Configuration;

internal readonly record struct AssemblyResolverOptions(
    IAssemblyLocator AssemblyLocator,
    INativeLibraryLocator NativeLibraryLocator);
