using System;

namespace ThreatProtectionService.Core.Models.DeviceBlocker
{
    /// <summary>
    /// Device info.
    /// </summary>
    public record struct DeviceInfo(string FriendlyName, DeviceType Type, DeviceStatus Status, PermissionRights Access, string Diid);
}
