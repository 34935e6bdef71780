/*
 * Keeps one referrer details popup per referrer id, holding their view models in a dictionary. To
 * show a popup, it first focuses an existing one for that id. Otherwise it fills the referrer's
 * detected URLs, picks the popup kind, creates the matching view model, records it and opens the
 * dialog. Close calls only ask the view models to close; entries leave the dictionary when a
 * WebPopupClose event arrives for that id. A web protection state change to StartedUnavailable
 * closes every open popup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ReferrerDetails;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.ReferrerDetails;
using BrareVan.UI.Commands;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class ThreatProtectionReferrersPopupsManager :
    IThreatProtectionReferrersPopupsManager,
    IUiEventHandler<WebPopupClose>,
    IUiEventHandler<WebProtectionRunningStateChanged>
{
    /// <summary>
    /// Keyed by Referrer.Id; an entry is added in ShowReferrerDetailsPopup and removed only by the
    /// WebPopupClose handler.
    /// </summary>
    private readonly Dictionary<int, ReferrersDetailsViewModel> _openedPopups = [];

    private readonly IEventFacade _eventFacade;
    private readonly IWebProtectionService _webProtectionService;
    private readonly ICommandFactory _commandFactory;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _threatProtectionFeatureConfig;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IDialogProvider _dialogProvider;
    private readonly ITranslationProvider _translationProvider;

    public ThreatProtectionReferrersPopupsManager(
        ITranslationProvider translationProvider,
        IEventFacade eventFacade,
        IWebProtectionService webProtectionService,
        ICommandFactory commandFactory,
        ILoggerFactory loggerFactory,
        IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig,
        IDialogProvider dialogProvider,
        IBrowser browser,
        IThreatProtectionAnalytics analytics)
    {
        _translationProvider = translationProvider;
        _eventFacade = eventFacade;
        _webProtectionService = webProtectionService;
        _commandFactory = commandFactory;
        _dialogProvider = dialogProvider;
        _analytics = analytics;
        _loggerFactory = loggerFactory;
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
    }

    public async Task ShowReferrerDetailsPopup(Referrer referrer, ReferrerDetailsPopupKind popupKind)
    {
        _analytics.TabOrScreenShowed(string.Empty, "threat_protection_web_pop_up");
        // An already open popup for the referrer is focused instead of opening a second one, and
        // the analytics event above is still sent.
        if (_openedPopups.TryGetValue(referrer.Id, out var existingPopup))
        {
            existingPopup.Focus();
            return;
        }

        // The Id is checked again after this await, since an overlapping call for the same
        // referrer may have added its popup in the meantime.
        await _webProtectionService.FillWithAdvancedBrowsingProtectionDetectedUrls(referrer);
        if (_openedPopups.TryGetValue(referrer.Id, out existingPopup))
        {
            existingPopup.Focus();
            return;
        }

        // Example: with Phase3 on and the first detected tracker in ScamDetection, a request for
        // AdAndTrackerBlocker becomes ScamAndFraudAlert. With no trackers, FirstOrDefault yields
        // null, the pattern fails and the requested kind is kept.
        ReferrerDetailsPopupKind typeSensitivePopupKind = _threatProtectionFeatureConfig.CurrentValue.IsPhase3Enabled
            && referrer.DetectedTrackers.FirstOrDefault()?.ThreatCategory is BlockableCategory.Allowed or BlockableCategory.ScamDetection
            ? ReferrerDetailsPopupKind.ScamAndFraudAlert
            : popupKind;
        var popupViewModel = DeterminePopupViewModel(typeSensitivePopupKind);
        // A kind that DeterminePopupViewModel does not map yields null, so nothing is recorded or
        // shown.
        if (popupViewModel is null)
        {
            return;
        }

        // The view model's initialisation is not awaited, so the dialog may open before it
        // finishes.
        popupViewModel.InitWithReferer(referrer).SafeIgnore();
        // Recording the entry before the dialog opens lets a repeat call for the same id find and
        // focus it.
        _openedPopups.Add(referrer.Id, popupViewModel);
        await ShowPopup(typeSensitivePopupKind, popupViewModel);
    }

    private Task ShowPopup(
        ReferrerDetailsPopupKind referrerDetailsPopupKind,
        ReferrersDetailsViewModel? activityListPopupViewModel)
    {
        if (activityListPopupViewModel is null)
        {
            return Task.CompletedTask;
        }

        // Advanced browsing and scam alerts share one view type; a kind not listed here shows
        // nothing.
        switch (referrerDetailsPopupKind)
        {
            case ReferrerDetailsPopupKind.AdvancedBrowsingProtection:
            case ReferrerDetailsPopupKind.ScamAndFraudAlert:
                _dialogProvider.ShowPopup<AdvancedBrowserProtectionReferrerDetailsView>(activityListPopupViewModel).SafeIgnore();
                break;
            case ReferrerDetailsPopupKind.AdAndTrackerBlocker:
                _dialogProvider.ShowPopup<AdTrackerBlockerReferrerDetailsView>(activityListPopupViewModel).SafeIgnore();
                break;
        }

        return Task.CompletedTask;
    }

    public void CloseReferrerDetailsPopup(int referrerId)
    {
        if (!_openedPopups.TryGetValue(referrerId, out var popupViewModel))
        {
            return;
        }
        // This only asks the view model to close; the dictionary entry stays until WebPopupClose
        // for this id is handled.
        popupViewModel.Close(default);
    }

    public void CloseAllReferrerDetailsPopups()
    {
        CloseAllOpenPopups(default);
    }

    public int[] GetOpenPopupsReferrersIds()
    {
        // Returns a new array of the current keys rather than a live view of the dictionary.
        return [.. _openedPopups.Keys];
    }

    public void UpdateReferrerPopupDetails(int id, bool isBlocked)
    {
        // The id must belong to an open popup; an unknown id makes the indexer throw
        // KeyNotFoundException.
        _openedPopups[id].UpdateState(isBlocked);
    }

    public async Task Handle(WebPopupClose message, CancellationToken cancellationToken)
    {
        // Removing the entry lets a later ShowReferrerDetailsPopup for the same referrer open a
        // fresh popup.
        if (_openedPopups.ContainsKey(message.Id))
        {
            _ = _openedPopups.Remove(message.Id);
        }
        await Task.CompletedTask;
    }

    public async Task Handle(WebProtectionRunningStateChanged message, CancellationToken token)
    {
        // Only StartedUnavailable closes popups; other states leave them open.
        if(message.State == ThreatProtectionFeatureState.StartedUnavailable)
        {
            CloseAllOpenPopups(token);
        }
    }

    /// <summary>
    /// Both view model types receive the same dependencies plus a logger typed to themselves, and
    /// ScamAndFraudAlert reuses the advanced browsing view model.
    /// </summary>
    private ReferrersDetailsViewModel? DeterminePopupViewModel(ReferrerDetailsPopupKind popupKind) =>
        popupKind switch
        {
            ReferrerDetailsPopupKind.AdvancedBrowsingProtection or ReferrerDetailsPopupKind.ScamAndFraudAlert =>
                new AdvancedBrowserProtectionReferrerDetailsViewModel(
                    _eventFacade,
                    _webProtectionService,
                    _commandFactory,
                    _translationProvider,
                    _threatProtectionFeatureConfig,
                    _loggerFactory.CreateLogger<AdvancedBrowserProtectionReferrerDetailsViewModel>()),
            ReferrerDetailsPopupKind.AdAndTrackerBlocker =>
                new AdTrackerBlockerReferrerDetailsViewModel(
                    _eventFacade,
                    _webProtectionService,
                    _commandFactory,
                    _translationProvider,
                    _threatProtectionFeatureConfig,
                    _loggerFactory.CreateLogger<AdTrackerBlockerReferrerDetailsViewModel>()),
            _ => null,
        };

    private void CloseAllOpenPopups(CancellationToken ct = default)
    {
        // Each open view model is asked to close with the given token; entries are not removed
        // here.
        foreach (KeyValuePair<int, ReferrersDetailsViewModel> popup in _openedPopups)
        {
            popup.Value.Close(ct);
        }
    }
}
