/*
 * Helpers that read certificates out of the CertInfoGeneral arrays built from an X509Chain and
 * turn validation results into log messages. X509Chain lists the end certificate first and the
 * root last, so index 0 is read as the last certificate and the final index as the root.
 */
using BrareVan.LorbeRel.Security.Certificates.Core.Enums;
using BrareVan.LorbeRel.Security.Contracts.Models.Certificates;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Extensions;

internal static class CertificateExtensions
{
    private const int IndexOfLastCertInChain = 0;

    public static X509Certificate2? GetRootCertificate(this CertInfoGeneral[] certInfos)
    {
        // Both getters return null for a null or empty array; with a one-element array they return
        // the same certificate.
        return certInfos is { Length: > 0 } ? certInfos[^1].Certificate : null;
    }

    public static X509Certificate2? GetLastCertificate(this CertInfoGeneral[] certInfos)
    {
        return certInfos is { Length: > 0 } ? certInfos[IndexOfLastCertInChain].Certificate : null;
    }

    public static string ToErrorMessage(this ValidationResult validationResult)
    {
        // Any value not listed falls to the generic message; ChainEmpty gives "SSL certificate
        // validation failed: certificate chain is empty."
        var errorMessage = validationResult switch
        {
            ValidationResult.ChainEmpty => "certificate chain is empty.",
            ValidationResult.RootCertificateMissing => "root certificate is missing.",
            ValidationResult.RootCertificateUntrusted => "root certificate is untrusted.",
            ValidationResult.LastCertificateMissing => "last certificate in the chain is missing.",
            ValidationResult.LastCertificateUntrusted => "last certificate in the chain is untrusted.",
            ValidationResult.MockApiRootCertificateMissing => "mock API root certificate is missing.",
            ValidationResult.ExceptionOccured => "an exception occurred during validation.",
            _ => "unknown validation error/could not parse certificate."
        };

        return $"SSL certificate validation failed: {errorMessage}";
    }

    /// <summary>
    /// Every element becomes an entry with both boolean arguments false, in chain order.
    /// </summary>
    public static CertInfoGeneral[] ToCertInfo(this X509Chain chain)
    => [.. chain.ChainElements.Cast<X509ChainElement>()
            .Select(e => new CertInfoGeneral(false, false, e.Certificate))];
}
