namespace ThreatProtectionService.Core.Models.DeviceBlocker
{
    /// <summary>
    /// Describes the device access rights per process.
    /// </summary>
    /// <param name="Name">Process name.</param>
    /// <param name="Pid">Process ID.</param>
    /// <param name="AltPid">Alternate process ID. Used for scanning purposes.</param>
    /// <param name="GeneralAccessRights">General device access rights.</param>
    /// <param name="Devices">Lists individual devices and their access rights under the process.</param>
    public record ProcessInfo(string Name, int Pid, int AltPid, PermissionRights GeneralAccessRights, DeviceInfo[] Devices);
}
