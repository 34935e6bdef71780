/*
 * Declares a P/Invoke binding to the native IP Helper function that maps a network interface LUID
 * to its interface index.
 */
using System.Management;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace BrareVan.LorbeRel.NetworkConfiguration.Utilities
{
    public static class WinPlatform
    {
        /// <summary>
        /// SetLastError lets callers read the native error through Marshal.GetLastWin32Error after
        /// the call.
        /// </summary>
        [DllImport("Iphlpapi.dll", SetLastError = true)]
        public static extern int ConvertInterfaceLuidToIndex(ref ulong NetLuid, out uint pIfIndex);
    }
}
