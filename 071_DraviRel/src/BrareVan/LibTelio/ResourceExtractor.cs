using System.IO;
using System.Reflection;

namespace BrareVan.LibTelio;

/// <summary>
/// Reads a native library embedded as a manifest resource named "resourceNameInAssembly.dllName".
/// </summary>
public static class ResourceExtractor
{
    public static Stream OpenDllStream(Assembly assembly, string dllName, string resourceNameInAssembly) =>
        assembly.GetManifestResourceStream(resourceNameInAssembly + "." + dllName)
        ?? throw new FileNotFoundException($"Embedded resource {resourceNameInAssembly}.{dllName} not found");

    public static byte[] GetDllBytes(Assembly assembly, string dllName, string resourceNameInAssembly)
    {
        using var stream = assembly.GetManifestResourceStream(resourceNameInAssembly + "." + dllName);
        if (stream == null)
            return Array.Empty<byte>();
        using var ms = new MemoryStream();
        stream.CopyTo(ms);
        return ms.ToArray();
    }
}
