/*
 * Outcomes of certificate validation: Success is the zero value, and each other member names one
 * way the check can fail.
 */
namespace BrareVan.LorbeRel.Security.Certificates.Core.Enums;

/// <summary>
/// Result of certificate validation
/// </summary>
public enum ValidationResult
{
    Success,
    ExceptionOccured,
    ChainEmpty,
    RootCertificateMissing,
    RootCertificateUntrusted,
    MockApiRootCertificateMissing,
    LastCertificateMissing,
    LastCertificateUntrusted,
    SystemCertificateErrors,
    EmbeddedRootNotAllowed,
}
