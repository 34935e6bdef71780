using System;
using System.Runtime.InteropServices;

namespace BrareVan.LorbeRel.Diagnostics.Internal.Native;

/// <summary>
/// Physical memory figures from psapi GetPerformanceInfo (pages times page size); off Windows the
/// runtime's view of the machine's memory is used.
/// </summary>
internal static class PerformanceInfo
{
    [StructLayout(LayoutKind.Sequential)]
    private struct PerformanceInformation
    {
        public int Size;
        public IntPtr CommitTotal, CommitLimit, CommitPeak, PhysicalTotal, PhysicalAvailable, SystemCache,
            KernelTotal, KernelPaged, KernelNonPaged, PageSize;
        public int HandlesCount, ProcessCount, ThreadCount;
    }

    [DllImport("psapi.dll", SetLastError = true)]
    private static extern bool GetPerformanceInfo(out PerformanceInformation info, int size);

    public static long GetPhysicalAvailableMemoryInMiB() =>
        Query(out var info) ? info.PhysicalAvailable.ToInt64() * info.PageSize.ToInt64() / 1048576
            : (GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - GC.GetGCMemoryInfo().MemoryLoadBytes) / 1048576;

    public static long GetTotalMemoryInMiB() =>
        Query(out var info) ? info.PhysicalTotal.ToInt64() * info.PageSize.ToInt64() / 1048576
            : GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / 1048576;

    private static bool Query(out PerformanceInformation info)
    {
        info = default;
        return OperatingSystem.IsWindows() && GetPerformanceInfo(out info, Marshal.SizeOf<PerformanceInformation>());
    }
}
