using System.Reflection;
using BrareVan.AppHost.Core.Abstract.IO;

namespace BrareVan.AppHost.Core.IO;

/// <summary>
/// Managed assemblies are looked up only in the version folder, as `Name.dll`.
/// </summary>
internal class AssemblyLocator(IIoWrapper ioWrapper, string basePath) : IAssemblyLocator
{
    public string FindAssembly(AssemblyName assemblyName)
    {
        var path = ioWrapper.PathCombine(basePath, $"{assemblyName.Name}.dll");
        return ioWrapper.PathExists(path)
            ? path
            : throw new FileNotFoundException($"Assembly `{assemblyName.Name}` not found in `{basePath}`.", path);
    }
}
