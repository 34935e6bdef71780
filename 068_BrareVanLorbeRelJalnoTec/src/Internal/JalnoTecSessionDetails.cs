using System.Collections.Generic;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

/// <summary>
/// Details of the current session of a TLS stream.
/// </summary>
/// <param name="AlpnProtocol">Selected ALPN protocol.</param>
/// <param name="TlsVersion">TLS version.</param>
/// <param name="CipherSuite">Negotiated cipher suite.</param>
/// <param name="PeerCertificatesDer">Peer certificates as DER-encoded byte arrays in leaf-first order.</param>
/// <param name="EchStatus">ECH negotiation status.</param>
internal sealed record JalnoTecSessionDetails(
    string AlpnProtocol,
    string TlsVersion,
    string CipherSuite,
    IReadOnlyList<byte[]> PeerCertificatesDer,
    string EchStatus);
