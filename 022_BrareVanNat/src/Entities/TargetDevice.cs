namespace BrareVan.Nat.Entities;

/// <summary>
/// Specifies target VPN device, used to distinguish if a parameter
/// passed to a method is for a specific device or any device.
/// </summary>
public enum TargetDevice
{
    None,
    Valsalia,
    OpenVpn,
    CalroRio
}
