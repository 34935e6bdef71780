/*
 * Provides the trusted domains tab of advanced browsing protection. It specializes the shared
 * TrustedAndAllowedDomains base so that referrers are fetched and blocked through the advanced
 * browsing protection calls of IWebProtectionService. User actions such as block one, block all,
 * untrust all and show details send analytics or user journey logs, then hand off to the base
 * class or the popups manager. The tab title is read from a translation key and re-announced on
 * every language change. The subscription made in the constructor is released only in Dispose.
 */
#nullable disable

using BrareVan.UI.Localization.Interfaces;
using BrareVan.UI.Commands;
using CommunityToolkit.Mvvm.Input;
using global::LorbeRel.Application.Localization.Interfaces;
using global::LorbeRel.Core.Interfaces.Settings;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Tab;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using Referrer = BrareVan.LorbeRel.ThreatProtection.UI.Models.Referrer;
using BrareVan.LorbeRel.ThreatProtection.UI.Commands;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.SystemHelpers;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.Common;
using global::LorbeRel.Core.Extensions;
using global::LorbeRel.Resources;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.AdvancedBrowsingProtection;

public sealed class TrustedDomainsViewModel : TrustedAndAllowedDomains, ITabItem, IDisposable
{
    private readonly ITranslationProvider _translationProvider;
    /// <summary>
    /// The constructor stores its ILogger&lt;TrustedDomainsViewModel&gt; here. That assignment
    /// compiles because ILogger&lt;T&gt; is covariant in its type parameter.
    /// </summary>
    private readonly ILogger<TrustedAndAllowedDomains> _logger;
    private readonly ICommandFactory _commandFactory;
    private readonly IBrowser _browser;
    private readonly IRemoteConfigSettingsManager _remoteConfig;

    public TrustedDomainsViewModel(
        ITranslationProvider translationProvider,
        IEventFacade eventFacade,
        IWebProtectionService webProtectionService,
        IThreatProtectionReferrersPopupsManager referrersPopupsManager,
        ILogger<TrustedDomainsViewModel> logger,
        ICommandFactory commandFactory,
        IBrowser browser,
        IRemoteConfigSettingsManager remoteConfig)
        : base(eventFacade, webProtectionService, referrersPopupsManager, logger)
    {
        _translationProvider = translationProvider;
        _logger = logger;
        _commandFactory = commandFactory;
        _browser = browser;
        _remoteConfig = remoteConfig;

        // Paired with StopExecutingOnLanguageChanged in Dispose, so each instance needs one
        // Dispose call to drop its handler.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        // The view passes the bound Referrer as the command parameter.
        ShowPopUpCommand = _commandFactory.Create<Referrer>("ShowPopUpCommand", ShowPopup);
    }

    private IAsyncRelayCommand _showPopUpCommand;

    public IAsyncRelayCommand ShowPopUpCommand
    {
        get => _showPopUpCommand;
        private init
        {
            if (Equals(_showPopUpCommand, value))
            {
                return;
            }

            _showPopUpCommand = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// There is no backing field: the getter reads the translation every time, so
    /// HandleLanguageChanged only has to raise a notification. The setter stores nothing; it raises
    /// a notification only when value differs from the current translation.
    /// </summary>
    public string Name
    {
        get => TranslationKeys.AdvancedBrowsingProtectionTrustedDomainsTitle.GetValue();
        set
        {
            if (string.Equals(Name, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange();
        }
    }

    private bool _showIcon;

    public bool ShowIcon
    {
        get => _showIcon;
        set
        {
            if (_showIcon == value)
            {
                return;
            }

            _showIcon = value;
            NotifyOfPropertyChange();
        }
    }

    private IconTypes _iconType;

    public IconTypes IconType
    {
        get => _iconType;
        set
        {
            if (_iconType == value)
            {
                return;
            }

            _iconType = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Removes the language handler added in the constructor. After this, Name no longer notifies
    /// on language changes.
    /// </summary>
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }

    /// <summary>
    /// Analytics is sent first, then the base class's ResumeBlockingAndUntrust is awaited.
    /// </summary>
    public async Task UntrustAllDomains()
    {
        SendAnalytics("untrust_all_domains", "advanced_browsing_protection_index");
        await ResumeBlockingAndUntrust();
    }

    /// <summary>
    /// Logs analytics and the user journey event, then opens the details popup with the
    /// AdvancedBrowsingProtection kind.
    /// </summary>
    public override async Task ShowDetails(Referrer referrer)
    {
        SendAnalytics("show_details_allowed", "advanced_browsing_protection_index");
        _logger.LogUserJourneyEvent(ApplicationEvent.WebProtectionReferrerDetailsClicked);
        await ReferrersPopupsManager.ShowReferrerDetailsPopup(
            referrer, ReferrerDetailsPopupKind.AdvancedBrowsingProtection);
    }

    /// <summary>
    /// A null referrer is ignored, so no analytics, log or popup happens for it.
    /// </summary>
    public async Task ShowPopup(Referrer context, CancellationToken token)
    {
        if (context is not null)
        {
            await ShowDetails(context);
        }
    }

    /// <summary>
    /// The URL is read from remote configuration on every call. The method reuses the scam and
    /// fraud alert learn-more URL.
    /// </summary>
    public async Task RaiseLearnMoreLinkBrowser(CancellationToken token)
    {
        var learnMoreUrl = await _remoteConfig.GetAdvancedBrowsingProtectionScamAndFraudAlertLearnMoreUrl();
        await _browser.Open(learnMoreUrl);
    }

    /// <summary>
    /// Override that points the base class at the advanced browsing protection referrer list.
    /// </summary>
    protected override Task<Referrer[]> GetReferrers()
    {
        return WebProtectionService.GetAdvancedBrowsingProtectionReferrers();
    }

    /// <summary>
    /// Logs the block journey event for each referrer id it blocks through the advanced browsing
    /// protection service.
    /// </summary>
    protected override Task Block(int referrerId)
    {
        _logger.LogUserJourneyEvent(ApplicationEvent.WebProtectionBlockReferrerClicked);
        return WebProtectionService.BlockAdvancedBrowsingProtectionReferrer(referrerId);
    }

    /// <summary>
    /// All detail popups are closed before the base BlockAll runs.
    /// </summary>
    public override Task BlockAll()
    {
        SendAnalytics("block_all_domains", "advanced_browsing_protection_index");
        _logger.LogUserJourneyEvent(ApplicationEvent.WebProtectionClearBlockedAttemptsClicked);
        ReferrersPopupsManager.CloseAllReferrerDetailsPopups();

        return base.BlockAll();
    }

    /// <summary>
    /// Sends analytics and the block journey event, then delegates to the base BlockSingle.
    /// </summary>
    public override Task BlockSingle(int referrerId)
    {
        SendAnalytics("block_this_domain", "advanced_browsing_protection_index");
        _logger.LogUserJourneyEvent(ApplicationEvent.WebProtectionBlockReferrerClicked);
        return base.BlockSingle(referrerId);
    }

    /// <summary>
    /// Raising the Name notification makes bindings re-read the translated title.
    /// </summary>
    private void HandleLanguageChanged(object sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(Name));
    }
}
