namespace BrareVan.LibTelio.Entities;

/// <summary>
/// Represents a telio relay event information.
/// </summary>
/// <param name="RegionCode">Geographic region code in the format &lt;country code&gt;-&lt;region name alpha-2 code&gt;</param>
/// <param name="Name">Server's hostname</param>
/// <param name="Hostname">Server's FQDN</param>
/// <param name="Ipv4">Server's IPv4</param>
/// <param name="RelayPort">Port number for relay/DERP traffic</param>
/// <param name="StunPort">Port number used by API for obfuscated STUN requests</param>
/// <param name="StunPlaintextPort">Port number used by API for non-obfuscated STUN requests</param>
/// <param name="PublicKey">Server's public key</param>
/// <param name="Weight">Weight, the higher number the lesser wins</param>
/// <param name="ConnState">Connection state indicating if this server is being used</param>
/// <param name="UsePlainText">Indication whether communication should be in plain text</param>
public record TelioRelayEvent(
    string RegionCode,
    string Name,
    string Hostname,
    string Ipv4,
    ushort RelayPort,
    ushort StunPort,
    ushort StunPlaintextPort,
    string PublicKey,
    int Weight,
    string ConnState,
    bool UsePlainText);
