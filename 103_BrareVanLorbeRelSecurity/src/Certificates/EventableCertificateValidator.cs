/*
 * Extends the base certificate validator so that a failed check of a single certificate can raise
 * a user notification. A request's chain is turned into certificate info and handed to the
 * inherited chain validation, which can call back into ValidateCertificate. When a check fails,
 * the certificate's thumbprint is looked up in the shared repository. If the entry is known and
 * not yet shown, a CertificateNotFound event with the raw certificate bytes is published before
 * the failure is reported through the base class.
 */
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Certificates;
using BrareVan.LorbeRel.Security.Contracts.Models.Certificates;
using BrareVan.LorbeRel.Security.Extensions;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Security.Certificates;

internal class EventableCertificateValidator(
    IEventSource eventSource,
    IEnvironmentFacade environmentFacade,
    ILogger<EventableCertificateValidator> logger)
    : CertificateValidator(eventSource, environmentFacade, logger)
{
    private readonly IEventSource _eventSource = eventSource;
    private readonly IEnvironmentFacade _environmentFacade = environmentFacade;
    private readonly ILogger<EventableCertificateValidator> _logger = logger;

    public override bool AreSslCertificatesValid(in ValidationRequest request)
    {
        var certificates = request.Chain.ToCertInfo();
        return ValidateSslCertificateChain(certificates, request);
    }

    protected override bool ValidateCertificate(X509Certificate2 certificate,
        Func<X509Certificate2, ValidationResult> validator, CertInfoGeneral[] certificates)
    {
        var result = validator(certificate);

        if (result == ValidationResult.Success)
        {
            return true;
        }

        // The notification attempt runs before ReportValidationFailure, so it happens whatever
        // that call returns.
        ShowCertificateNotFoundMessage(certificate);

        return ReportValidationFailure(result, certificates);
    }

    private void ShowCertificateNotFoundMessage(X509Certificate2 certificate)
    {
        // A null certificate or an empty thumbprint cannot be looked up, so only an error is
        // logged.
        if (string.IsNullOrEmpty(certificate?.Thumbprint))
        {
            _logger.LogErrorForReport("Pop-up not shown: Certificate is missing a valid thumbprint");
            return;
        }

        // Unknown thumbprints, null entries and entries already shown are skipped without
        // publishing.
        if (CertificatesRepository.Certificates.TryGetValue(certificate.Thumbprint, out var certInfo)
            && certInfo is not null
            && !certInfo.IsShown)
        {
            EventFacade.PublishAndForget(new CertificateNotFound(certificate.RawData));
        }
    }
}
