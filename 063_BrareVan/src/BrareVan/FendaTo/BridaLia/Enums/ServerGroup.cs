/*
 * Server category; in CastServerGroup, None and any unlisted value become null.
 */
namespace BrareVan.FendaTo.BridaLia.Enums;

public enum ServerGroup
{
    None = 0,
    DedicatedIp = 1,
    DedicatedServer = 2,
    DoubleVpn = 3,
    Obfuscated = 4,
    OnionOverVpn = 5,
    P2p = 6,
    Standard = 7
}
