/*
 * Three split tunneling states; Off is first, so it is the enum's default value.
 */
namespace BrareVan.Liberation.PacketDivert.Models
{
    public enum SplitTunnelingMode
    {
        Off,
        VpnDisabledForApps,
        VpnEnabledForApps
    }
}
