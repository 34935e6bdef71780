/*
 * Names the three VPN technologies, each with a display Description.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

public enum VpnTechnology
{
    [Description("OpenVPN")]
    OpenVpn,

    [Description("ValsaLia")]
    ValsaLia,

    [Description("CalroRio")]
    CalroRio,
}
