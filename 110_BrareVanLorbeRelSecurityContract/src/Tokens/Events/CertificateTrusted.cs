/*
 * A record event that carries the raw bytes of a certificate.
 */
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

public sealed record CertificateTrusted(byte[] RawCertificateData);
