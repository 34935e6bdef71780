/*
 * Builds MemoryInfo from the Memory helper. GetMemoryInfoLite converts the native byte counts to
 * megabytes, GetMemoryInfo adds the WMI-based type and brand on top of that, and Get is an alias
 * for the full version.
 */
namespace BrareVan.Liberation.OS.Hardware;

using System;

public class MemoryInfoRetriever : IMemoryInfoRetriever
{
    public MemoryInfo Get() => GetMemoryInfo();

    public MemoryInfo GetMemoryInfo()
    {
        var type = Memory.GetRamType();
        var brand = Memory.GetRamBrand();

        var memoryInfo = GetMemoryInfoLite();
        memoryInfo.Type = type;
        memoryInfo.Brand = brand;

        return memoryInfo;
    }

    public MemoryInfo GetMemoryInfoLite()
    {
        var memoryStatus = Memory.GetMemoryAmounts();

        return new()
        {
            MemoryLoad = memoryStatus.dwMemoryLoad,
            TotalPhysicalMB = RoundToMegabyte(memoryStatus.ullTotalPhys),
            AvailablePhysicalMB = RoundToMegabyte(memoryStatus.ullAvailPhys),
            TotalPageFileMB = RoundToMegabyte(memoryStatus.ullTotalPageFile),
            AvailPageFileMB = RoundToMegabyte(memoryStatus.ullAvailPageFile),
            TotalVirtualMB = RoundToMegabyte(memoryStatus.ullTotalVirtual),
            AvailableVirtualMB = RoundToMegabyte(memoryStatus.ullAvailVirtual),
            AvailableExtendedVirtualMB = RoundToMegabyte(memoryStatus.ullAvailExtendedVirtual)
        };
    }

    /// <summary>
    /// Divides by 1,048,576 and rounds to nearest, so 8,589,934,592 bytes gives 8192; Math.Round's
    /// default sends halves to even, so exactly 2.5 MB gives 2.
    /// </summary>
    private static int RoundToMegabyte(ulong byteValue) => (int)Math.Round(byteValue / (1024.0 * 1024));
}
