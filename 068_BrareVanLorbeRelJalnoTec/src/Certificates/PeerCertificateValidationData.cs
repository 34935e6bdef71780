/*
 * Groups a host name, a domain and the peer certificates as DER-encoded byte arrays.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.JalnoTec.Certificates;

public sealed record PeerCertificateValidationData(
    string HostName,
    string Domain,
    IReadOnlyList<byte[]> PeerCertificatesDer);
