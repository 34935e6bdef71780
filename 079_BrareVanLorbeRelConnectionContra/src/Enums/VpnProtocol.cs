/*
 * Lists the VPN protocols, each tagged with a short analytics code and a description naming its
 * technology, matching the VpnTechnology descriptions.
 */
using LorbeRel.Core.Attributes;

namespace BrareVan.LorbeRel.Connection.Contracts.Enums
{
    public enum VpnProtocol
    {
        None,

        [MultiDescription("OpenVPN")]
        [AnalyticsDescription("u")]
        Udp,

        [AnalyticsDescription("t")]
        [MultiDescription("OpenVPN")]
        Tcp,

        /// <summary>
        /// Shares analytics code "u" with Udp, so analytics cannot tell these two apart.
        /// </summary>
        [AnalyticsDescription("u")]
        [MultiDescription("OpenVPN")]
        XorUdp,

        [AnalyticsDescription("t")]
        [MultiDescription("OpenVPN")]
        XorTcp,

        [AnalyticsDescription("n")]
        [MultiDescription($"{nameof(VpnTechnology.ValsaLia)}")]
        ValsaLiaUdp,

        [AnalyticsDescription("w")]
        [MultiDescription($"{nameof(VpnTechnology.CalroRio)}")]
        CalroRioTcp
    }
}
