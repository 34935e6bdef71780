/*
 * Shows a confirmation dialog when a certificate-not-found event arrives, so the user can trust
 * the unknown certificate. Handle rebuilds the certificate from the event's raw bytes.
 * CanShowPopup then checks that the app is ready, no dialog is open and this thumbprint was not
 * shown before. The dialog is reported to UI telemetry and the user's answer is awaited. On
 * acceptance the certificate is stored in the repository and a CertificateTrusted event is
 * published. After either answer the thumbprint is marked as shown, and the _isShowing flag shared
 * by these steps is cleared in finally.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Security.Certificates.App.Enums;
using BrareVan.LorbeRel.Security.Certificates.App.Extensions;
using BrareVan.LorbeRel.Security.Certificates.App.ViewModels;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;
using BrareVan.LorbeRel.Security.Certificates.Core.Repositories;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using BrareVan.UI.Localization.Extensions;
using CertInfoGeneral = BrareVan.LorbeRel.Security.Contracts.Models.Certificates.CertInfoGeneral;

namespace BrareVan.LorbeRel.Security.Certificates.App.Services;

public class UntrustedCertificateWarningService : IEventHandler<CertificateNotFound>
{
    /// <summary>
    /// Identifiers sent with the UI item events, naming the dialog and its two buttons.
    /// </summary>
    public const string Popup = "MITM_detected_popup";
    public const string TrustCertificate = "trust_certificate";
    public const string DontTrustCertificate = "dont_trust_certificate";

    private readonly ICertificatesRepository _certificatesRepository;
    private readonly IEventSource _eventSource;
    private readonly IDialogService _dialogService;
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly ILogger<UntrustedCertificateWarningService> _logger;
    /// <summary>
    /// True while a dialog is open; further events are ignored until the finally block resets it.
    /// </summary>
    private bool _isShowing;

    private const string CanonicalNameFieldKey = "CN=";

    public UntrustedCertificateWarningService(
        ICertificatesRepository certificatesRepository,
        IEventSource eventSource,
        IDialogService dialogService,
        IBridaLiaUiEvents uiEvents,
        ILogger<UntrustedCertificateWarningService> logger
    )
    {
        _certificatesRepository = certificatesRepository;
        _eventSource = eventSource;
        _dialogService = dialogService;
        _uiEvents = uiEvents;
        _logger = logger;
    }

    /// <summary>
    /// Must be set to true from outside before any popup can appear; while it is false every event
    /// returns without doing anything.
    /// </summary>
    public bool IsAppReady { get; set; }

    public async Task Handle(CertificateNotFound notification, CancellationToken cancellationToken)
    {
        await HandleCertificatePopup(notification);
    }

    private async Task HandleCertificatePopup(CertificateNotFound message)
    {
        // Builds a certificate object from the event's raw bytes; its thumbprint keys the
        // repository lookups below.
        var certDeepCopy = new X509Certificate2(message.RawCertificateData);

        if (!CanShowPopup(certDeepCopy.Thumbprint))
        {
            return;
        }

        try
        {
            _isShowing = true;

            _uiEvents.ItemShown(
                string.Empty,
                Popup,
                FendaTo.Core.Enums.UIItemType.DialogWindow,
                string.Empty
            );

            await ProcessUserDecision(certDeepCopy);

            // Reached only if the dialog finished without throwing, whether the user trusted or
            // rejected it; an exception skips this, so the certificate stays eligible for another
            // popup.
            _certificatesRepository.Certificates[certDeepCopy.Thumbprint].IsShown = true;
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Certificate pop-up handling failed");
        }
        finally
        {
            _isShowing = false;
        }
    }

    private bool CanShowPopup(string? thumbprint)
    {
        // Short-circuiting matters here: a null thumbprint or an open dialog returns false before
        // the repository is indexed.
        return (
                IsAppReady
            && !(thumbprint is null || _isShowing)
            && !_certificatesRepository.Certificates[thumbprint].IsShown
            );
    }

    private async Task ProcessUserDecision(X509Certificate2 certDeepCopy)
    {
        var viewModel = CreateDialogViewModel(certDeepCopy);
        var result = await _dialogService.ShowCustomConfirmationDialog(viewModel);

        // Any result other than Accept counts as a refusal: it is logged as a click on the
        // don't-trust button and nothing is stored.
        if (result != ConfirmationDialogResult.Accept)
        {
            _uiEvents.ItemClicked(
                Popup,
                DontTrustCertificate,
                FendaTo.Core.Enums.UIItemType.Button,
                string.Empty
            );

            return;
        }

        _uiEvents.ItemClicked(
            Popup,
            TrustCertificate,
            FendaTo.Core.Enums.UIItemType.Button,
            string.Empty
        );

        // The certificate is stored before the CertificateTrusted event is published, and the
        // event carries the certificate's raw bytes.
        _certificatesRepository.TrustCertificate(certDeepCopy);
        await _eventSource.Publish(new CertificateTrusted(certDeepCopy.RawData));
    }

    private static CertificateConfirmationDialogViewModel CreateDialogViewModel(
        X509Certificate2 certDeepCopy
    )
    {
        // A missing issuer or subject name falls back to the value for the Unknown key.
        var issuerName =
            certDeepCopy.IssuerName.Name
            ?? CertificateTranslationKeys.Unknown.GetEnumValue();
        var subjectName =
            certDeepCopy.SubjectName.Name
            ?? CertificateTranslationKeys.Unknown.GetEnumValue();

        var issuerNameTrimmed = ParseCertificateOwnersName(issuerName);
        var subjectNameTrimmed = ParseCertificateOwnersName(subjectName);

        var notBefore = certDeepCopy.NotBefore.ToShortDateStringLocalised();
        var notAfter = certDeepCopy.NotAfter.ToShortDateStringLocalised();

        return new CertificateConfirmationDialogViewModel(
            issuerNameTrimmed,
            subjectNameTrimmed,
            notBefore,
            notAfter,
            certDeepCopy.Thumbprint
        );
    }

    /// <summary>
    /// Returns the part of a distinguished name after the first "CN=", matched case-insensitively;
    /// for "O=Org, CN=Host" that is "Host". Everything after the match is kept. A name without
    /// "CN=" is returned unchanged, and so is the input when any exception occurs.
    /// </summary>
    private static string ParseCertificateOwnersName(string certName)
    {
        try
        {
            var index = certName.IndexOf(CanonicalNameFieldKey, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return certName;
            }

            return certName[
                (index + CanonicalNameFieldKey.Length)..
            ];
        }
        catch
        {
            return certName;
        }
    }
}
