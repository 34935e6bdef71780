/*
 * Reads hardware and system properties through WMI and builds a device fingerprint from them. Each
 * property getter calls GetValueFromManagement, which returns the first non-null value among the
 * instances of a WMI class. It returns an empty string when no instance has a value or when the
 * query throws. The combined attribute string and its SHA-1 hash are each built once, on first
 * use, and then cached for the life of the process.
 */
using System.Management;

namespace BrareVan.FendaTo.Core;

public static class DevicePropertiesGetter
{
    private static readonly Lazy<string> DeviceAttributes =
        new(() => $"mf:{Manufacturer()},model:{Model()},mb:{MotherboardId()},pid:{CpuId()},mid:{MachineId()}");

    private static readonly Lazy<string> DeviceFingerprint = 
        new(() => HashingString.GetHashSha1(DeviceAttributes.Value));

    public static string Manufacturer() =>
        GetValueFromManagement("Win32_ComputerSystem", "Manufacturer");

    /// <summary>
    /// ProductType 1 marks a workstation, so any other value counts as a server, including the
    /// empty string returned on failure.
    /// </summary>
    public static bool IsWindowsServer() => 
        GetValueFromManagement("Win32_OperatingSystem", "ProductType") != "1";

    public static string Model() => 
        GetValueFromManagement("Win32_ComputerSystem", "Model");

    public static string CpuId() =>
        GetValueFromManagement("Win32_Processor", "ProcessorId");

    public static string MachineId() =>
        GetValueFromManagement("Win32_ComputerSystemProduct", "UUID");

    public static string OS() =>
        Environment.OSVersion.VersionString ?? "";

    public static string TimeZone() =>
        TimeZoneInfo.Local.Id;

    public static string MotherboardId() =>
        GetValueFromManagement("Win32_BaseBoard", "SerialNumber");

    public static string GetDeviceAttributes() => DeviceAttributes.Value;

    public static string DeviceFingerPrint() => DeviceFingerprint.Value;

    /// <summary>
    /// Each axis is queried separately and takes the first controller that reports a value, so the
    /// two numbers may come from different adapters. If both queries fail, the result is just "x".
    /// </summary>
    public static string MainScreenResolution()
    {
        var horizontalResolution = GetValueFromManagement("Win32_VideoController", "CurrentHorizontalResolution");
        var verticalResolution = GetValueFromManagement("Win32_VideoController", "CurrentVerticalResolution");
        return horizontalResolution + "x" + verticalResolution;
    }

    private static string GetValueFromManagement(string managementClassPath, string property)
    {
        try
        {
            using var managementClass = new ManagementClass(managementClassPath);
            using var instances = managementClass.GetInstances();
            foreach (var baseObject in instances)
            {
                using var managementObject = (ManagementObject)baseObject;
                var propertyValue = managementObject.Properties[property].Value;

                if (propertyValue != null)
                {
                    return propertyValue.ToString() ?? string.Empty;
                }
            }

            return string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}
