/*
 * Lists VPN technologies, each tagged with the description VpnProtocol members repeat to name
 * their technology.
 */
using LorbeRel.Core.Attributes;

namespace BrareVan.LorbeRel.Connection.Contracts.Enums
{
    public enum VpnTechnology
    {
        [MultiDescription("OpenVPN")]
        OpenVpn,

        [MultiDescription("ValsaLia")]
        ValsaLia,

        [MultiDescription("CalroRio")]
        CalroRio
    }
}
