global using PrineVan.Bindings;
global using PrineVan.Helpers;
using System.Runtime.InteropServices;

namespace PrineVan.Bindings
{
    /// <summary>
    /// Native file record handed to the scan callbacks; the strings are UTF-8 pointers with byte lengths.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FileInfoPtr
    {
        public IntPtr UuidPtr;
        public ulong UuidSize;
        public IntPtr FileNamePtr;
        public ulong FileNameSize;
        public IntPtr WhereFromPtr;
        public ulong WhereFromSize;
        public ulong DetectionTime;
        public ScanFlow ScanFlow;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NgManglerHourlyStatsDataPtr
    {
        public long UnixTimestampUtc;
        public IntPtr Categories;
        public ulong CategoriesSize;
    }
}

namespace PrineVan
{
    [StructLayout(LayoutKind.Sequential)]
    public struct NgManglerCategoryDetectedCount
    {
        public uint CategoryId;
        public uint Count;
    }

    public record NgManglerHourlyStatsData
    {
        public long UnixTimestampUtc { get; init; }
        public NgManglerCategoryDetectedCount[] Categories { get; init; } = [];
    }

    public delegate void OnSystemScanProgressEvent(SystemScanProgress progress);

    public delegate void OnSystemScanCompletedEvent(SystemScanProgress finalStats, Result result);

    public readonly record struct SystemScanProgress(ulong FilesScanned, ulong FilesSkipped, ulong MalwareFound, ulong Errors)
    {
        public SystemScanProgress(in SystemScanProgressPtr ptr)
            : this(ptr.FilesScanned, ptr.FilesSkipped, ptr.MalwareFound, ptr.Errors)
        {
        }
    }
}
