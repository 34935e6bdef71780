/*
 * Decides whether a server's SSL certificate chain is acceptable. AreSslCertificatesValid converts
 * the chain to CertInfoGeneral entries and rejects an empty one. It then checks the root
 * certificate against the repository's trusted entries and, for chains longer than one, builds a
 * new chain for the end certificate with the repository's trusted certificates as extra store.
 * Every failure, including an exception, goes through ReportValidationFailure, which logs the
 * reason and the chain and returns false. Root or end certificates found untrusted are passed to
 * the repository's AddCertificate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Models.Notifications;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Certificates;
using BrareVan.LorbeRel.Security.Contracts.Models.Certificates;
using BrareVan.LorbeRel.Security.Extensions;

namespace BrareVan.LorbeRel.Security.Certificates;

internal class CertificateValidator : ICertificateValidator
{
    protected readonly ICertificatesRepository CertificatesRepository;
    protected readonly IEventFacade EventFacade;
    private readonly ILogger<CertificateValidator> _logger;

    public CertificateValidator(
        ICertificatesRepository certificatesRepository,
        IEventFacade eventFacade,
        ILogger<CertificateValidator> logger)
    {
        CertificatesRepository = certificatesRepository;
        EventFacade = eventFacade;
        _logger = logger;
    }

    /// <summary>
    /// Returns true only when every check yields ValidationResult.Ok; an empty chain is logged as
    /// ChainEmpty and returns false.
    /// </summary>
    public virtual bool AreSslCertificatesValid(in ValidationRequest request)
    {
        var certificates = request.Chain.ToCertInfo();
        return certificates.Length != 0
            ? ValidateSslCertificateChain(certificates, request)
            : ReportValidationFailure(ValidationResult.ChainEmpty, certificates);
    }

    protected virtual bool ValidateSslCertificateChain(
        CertInfoGeneral[] certificates,
        ValidationRequest request)
    {
        try
        {
            // X509Chain has a quirk of returning true even when chain is malformed (consists of a single root cert).
            // Manually check for this and actually report the certificate as invalid here.
            return certificates.Length == 1
                ? ValidateCertificate(certificates.GetRootCertificate(), ValidateRootCertificate, certificates)
                : ValidateCertificate(certificates.GetRootCertificate(), ValidateRootCertificate, certificates) &&
                  ValidateCertificate(certificates.GetLastCertificate(),
                      cert => ValidateLastCertificate(cert, request), certificates);
        }
        catch (Exception exception)
        {
            // Publishes the chain and exception as the notification that
            // CertificateValidationExceptionHandler turns into a rate-limited crash report; the
            // returned task is not awaited, so the false result below does not wait on it.
            EventFacade.PublishAsync(new CertificateValidationExceptionOccurred(request.Chain, exception));
            return ReportValidationFailure(ValidationResult.ExceptionOccured, certificates);
        }
    }

    /// <summary>
    /// Yields Ok only when the certificate's thumbprint maps to a trusted repository entry. A null
    /// certificate gives RootCertificateMissing before any lookup, so the null-forgiving access in
    /// IsRootCertificateTrusted never sees null.
    /// </summary>
    internal ValidationResult ValidateRootCertificate(X509Certificate2? rootCertificate)
    {
        if (rootCertificate is null)
        {
            return ValidationResult.RootCertificateMissing;
        }

        var retVal = IsRootCertificateTrusted(rootCertificate);

        if (retVal is ValidationResult.RootCertificateUntrusted)
        {
            CertificatesRepository.AddCertificate(rootCertificate);
        }

        return retVal;
    }

    internal ValidationResult ValidateLastCertificate(X509Certificate2? lastCertificate, in ValidationRequest request)
    {
        if (lastCertificate is null)
        {
            return ValidationResult.LastCertificateMissing;
        }

        // The chain is built per call and disposed on return; Build returning false for any reason
        // maps to LastCertificateUntrusted.
        using var chain = CreateValidationChain(in request);
        var retVal = chain.Build(lastCertificate)
            ? ValidationResult.Ok
            : ValidationResult.LastCertificateUntrusted;

        if (retVal is ValidationResult.LastCertificateUntrusted)
        {
            CertificatesRepository.AddCertificate(lastCertificate);
        }
        return retVal;
    }

    /// <summary>
    /// Always returns false, so callers can return its result directly as the validation outcome.
    /// </summary>
    protected bool ReportValidationFailure(ValidationResult validationResult, CertInfoGeneral[] certificates)
    {
        _logger.LogErrorForReport(validationResult.ToErrorMessage());

        foreach (var certificate in certificates)
        {
            _logger.LogWarningForReport(certificate.ToString());
        }

        LogTrustedCertificates();

        return false;
    }

    /// <summary>
    /// Runs one check and yields true only for Ok; any other result is logged through
    /// ReportValidationFailure, whose false becomes the return value. In the chain check, a failing
    /// root stops the end-certificate check by short-circuit.
    /// </summary>
    protected virtual bool ValidateCertificate(
        X509Certificate2? certificate,
        Func<X509Certificate2?, ValidationResult> validator,
        CertInfoGeneral[] certificates)
    {
        var isRootCertificateTrusted = validator.Invoke(certificate);
        return isRootCertificateTrusted is ValidationResult.Ok
            || ReportValidationFailure(isRootCertificateTrusted, certificates);
    }

    private ValidationResult IsRootCertificateTrusted(X509Certificate2? certificate)
    {
        return CertificatesRepository.Certificates.TryGetValue(
                certificate!.Thumbprint, out var certInfoGeneral) &&
            certInfoGeneral is not null &&
            certInfoGeneral.IsTrusted
            ? ValidationResult.Ok
            : ValidationResult.RootCertificateUntrusted;
    }

    private void LogTrustedCertificates()
    {
        // Skips enumerating the repository when debug logging is off.
        if (!_logger.IsEnabled(LogLevel.Debug))
        {
            return;
        }

        foreach (var cert in CertificatesRepository.Certificates.Values.Where(c => c.IsTrusted))
        {
            _logger.LogDebug(cert.ToString());
        }
    }

    private X509Chain CreateValidationChain(in ValidationRequest request)
    {
        var chain = new X509Chain
        {
            ChainPolicy =
            {
                RevocationMode = X509RevocationMode.NoCheck
            }
        };

        // Only trusted entries are offered; with FallbackToEmbeddedCertificateAuthorities false,
        // embedded entries are removed too, so only trusted non-embedded certificates reach
        // ExtraStore.
        var certificates = CertificatesRepository.Certificates
            .Where(kvp => kvp.Value.IsTrusted)
            .Select(kvp => kvp.Value).AsEnumerable();

        if (!request.FallbackToEmbeddedCertificateAuthorities)
        {
            certificates = certificates.Where(c => c.IsEmbedded == false);
        }

        chain.ChainPolicy.ExtraStore.AddRange(
            certificates.Select(c => c.Certificate).ToArray());

        return chain;
    }
}
