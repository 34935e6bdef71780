namespace LorbeRel.Core.SplitTunneling;

/// <summary>State of the split tunneling driver feature in the service.</summary>
public enum SplitTunnelingStatus
{
    Disabled,
    Running,
    Failed
}

/// <summary>
/// Split tunneling mode as the service stores it: Exclude keeps the listed apps out of the VPN,
/// Invert sends only the listed apps through it.
/// </summary>
public enum ServiceSplitTunnelingMode
{
    Off,
    Exclude,
    Invert
}
