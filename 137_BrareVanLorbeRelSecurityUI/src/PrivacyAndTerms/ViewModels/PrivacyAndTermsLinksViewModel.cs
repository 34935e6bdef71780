/*
 * Backs the privacy-and-terms links: four commands each open one document in the browser. The
 * privacy policy, terms of service and auto-renewal terms URLs come from localized remote
 * configuration entries. They are read through CurrentValue on every click, so updated
 * configuration applies without recreating the view model. The accessibility statement uses a
 * fixed URL. All four route through OpenLink, which logs a user-journey event and reports a UI
 * click before opening the link.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Security.UI.PrivacyAndTerms.ViewModels;

public sealed class PrivacyAndTermsLinksViewModel : Screen
{
    /// <summary>
    /// Names passed to LogUserJourneyEvent, one per command, so each link click is logged under its
    /// own journey event.
    /// </summary>
    private const string ReadPrivacyPolicyUserJourneyEventName = "ReadPrivacyPolicyClicked";
    private const string ReadTermsOfServiceUserJourneyEventName = "ReadTermsOfServiceClicked";
    private const string ReadAutoRenewalTermsUserJourneyEventName = "ReadAutoRenewalTermsClicked";
    private const string ReadAccessibilityStatementUserJourneyEventName = "ReadAccessibilityStatementClicked";

    private readonly ILogger<PrivacyAndTermsLinksViewModel> _logger;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _uiEvents;

    public PrivacyAndTermsLinksViewModel(
        ILogger<PrivacyAndTermsLinksViewModel> logger,
        ICommandFactory commandFactory,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IBrowser browser,
        IBridaLiaUiEvents uiEvents)
    {
        _logger = logger;
        _remoteConfig = remoteConfig;
        _browser = browser;
        _uiEvents = uiEvents;

        // Each command is registered under its property name and bound to the matching private
        // handler below.
        ReadPrivacyPolicyCommand = commandFactory.Create(nameof(ReadPrivacyPolicyCommand), ReadPrivacyPolicy);
        ReadTermsOfServiceCommand = commandFactory.Create(nameof(ReadTermsOfServiceCommand), ReadTermsOfService);
        ReadAutoRenewalTermsCommand = commandFactory.Create(nameof(ReadAutoRenewalTermsCommand), ReadAutoRenewalTerms);
        ReadAccessibilityStatementCommand = commandFactory.Create(nameof(ReadAccessibilityStatementCommand), ReadAccessibilityStatement);
    }

    public IAsyncRelayCommand ReadPrivacyPolicyCommand { get; }

    public IAsyncRelayCommand ReadTermsOfServiceCommand { get; }

    public IAsyncRelayCommand ReadAutoRenewalTermsCommand { get; }

    public IAsyncRelayCommand ReadAccessibilityStatementCommand { get; }

    private Task ReadPrivacyPolicy(CancellationToken cancellationToken)
    {
        // A new LocalizedJsonString wraps the configured value, and GetCurrent selects the current
        // entry. If that yields null, OpenLink logs an error instead of opening anything.
        return OpenLink(
            ReadPrivacyPolicyUserJourneyEventName,
            "privacy_policy",
            new LocalizedJsonString(_remoteConfig.CurrentValue.SettingsPrivacyPolicyUrlLocalized).GetCurrent(),
            "Privacy Policy");
    }

    private Task ReadTermsOfService(CancellationToken cancellationToken)
    {
        return OpenLink(
            ReadTermsOfServiceUserJourneyEventName,
            "terms_of_service",
            new LocalizedJsonString(_remoteConfig.CurrentValue.SettingsTermsOfServiceUrlLocalized).GetCurrent(),
            "Terms of Service");
    }

    private Task ReadAutoRenewalTerms(CancellationToken cancellationToken)
    {
        return OpenLink(
            ReadAutoRenewalTermsUserJourneyEventName,
            "auto_renewal_terms",
            new LocalizedJsonString(_remoteConfig.CurrentValue.SettingsAutoRenewalTermsUrlLocalized).GetCurrent(),
            "Auto-renewal Terms");
    }

    private Task ReadAccessibilityStatement(CancellationToken cancellationToken)
    {
        // This link does not come from remote configuration, so the null branch in OpenLink never
        // applies to it.
        return OpenLink(
            ReadAccessibilityStatementUserJourneyEventName,
            "accessibility_statement",
            "https://vpn-provider.example/accessibility-statement/",
            "Accessibility Statement");
    }

    /// <summary>
    /// Logging and the click event happen before the null check, so a click is recorded even when
    /// no URL is available. urlTypeForLogging only feeds the error message.
    /// </summary>
    private async Task OpenLink(string userJourneyEventName, string uiEventItemName, string url, string urlTypeForLogging)
    {
        _logger.LogUserJourneyEvent(userJourneyEventName);
        // The click is reported under the privacy_and_terms screen with an empty value argument.
        _uiEvents.ItemClicked(
            "privacy_and_terms",
            uiEventItemName,
            UIItemType.Button,
            string.Empty);
        if (url is null)
        {
            _logger.LogError("Failed to retrieve {urlTypeForLogging} URL from RemoteConfig, nothing to show!", urlTypeForLogging);
            return;
        }
        await _browser.Open(url);
    }
}
