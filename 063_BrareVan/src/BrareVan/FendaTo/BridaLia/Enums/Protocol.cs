/*
 * Transport choice; CastProtocol sends None and Recommended as null, since neither names a
 * concrete protocol.
 */
namespace BrareVan.FendaTo.BridaLia.Enums;

public enum Protocol
{
    None = 1,
    Udp = 2,
    Tcp = 3,
    Recommended = 4,
    HttpProxy = 5,
    HttpsProxy = 6,
    Webtunnel = 7,
    Webtransport = 8
}
