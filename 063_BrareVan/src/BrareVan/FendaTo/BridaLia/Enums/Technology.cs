/*
 * VPN technologies; CastConnectionTechnology sends None and Recommended as null, since neither is
 * a concrete technology.
 */
namespace BrareVan.FendaTo.BridaLia.Enums;

public enum Technology
{
    None = 1,
    ValsaLia = 2,
    Openvpn = 3,
    Skylark = 4,
    Ikev2 = 5,
    Recommended = 6,
    CalroRio = 7,
    ValsaLiaPq = 8
}
