using System.Runtime.InteropServices;

namespace BrareVan.Liberation.OS.Native.PInvoke;

// On 64-bit systems, this structure is aligned at boundary 8.
// https://learn.microsoft.com/en-us/windows-hardware/drivers/ddi/wdm/ns-wdm-_file_basic_information
[StructLayout(LayoutKind.Sequential, Pack = 8)]
internal struct FILE_BASIC_INFORMATION
{
    /// <summary>
    /// Times are 64-bit counts in 100-nanosecond units, as used by the native file API.
    /// </summary>
    internal long CreationTime;
    internal long LastAccessTime;
    internal long LastWriteTime;
    internal long ChangeTime;
    /// <summary>
    /// Holds FILE_ATTRIBUTE_* bits from Consts, such as READONLY or DIRECTORY.
    /// </summary>
    internal uint FileAttributes;
}
