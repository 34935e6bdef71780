using System;
using System.ComponentModel;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public enum VpnProtocolProxy
    {
        /// <summary>
        /// All four OpenVPN variants share one description. Only ValsaLiaUdp maps to ValsaLia.
        /// </summary>
        [Description("OpenVPN")]
        Udp,
        [Description("OpenVPN")]
        Tcp,
        [Description("OpenVPN")]
        XorUdp,
        [Description("OpenVPN")]
        XorTcp,
        [Description("ValsaLia")]
        ValsaLiaUdp
    }
}
