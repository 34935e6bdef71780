// Stand-in for the DeviceId.Windows package (not served): OnWindows and the three Windows components the code
// adds. The builder action runs only on Windows; the values come from the registry (MachineGuid) and WMI.
using System.IO;
using System.Management;
using System.Runtime.Versioning;
using DeviceId.Components;
using Microsoft.Win32;

namespace DeviceId
{
    public class WindowsDeviceIdBuilder(DeviceIdBuilder baseBuilder)
    {
        public WindowsDeviceIdBuilder AddComponent(string name, IDeviceIdComponent component)
        {
            baseBuilder.AddComponent(name, component);
            return this;
        }
    }

    public static class DeviceIdBuilderWindowsExtensions
    {
        public static DeviceIdBuilder OnWindows(this DeviceIdBuilder builder, Action<WindowsDeviceIdBuilder> windowsBuilder)
        {
            if (OperatingSystem.IsWindows())
                windowsBuilder(new WindowsDeviceIdBuilder(builder));
            return builder;
        }
    }
}

namespace DeviceId.Windows
{
    [SupportedOSPlatform("windows")]
    public static class WindowsDeviceIdBuilderExtensions
    {
        public static WindowsDeviceIdBuilder AddMachineGuid(this WindowsDeviceIdBuilder builder) =>
            builder.AddComponent("MachineGuid", new DeviceIdComponent(() =>
                Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", null) as string));

        public static WindowsDeviceIdBuilder AddMotherboardSerialNumber(this WindowsDeviceIdBuilder builder) =>
            builder.AddComponent("MotherboardSerialNumber", new DeviceIdComponent(() => Wmi("SELECT SerialNumber FROM Win32_BaseBoard", "SerialNumber")));

        public static WindowsDeviceIdBuilder AddSystemDriveSerialNumber(this WindowsDeviceIdBuilder builder) =>
            builder.AddComponent("SystemDriveSerialNumber", new DeviceIdComponent(() =>
                Wmi("SELECT DeviceID, VolumeSerialNumber FROM Win32_LogicalDisk", "VolumeSerialNumber",
                    disk => string.Equals(disk["DeviceID"] as string, Path.GetPathRoot(Environment.SystemDirectory)?.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))));

        private static string? Wmi(string query, string property, Func<ManagementBaseObject, bool>? match = null)
        {
            using var searcher = new ManagementObjectSearcher(query);
            foreach (var item in searcher.Get())
                if (match?.Invoke(item) ?? true)
                    return item[property]?.ToString();
            return null;
        }
    }
}
