/*
 * Three split tunnelling modes, and Off is zero, so default(SplitTunnelingMode) means off.
 */
namespace BrareVan.Drivers.NDivert.Models;

public enum SplitTunnelingMode
{
	Off = 0,
	VpnDisabledForApps,
	VpnEnabledForApps,
}
