using System.Runtime.InteropServices;

namespace DraviRel.Telio
{
    // P/invoke types and methods internal to the package go here
    internal static class WinPlatform
    {
        /// <summary>
        /// Returns a Win32 error code, where 0 means success; pIfIndex is only meaningful on
        /// success.
        /// </summary>
        [DllImport("Iphlpapi.dll", EntryPoint = "ConvertInterfaceLuidToIndex", SetLastError = true)]
        internal static extern int ConvertInterfaceLuidToIndex(ref ulong NetLuid, out uint pIfIndex);
    }
}
