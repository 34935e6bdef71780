using uniffi.vinis;

namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Provides information about the resource usage of the PDP library.
/// </summary>
public static class PdpLibraryResourceUsageProvider
{
    /// <summary>
    /// Retrieves the memory usage of the PDP library.
    /// </summary>
    /// <returns>The memory usage of the PDP library in bytes.</returns>
    public static ulong GetMemoryUsage()
    {
        // Reports the native library's own count in bytes, not the managed heap.
        return VinisMethods.GetMemoryUsage();
    }
}
