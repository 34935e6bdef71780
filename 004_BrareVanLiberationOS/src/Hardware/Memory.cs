/*
 * Reads installed-RAM details from WMI's Win32_PhysicalMemory class and memory amounts from
 * GlobalMemoryStatusEx. Each public method catches every exception and returns an empty string or
 * a zeroed struct, so callers see blank values instead of failures. Both WMI readers open a fresh
 * connection through GetManagementObjectCollection on every call.
 */
namespace BrareVan.Liberation.OS.Hardware;

using System;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;

internal static class Memory
{
    private const string Win32PhysicalMemoryScopePath = @"\\.\root\CIMV2";
    private const string SelectFromWin32PhysicalMemoryQuery = "SELECT * FROM Win32_PhysicalMemory";
    private const string RawSMBIOSMemoryPropertyName = "SMBIOSMemoryType";
    private const string ManufacturerPropertyName = "Manufacturer";
    private const string UndefinedRamType = "Undefined";

    [DllImport("kernel32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool GlobalMemoryStatusEx([In, Out] ref MemoryStatusEx lpBuffer);

    internal static string GetRamType()
    {
        try
        {
            // Only the first module's SMBIOSMemoryType is used; with no modules FirstOrDefault
            // yields 0, which still goes through GetRamTypeString.
            return GetRamTypeString(GetManagementObjectCollection().Get().Cast<ManagementObject>()
                .Select(queryObj => Convert.ToInt32(queryObj[RawSMBIOSMemoryPropertyName]))
                .FirstOrDefault());
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    internal static string GetRamBrand()
    {
        try
        {
            // Joins every module's manufacturer with commas, so two modules give "A,B"; with no
            // modules Aggregate throws and the catch returns an empty string.
            return GetManagementObjectCollection().Get().Cast<ManagementObject>()
                .Select(queryObj => Convert.ToString(queryObj[ManufacturerPropertyName]))
                .Aggregate((a, acc) => a + "," + acc);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    internal static MemoryStatusEx GetMemoryAmounts()
    {
        try
        {
            var memStatus = default(MemoryStatusEx);
            // GlobalMemoryStatusEx requires dwLength to hold the structure size before the call.
            memStatus.dwLength = (uint)Marshal.SizeOf(memStatus);
            GlobalMemoryStatusEx(ref memStatus);
            return memStatus;
        }
        catch (Exception)
        {
            return default(MemoryStatusEx);
        }
    }

    /// <summary>
    /// Codes not defined in MemoryType become "Undefined" rather than a bare number.
    /// </summary>
    private static string GetRamTypeString(int type) =>
        Enum.IsDefined(typeof(MemoryType), type) ? ((MemoryType)type).ToString() : UndefinedRamType;

    private static ManagementObjectSearcher GetManagementObjectCollection()
    {
        var options = new ConnectionOptions { Impersonation = ImpersonationLevel.Impersonate };
        var scope = new ManagementScope(Win32PhysicalMemoryScopePath, options);
        scope.Connect();

        var query = new ObjectQuery(SelectFromWin32PhysicalMemoryQuery);
        return new ManagementObjectSearcher(scope, query);
    }
}
