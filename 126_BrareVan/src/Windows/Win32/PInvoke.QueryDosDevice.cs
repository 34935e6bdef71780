namespace Windows.Win32;

/// <summary>QueryDosDevice for 101's WfpFirewall (maps "C:" to its NT device path), in the CsWin32 form it calls.</summary>
internal static unsafe partial class PInvoke
{
    [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", ExactSpelling = true, EntryPoint = "QueryDosDeviceW", SetLastError = true)]
    [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
    internal static extern uint QueryDosDevice(char* lpDeviceName, char* lpTargetPath, uint ucchMax);

    internal static uint QueryDosDevice(string lpDeviceName, global::System.Span<char> lpTargetPath)
    {
        fixed (char* deviceName = lpDeviceName)
        fixed (char* targetPath = lpTargetPath)
            return QueryDosDevice(deviceName, targetPath, (uint)lpTargetPath.Length);
    }
}
