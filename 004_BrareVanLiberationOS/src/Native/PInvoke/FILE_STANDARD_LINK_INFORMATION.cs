/*
 * Layout of a file's hard-link counts plus flags for pending deletion and directory.
 */
using System.Runtime.InteropServices;

namespace BrareVan.Liberation.OS.Native.PInvoke;

// On 64-bit systems, this structure is aligned at boundary 8.
// https://learn.microsoft.com/en-us/windows-hardware/drivers/ddi/ntifs/ns-ntifs-_file_standard_information
[StructLayout(LayoutKind.Sequential, Pack = 8)]
internal struct FILE_STANDARD_LINK_INFORMATION
{
    internal uint NumberOfAccessibleLinks;
    internal uint TotalNumberOfLinks;
    /// <summary>
    /// U1 keeps each bool one byte, matching native BOOLEAN so Directory lands correctly.
    /// </summary>
    [MarshalAs(UnmanagedType.U1)]
    internal bool DeletePending;
    [MarshalAs(UnmanagedType.U1)]
    internal bool Directory;
}
