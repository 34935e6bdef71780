/*
 * Imports Iphlpapi's ConvertInterfaceLuidToIndex, which turns an adapter LUID into its interface
 * index and returns 0 on success.
 */
using System.Runtime.InteropServices;

namespace BrareVan.LibTelio;

internal static class WinPlatform
{
    [DllImport("Iphlpapi.dll", SetLastError = true)]
    internal static extern int ConvertInterfaceLuidToIndex(ref ulong NetLuid, out uint pIfIndex);
}
