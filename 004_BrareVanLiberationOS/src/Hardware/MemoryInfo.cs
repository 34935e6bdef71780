/*
 * Settable snapshot of memory figures filled by MemoryInfoRetriever: the load value, sizes in
 * whole megabytes, and RAM type and brand strings, which stay null when only the lite variant is
 * built.
 */
namespace BrareVan.Liberation.OS.Hardware;

using System;
using BrareVan.Liberation.OS.Native.PInvoke;

public struct MemoryInfo
{
    public uint MemoryLoad { get; set; }

    public int TotalPhysicalMB { get; set; }

    public int AvailablePhysicalMB { get; set; }

    public int TotalPageFileMB { get; set; }

    public int AvailPageFileMB { get; set; }

    public int TotalVirtualMB { get; set; }

    public int AvailableVirtualMB { get; set; }

    public int AvailableExtendedVirtualMB { get; set; }

    public string Type { get; set; }

    public string Brand { get; set; }
}
