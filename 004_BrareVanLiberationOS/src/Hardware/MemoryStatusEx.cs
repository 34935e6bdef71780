/*
 * Mirrors the Win32 MEMORYSTATUSEX layout, so field order and types must stay as they are. Win32
 * expects dwLength to be set to the structure size before the call.
 */
namespace BrareVan.Liberation.OS.Hardware;

internal struct MemoryStatusEx
{
    public uint dwLength;
    public uint dwMemoryLoad;
    public ulong ullTotalPhys;
    public ulong ullAvailPhys;
    public ulong ullTotalPageFile;
    public ulong ullAvailPageFile;
    public ulong ullTotalVirtual;
    public ulong ullAvailVirtual;
    public ulong ullAvailExtendedVirtual;
}
