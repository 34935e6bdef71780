/*
 * Retrieves memory information; Get is marked obsolete in favour of GetMemoryInfo or
 * GetMemoryInfoLite.
 */
using System;
namespace BrareVan.Liberation.OS.Hardware;

public interface IMemoryInfoRetriever
{
    [Obsolete("Use GetMemoryInfo or GetMemoryInfoLite instead. This method is being deprecated and will remain until all consumers update to use the suggested methods.")]
    MemoryInfo Get();

    MemoryInfo GetMemoryInfo();

    MemoryInfo GetMemoryInfoLite();
}
