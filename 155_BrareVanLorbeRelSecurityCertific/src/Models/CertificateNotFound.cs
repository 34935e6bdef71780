using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Models;

/// <summary>
/// Raw data of a certificate that failed validation and that the user has not been shown yet.
/// </summary>
public record CertificateNotFound(byte[] RawCertificateData) : IBaseEvent;
