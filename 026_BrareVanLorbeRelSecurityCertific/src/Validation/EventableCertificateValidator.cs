/*
 * Certificate validator that extends the base CertificateValidator in two ways.
 * AreSslCertificatesValid converts the request's chain into certificate info and runs the
 * inherited chain validation. When that fails, it passes the domain and chain to the
 * invalid-certificate notifier before returning the result. ValidateCertificate runs a single
 * check and treats the default result value as a pass, leaving any other value to the inherited
 * ReportValidationFailure.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Certificate;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using BrareVan.LorbeRel.Security.Certificates.Core.Enums;
using BrareVan.LorbeRel.Security.Certificates.Core.Extensions;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;
using BrareVan.LorbeRel.Security.Certificates.Core.Repositories;
using BrareVan.LorbeRel.Security.Certificates.Core.Validation;
using BrareVan.LorbeRel.Security.Contracts.Models.Certificates;
using LorbeRel.Core.Interfaces.Instrumentation;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Security.Certificates.App.Validation;

public class EventableCertificateValidator : CertificateValidator
{
    private readonly IEventSource _eventSource;
    private readonly IEnvironmentFacade _environmentFacade;
    private readonly IInvalidCertificateNotifier _mitmNotificationService;

    public EventableCertificateValidator(
        ICertificatesRepository certificatesRepository,
        IEventFacade eventFacade,
        IEventSource eventSource,
        IEnvironmentFacade environmentFacade,
        IInvalidCertificateNotifier mitmNotificationService,
        ILogger<CertificateValidator> logger)
        : base(certificatesRepository, eventFacade, logger)
    {
        _eventSource = eventSource;
        _environmentFacade = environmentFacade;
        _mitmNotificationService = mitmNotificationService;
    }

    public override bool AreSslCertificatesValid(in ValidationRequest request)
    {
        var certInfo = request.Chain.ToCertInfo();
        var isValid = ValidateSslCertificateChain(certInfo, request);
        if (!isValid)
        {
            _mitmNotificationService.SaveInvalidCertificate(request.Domain, request.Chain);
        }

        return isValid;
    }

    protected override bool ValidateCertificate(
        X509Certificate2 certificate,
        Func<X509Certificate2, ValidationResult> validator,
        CertInfoGeneral[] certificates
    )
    {
        var certificateState = validator.Invoke(certificate);

        // The || short-circuits, so ReportValidationFailure runs only for a non-default result,
        // and the certificate still counts as valid if that call returns true.
        return certificateState == default
            || ReportValidationFailure(certificateState, certificates);
    }
}
