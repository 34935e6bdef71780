/*
 * Fetches the user's current billing alert and keeps it only if it is valid, has a non-empty URL
 * and is one of two supported types. A kept alert becomes a BillingAlertModel with translation
 * keys and analytics labels for the UI; a dropped alert yields null and a warning log. When the
 * alert's button is used, OpenLinkWithTrustPass adds UTM parameters to the link through the
 * decorator, passes it to the TrustPass provider and opens the result in the browser. Beyond its
 * injected collaborators, the service holds only a fixed 30-second fetch timeout.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Resources;
using System.Threading;

namespace BrareVan.LorbeRel.Security.UI.BillingInformation;

public sealed class BillingAlertService : IBillingAlertService
{
    private readonly IBillingAlertProvider _provider;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IBillingAlertUtmDecorator _utmDecorator;
    private readonly IBrowser _browser;
    private readonly ILogger<BillingAlertService> _logger;
    /// <summary>
    /// Fixed at 30 seconds in the constructor and used only to cancel the provider fetch in
    /// GetBillingAlert.
    /// </summary>
    private readonly TimeSpan _timeout;

    public BillingAlertService(
        IBillingAlertProvider provider,
        ITrustPassUrlProvider trustPassUrlProvider,
        IBillingAlertUtmDecorator utmDecorator,
        IBrowser browser,
        ILogger<BillingAlertService> logger)
    {
        _provider = provider;
        _trustPassUrlProvider = trustPassUrlProvider;
        _utmDecorator = utmDecorator;
        _browser = browser;
        _logger = logger;
        _timeout = TimeSpan.FromSeconds(30);
    }

    public async Task<BillingAlertModel?> GetBillingAlert()
    {
        // Each call gets a fresh token that cancels after 30 seconds, and the source is disposed
        // when the method returns.
        using var cts = new CancellationTokenSource(_timeout);

        var alert = await _provider.GetBillingAlert(cts.Token).ConfigureAwait(false);

        if (!alert.IsValid)
        {
            return null;
        }

        // Both checks must pass: for example, an AutoRenewalInactive alert with an empty URL, or a
        // PaymentFailed alert with any URL, is logged and dropped.
        if (alert.AlertUrl is null or ""
            || alert.Type is not (AlertType.PaymentMethodExpires or AlertType.AutoRenewalInactive))
        {
            _logger.LogWarning(
                "Skipping alert with type [{Type}] and url [{AlertUrl}]",
                alert.Type,
                alert.AlertUrl);
            return null;
        }

        return ConvertToBillingAlertModel(alert);
    }

    public async Task OpenLinkWithTrustPass(
        string link,
        AlertType alertType,
        BillingAlertViewContext view)
    {
        // Tags are appended before the TrustPass step, so the provider receives the already tagged
        // link and the browser opens the provider's result.
        var linkWithUtm = _utmDecorator.AppendUtmTags(link, alertType, view);
        var urlWithTrustPass = await _trustPassUrlProvider.GetUrlWithTrustPass(linkWithUtm);
        await _browser.Open(urlWithTrustPass.ToString());
    }

    // Maps supported BE alert types to TranslationKeys registry.
    // Returns null for unsupported types.
    private BillingAlertModel? ConvertToBillingAlertModel(UserBillingAlert alert)
        => alert.Type switch
        {
            AlertType.PaymentMethodExpires => CreateModel(
                alert,
                TranslationKeys.BILLING_ALERT_PAYMENT_METHOD_EXPIRES_HEADER,
                TranslationKeys.BILLING_ALERT_PAYMENT_METHOD_EXPIRES_BODY,
                TranslationKeys.UPDATE_PAYMENT_METHOD,
                "payment_method",
                "payment_method"),
            AlertType.AutoRenewalInactive => CreateModel(
                alert,
                TranslationKeys.BILLING_ALERT_AUTO_RENEWAL_INACTIVE_HEADER,
                TranslationKeys.BILLING_ALERT_AUTO_RENEWAL_INACTIVE_BODY,
                TranslationKeys.TURN_ON_AUTO_RENEWAL,
                "auto_renewal_off",
                "turn_on_auto_renewal"),
            _ => LogFilteredOut(alert.Type)
        };

    /// <summary>
    /// Logs the chosen keys and builds the model, taking the link and the type straight from the
    /// alert.
    /// </summary>
    private BillingAlertModel CreateModel(
        UserBillingAlert alert,
        TranslationKeys headerKey,
        TranslationKeys bodyKey,
        TranslationKeys buttonTextKey,
        string analyticsLabel,
        string actionAnalyticsLabel)
    {
        _logger.LogInformation(
            "Showing alert type [{Type}] with TranslationKeys: [Header:{HeaderKey}] [Body:{BodyKey}]",
            alert.Type,
            headerKey,
            bodyKey);
        return new BillingAlertModel(
            headerKey,
            bodyKey,
            buttonTextKey,
            alert.AlertUrl,
            analyticsLabel,
            actionAnalyticsLabel,
            alert.Type);
    }

    private BillingAlertModel? LogFilteredOut(AlertType filteredType)
    {
        _logger.LogWarning(
            "Filtered out alert type [{Type}]. Wont show alert.",
            filteredType);
        return null;
    }
}
