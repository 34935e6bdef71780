/*
 * Decides whether a peer TLS certificate chain is acceptable. The chain is converted to
 * certificate info records, and the root is checked against the repository's trust rules. For
 * chains longer than one, the last certificate is also built with the X.509 chain engine using
 * online revocation. Every check goes through ValidateCertificate, which turns a non-success
 * result into logged diagnostics and false. A certificate that fails either check is written back
 * to the repository as untrusted, and an exception becomes a published event plus a false result.
 */
using System;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using BrareVan.LorbeRel.Security.Certificates.Core.Enums;
using BrareVan.LorbeRel.Security.Certificates.Core.Exceptions;
using BrareVan.LorbeRel.Security.Certificates.Core.Extensions;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;
using BrareVan.LorbeRel.Security.Certificates.Core.Repositories;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Validation;

/// <summary>
/// Validates a peer certificate chain against the application's trusted certificates.
/// </summary>
public class CertificateValidator : ICertificateValidator
{
    protected readonly ICertificatesRepository CertificatesRepository;
    protected readonly IEventFacade EventFacade;
    private readonly ILogger<CertificateValidator> _logger;
    /// <summary>
    /// Bounds the time the chain engine spends on online retrieval, such as revocation lookups,
    /// during one build.
    /// </summary>
    private static readonly TimeSpan _revocationLookupTimeout = TimeSpan.FromSeconds(5);

    public CertificateValidator(
        ICertificatesRepository certificatesRepository,
        IEventFacade eventFacade,
        ILogger<CertificateValidator> logger)
    {
        CertificatesRepository = certificatesRepository;
        EventFacade = eventFacade;
        _logger = logger;
    }

    /// <inheritdoc/>
    public virtual bool AreSslCertificatesValid(in ValidationRequest request)
    {
        CertInfoGeneral[] validCertificates = request.Chain.ToCertInfo();

        // An empty chain is rejected before any trust lookup, with ChainEmpty as the logged
        // reason.
        if (validCertificates.Length == 0)
        {
            return ReportValidationFailure(ValidationResult.ChainEmpty, validCertificates);
        }

        return ValidateSslCertificateChain(validCertificates, request);
    }

    protected virtual bool ValidateSslCertificateChain(
        CertInfoGeneral[] certificates,
        ValidationRequest request)
    {
        try
        {
            // With a single certificate only the root check runs; the chain-engine check of the
            // last certificate is skipped.
            if (certificates.Length == 1)
            {
                return ValidateCertificate(
                    certificates.GetRootCertificate(),
                    cert => ValidateRootCertificate(cert, in request),
                    certificates);
            }

            // The && short-circuits, so when the root check fails, no chain is built and no
            // revocation lookup happens.
            return ValidateCertificate(
                certificates.GetRootCertificate(),
                cert => ValidateRootCertificate(cert, in request),
                certificates) &&

                ValidateCertificate(
                certificates.GetLastCertificate(),
                cert => ValidateLastCertificate(cert, in request),
                certificates);
        }
        catch (Exception ex)
        {
            // The event goes to CertificateValidationExceptionHandler for a throttled report,
            // while this request is failed right away with ExceptionOccured.
            EventFacade.PublishAsync(new CertificateValidationExceptionOccurred(
                request.Chain,
                ex));

            return ReportValidationFailure(ValidationResult.ExceptionOccured, certificates);
        }
    }

    /// <summary>
    /// Checks whether the root certificate is trusted for the current request and, if it is not,
    /// adds it to the repository as a non-embedded certificate.
    /// </summary>
    public ValidationResult ValidateRootCertificate(X509Certificate2? rootCertificate,
                                                    in ValidationRequest request)
    {
        if (rootCertificate == null)
        {
            return ValidationResult.RootCertificateMissing;
        }

        // The trust rules are rebuilt on every call from the current repository contents and the
        // request's fallback flag.
        CertificateTrustRules trustRules = CertificateTrustRules.ForRequest(CertificatesRepository, in request);

        ValidationResult result = trustRules.CheckRootCertificate(rootCertificate.Thumbprint);
        if (result != ValidationResult.Success)
        {
            CertificatesRepository.AddCertificate(rootCertificate, isTrusted: false);
        }

        return result;
    }

    /// <summary>
    /// Validates the last certificate of the chain using the X.509 chain engine.
    /// </summary>
    internal ValidationResult ValidateLastCertificate(X509Certificate2? lastCertificate,
                                                      in ValidationRequest request)
    {
        if (lastCertificate == null)
        {
            return ValidationResult.LastCertificateMissing;
        }

        using X509Chain chain = CreateValidationChain(in request);

        // The using declaration disposes the chain when this method returns, after
        // CheckLastCertificate has finished with it.
        ValidationResult result = CheckLastCertificate(chain, lastCertificate, in request);
        if (result != ValidationResult.Success)
        {
            CertificatesRepository.AddCertificate(lastCertificate, isTrusted: false);
        }

        return result;
    }

    /// <summary>
    /// Always returns false, so callers can return its result directly. It logs the reason as an
    /// error, each presented certificate as a warning, and the trusted repository certificates at
    /// debug level.
    /// </summary>
    protected bool ReportValidationFailure(ValidationResult validationResult, CertInfoGeneral[] certificates)
    {
        _logger.LogError(validationResult.ToErrorMessage());

        foreach (CertInfoGeneral certInfo in certificates)
        {
            _logger.LogWarning(certInfo.ToString());
        }

        LogTrustedCertificates();

        return false;
    }

    protected virtual bool ValidateCertificate(
        X509Certificate2? certificate,
        Func<X509Certificate2?, ValidationResult> validator,
        CertInfoGeneral[] certificates)
    {
        // The certificate passed in may be null; the root and last-certificate validators map null
        // to their own Missing results.
        ValidationResult valid = validator(certificate);

        if (valid == ValidationResult.Success)
        {
            return true;
        }

        return ReportValidationFailure(valid, certificates);
    }

    private void LogTrustedCertificates()
    {
        // Skips enumerating the repository when debug logging is off.
        if (!_logger.IsEnabled(LogLevel.Debug))
        {
            return;
        }

        foreach (CertInfoGeneral certInfo in CertificatesRepository.Certificates.Values.Where(c => c.IsTrusted))
        {
            _logger.LogDebug(certInfo.ToString());
        }
    }

    /// <summary>
    /// Builds the X.509 chain engine instance that is used to validate the last certificate
    /// of the chain.
    /// </summary>
    private X509Chain CreateValidationChain(in ValidationRequest request)
    {
        // With online revocation and the three RevocationUnknown flags, a certificate known to be
        // revoked fails. A revocation source that is unreachable or inconclusive does not fail the
        // build by itself.
        X509Chain chain = new()
        {
            ChainPolicy =
            {
                RevocationMode = X509RevocationMode.Online,
                VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown |
                                    X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown |
                                    X509VerificationFlags.IgnoreRootRevocationUnknown,
                UrlRetrievalTimeout = _revocationLookupTimeout
            }
        };

        // The certificates allowed by the trust rules are offered to the engine as extra material
        // for building the path, so embedded anchors appear only when the request permits
        // fallback.
        chain.ChainPolicy.ExtraStore
            .AddRange(CertificateTrustRules.ForRequest(CertificatesRepository, in request).GetAllowedCertificates());

        return chain;
    }

    private ValidationResult CheckLastCertificate(X509Chain chain,
                                                  X509Certificate2 lastCertificate,
                                                  in ValidationRequest request)
    {
        // Building is checked first, so a chain that cannot be built always reports
        // LastCertificateUntrusted, whatever the platform reported.
        if (!chain.Build(lastCertificate))
        {
            return ValidationResult.LastCertificateUntrusted;
        }

        // Any platform-reported error, such as a name mismatch, rejects the certificate even
        // though the chain was built.
        if (request.SslPolicyErrors != SslPolicyErrors.None)
        {
            _logger.LogWarning(
                "Certificate for {Domain} rejected, system reported {SslPolicyErrors}",
                request.Domain,
                request.SslPolicyErrors);

            return ValidationResult.SystemCertificateErrors;
        }

        return ValidationResult.Success;
    }
}
