/*
 * These sequential-layout structs match native hourly statistics: a UTC Unix timestamp plus a
 * pointer to an array of category-count pairs and its length.
 */
using System.Runtime.InteropServices;

namespace ThreatProtection.Wrapper.Contracts.WebMonitor;

[StructLayout(LayoutKind.Sequential)]
internal struct LibmanglerCategoryDetectedCount
{
    public uint category_id;
    public uint count;
}

[StructLayout(LayoutKind.Sequential)]
internal struct LibmanglerHourlyStatsData
{
    public long unix_timestamp_utc;
    public nint categories; // IntPtr
    public nuint categories_size; // UIntPtr
}
