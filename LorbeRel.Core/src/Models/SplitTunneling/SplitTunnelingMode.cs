namespace LorbeRel.Core.Models.SplitTunneling;

public enum SplitTunnelingMode
{
    VpnDisabledForApps,
    VpnEnabledForApps
}
