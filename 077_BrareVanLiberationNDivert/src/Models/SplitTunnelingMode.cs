/*
 * Selects a split tunneling mode; Off is zero and thus the default.
 */
namespace BrareVan.Liberation.NDivert.Models;

public enum SplitTunnelingMode
{
    Off,
    VpnDisabledForApps,
    VpnEnabledForApps
}
