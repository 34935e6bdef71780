/*
 * Lists the referrers recorded by the malicious website blocker, filters them by search text, and
 * lets the user open a details dialog, block or allow referrers and single URLs, remove entries,
 * clear history, turn the feature on or open a learn-more link. Activation starts a periodic
 * refresh and deactivation stops it. Each refresh stores the service's referrers in
 * CachedReferrers, newest Id first, and then rebuilds the bound collection, shown count and
 * FilterState through the dispatcher. The block, allow and remove handlers call the service first
 * and then refresh. The block and allow handlers also push the updated referrer into the shared
 * details view model so an open dialog shows the new state.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using RalsaFen.Controls.Collections;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Products.Contracts.Screens;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.ReferrersActions;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdvancedBrowsingProtection.Popups;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Features.AdvancedBrowsingProtection.Popups;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdvancedBrowsingProtection;

/// <summary>
/// The four IUiEventHandler implementations receive the in-process messages for showing a popup,
/// removing an entry and changing block status.
/// </summary>
public class MaliciousWebsiteBlockerViewModel : Screen, ISendAnalytics,
    Communication.InProcess.IUiEventHandler<MaliciousWebsiteReferrerBlockedStatusChanged>,
    Communication.InProcess.IUiEventHandler<MaliciousWebsiteReferrerUrlBlockedStatusChanged>,
    Communication.InProcess.IUiEventHandler<ShowMaliciousPopup>,
    Communication.InProcess.IUiEventHandler<RemoveMaliciousWebsite>
{
    /// <summary>
    /// Interval given to the periodic task in StartTimer. Handled messages also refresh the list
    /// immediately, outside this schedule.
    /// </summary>
    private readonly TimeSpan _referrerUpdateInterval = TimeSpan.FromSeconds(60);
    private readonly IPeriodicTask _periodicTask;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IWebProtectionService _webProtectionService;
    private readonly IDispatcher _dispatcher;
    private readonly IDialogProvider _dialogProvider;
    /// <summary>
    /// One details view model instance is reused for every popup. SetReferrer swaps its content, so
    /// the block-status handlers can update a dialog that is already open.
    /// </summary>
    private readonly MaliciousWebsiteBlockerDetailsViewModel _detailsPopupViewModel;
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<RemoteConfig> _remoteConfig;
    private readonly BrareVan.Infrastructure.Settings.Options.IWriteableOptions<AdvancedBrowsingProtectionSettings> _writeableAbpSettings;

    public MaliciousWebsiteBlockerViewModel(
        INavigationService navigationService,
        ICommandFactory commandFactory,
        IThreatProtectionStateMachine stateMachine,
        IThreatProtectionAnalytics analytics,
        IWebProtectionService webProtectionService,
        IDispatcher dispatcher,
        IPeriodicTask periodicTask,
        IDialogProvider dialogProvider,
        MaliciousWebsiteBlockerDetailsViewModel detailsPopupViewModel,
        IBrowser browser,
        IOptionsMonitor<RemoteConfig> remoteConfig,
        BrareVan.Infrastructure.Settings.Options.IWriteableOptions<AdvancedBrowsingProtectionSettings> writeableAbpSettings)
    {
        StateMachine = stateMachine;
        _analytics = analytics;
        _webProtectionService = webProtectionService;
        _dispatcher = dispatcher;
        _periodicTask = periodicTask;
        _dialogProvider = dialogProvider;
        _detailsPopupViewModel = detailsPopupViewModel;
        _browser = browser;
        _remoteConfig = remoteConfig;
        _writeableAbpSettings = writeableAbpSettings;

        NavigateBack = commandFactory.Create(
            nameof(NavigateBack),
            _ => navigationService.NavigateToAdvancedBrowsingProtectionTab(true));

        // The command parameter is a Referrer. ShowPopup ignores a null parameter.
        ShowPopUpCommand = commandFactory.Create<Referrer>(nameof(ShowPopUpCommand), ShowPopup);
        ClearStatsCommand = commandFactory.Create(nameof(ClearStatsCommand), ClearStats);
        TurnOnCommand = commandFactory.Create(nameof(TurnOnCommand), TurnOnMaliciousWebsiteBlocker);
        LearnMoreCommand = commandFactory.Create(nameof(LearnMoreCommand), OpenLearnMorePageInBrowser);
    }

    /// <summary>
    /// Bound list holding the filtered subset of CachedReferrers. It is replaced as a whole through
    /// ReplaceRange instead of being edited item by item.
    /// </summary>
    public ObservableRangeCollection<Referrer> MaliciousWebsites { get; } = [];

    /// <summary>
    /// Unfiltered snapshot sorted by descending Id. Equals on arrays compares references, so each
    /// fresh array from a refresh raises both notifications even when its contents are unchanged.
    /// TotalMaliciousWebsitesCount is notified here because it is derived from this array's length.
    /// </summary>
    public Referrer[] CachedReferrers
    {
        get;
        private set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(TotalMaliciousWebsitesCount));
            NotifyOfPropertyChange(nameof(CachedReferrers));
        }
    } = [];

    public IAsyncRelayCommand LearnMoreCommand { get; }

    public IAsyncRelayCommand NavigateBack
    {
        get;
        private init
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(NavigateBack));
        }
    }

    public IAsyncRelayCommand ShowPopUpCommand { get; }

    public IAsyncRelayCommand ClearStatsCommand { get; }

    public IAsyncRelayCommand TurnOnCommand { get; }

    /// <summary>
    /// Number of entries after filtering. It equals TotalMaliciousWebsitesCount whenever
    /// SearchPattern is empty.
    /// </summary>
    public int ShownMaliciousWebsitesCount
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(ShownMaliciousWebsitesCount));
        }
    }

    public IThreatProtectionStateMachine StateMachine { get; }

    /// <summary>
    /// While this is true, the timer refresh is skipped. Refreshes triggered by handled messages
    /// still run.
    /// </summary>
    public bool IsDetailsMenuOpen
    {
        get => field;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsDetailsMenuOpen));
        }
    }

    /// <summary>
    /// Ordinal comparison treats a case-only edit such as "abc" to "ABC" as a change, so the filter
    /// reruns. The matching itself is case-insensitive. Filtering runs synchronously in the setter
    /// before the property notification.
    /// </summary>
    public string SearchPattern
    {
        get => field;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            UpdateMaliciousWebsitesBasedOnText();
            NotifyOfPropertyChange(nameof(SearchPattern));
        }
    } = string.Empty;

    public int TotalMaliciousWebsitesCount => CachedReferrers.Length;

    /// <summary>
    /// Empty means no search text is set, whatever the item count. Normal means the pattern matched
    /// at least one name, and NotFound means it matched none. For example, pattern "xyz" against
    /// three cached names with no match gives a count of 0 and NotFound.
    /// </summary>
    public FilterState FilterState
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(FilterState));
        }
    }

    public Task Handle(ShowMaliciousPopup notification, CancellationToken cancellationToken)
    {
        // The cancellation token is passed along, but ShowPopup does not use it.
        return ShowPopup(notification.Referrer, cancellationToken);
    }

    /// <summary>
    /// The service removes the entry first, so the following refresh no longer returns it. The
    /// details view model is not touched here.
    /// </summary>
    public async Task Handle(RemoveMaliciousWebsite notification, CancellationToken cancellationToken)
    {
        await _webProtectionService.RemoveMaliciousWebsiteBlockerReferrerFromHistory(notification.ReferrerId);
        await UpdateMaliciousWebsites();
    }

    public async Task Handle(
        MaliciousWebsiteReferrerBlockedStatusChanged notification,
        CancellationToken cancellationToken)
    {
        // The service call must finish before the refresh so that the fetched list already carries
        // the new block state.
        if (notification.IsBlocked)
        {
            await _webProtectionService.BlockMaliciousWebsiteBlockerReferrer(notification.ReferrerId);
        }
        else
        {
            await _webProtectionService.AllowMaliciousWebsiteBlockerReferrer(notification.ReferrerId);
        }

        await UpdateMaliciousWebsites();

        // The referrer is looked up by Id in the freshly fetched array. If it is no longer
        // present, the details view model keeps its previous referrer.
        var affectedReferrer = CachedReferrers.FirstOrDefault(r => r.Id == notification.ReferrerId);
        if (affectedReferrer is null)
        {
            return;
        }

        _dispatcher.Invoke(() => _detailsPopupViewModel.SetReferrer(affectedReferrer), DispatcherPriority.Send);
    }

    public async Task Handle(
        MaliciousWebsiteReferrerUrlBlockedStatusChanged notification,
        CancellationToken cancellationToken)
    {
        // URL-level counterpart of the referrer handler. It sets the state of one URL under the
        // referrer, then refreshes and updates the popup in the same order.
        await _webProtectionService.SetMaliciousWebsiteBlockerBlockedState(
            notification.ReferrerId,
            notification.UrlId,
            notification.IsBlocked);
        await UpdateMaliciousWebsites();

        var affectedReferrer = CachedReferrers.FirstOrDefault(r => r.Id == notification.ReferrerId);
        if (affectedReferrer is null)
        {
            return;
        }

        _dispatcher.Invoke(() => _detailsPopupViewModel.SetReferrer(affectedReferrer), DispatcherPriority.Send);
    }

    public void SendScreenShownAnalytics()
    {
        _analytics.TabOrScreenShowed(
            "advanced_browsing_protection_index_v3",
            "malicious_website_blocker_view");
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // StartTimer returns early when the task is already running, so repeated activation does
        // not restart the schedule.
        StartTimer();
        await base.OnActivateAsync(cancellationToken);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        StopTimer();
        await base.OnDeactivateAsync(close, cancellationToken);
    }

    private async Task OpenLearnMorePageInBrowser(CancellationToken ct)
    {
        // The URL is read from the current remote config value at click time, so config updates
        // apply without recreating the view model.
        var link = _remoteConfig.CurrentValue.ThreatProtectionMaliciousWebsiteBlockerLearnMoreUrl.GetCurrent();
        _analytics.HyperlinkClicked(
            "malicious_website_blocker_view_v3",
            "learn_more");
        await _browser.Open(link);
    }

    private async Task TurnOnMaliciousWebsiteBlocker(CancellationToken cancellationToken)
    {
        _analytics.ButtonClicked(
            "malicious_website_blocker_view_v3",
            "turn_on");
        // Requests a Start of the malicious website blocker through the state machine and tags it
        // with the user-turn-on trigger.
        await StateMachine.ExecuteStateChange(
            new MaliciousWebsiteBlockerAction(),
            ExecuteAction.Start,
            true,
            ThreatProtectionFeatureTrigger.UserTurnOnFromAbp);
    }

    private async Task ClearStats(CancellationToken cancellationToken)
    {
        // History is cleared only after the confirmation step returns true.
        if (!await CanClearHistory())
        {
            return;
        }

        await ClearMaliciousWebsites();
    }

    private async Task<bool> CanClearHistory()
    {
        // Once the don't-show-again flag is stored, clearing proceeds with no dialog.
        if (_writeableAbpSettings.CurrentValue.MaliciousWebsiteTrackerClearHistoryDontShowAgainEnabled)
        {
            return true;
        }

        var clearHistoryInfoDialogProps = new DialogPropertiesWithCheckBox
        {
            Title = ThreatProtectionTranslationKeys.ThreatProtectionMalwareScannerClearHistoryDialogTitleText
                .GetEnumValue(),
            Message = ThreatProtectionTranslationKeys.ThreatProtectionWebProtectionClearHistoryDialogInfoDescriptionText
                .GetEnumValue(),
            CheckBoxText = ThreatProtectionTranslationKeys.ThreatProtectionDontAskAgainText.GetEnumValue(),
            YesButton = new DialogButton(ThreatProtectionTranslationKeys.ThreatProtectionClearHistoryConfirmText
                .GetEnumValue()),
            NoButton = new DialogButton(ThreatProtectionTranslationKeys.CancelText.GetEnumValue()),
            IsLarge = false,
            IsDraggingDisabled = true,
            UseDefaultScrolling = true,
        };

        _analytics.TabOrScreenShowed(
            "malicious_website_blocker_view_v3",
            "clear_stats_popup_view");

        var dialogMessage = await _dialogProvider.ShowMessageBoxWithCheckBox(clearHistoryInfoDialogProps);

        // The flag is written after every dialog. It becomes true only when the box is checked and
        // the user accepts. Checking the box and then cancelling stores false, so the dialog
        // appears again next time.
        var disableClearHistoryInfoDialog = dialogMessage is { CheckboxChecked: true } &&
            dialogMessage is { Result.Result: ConfirmationDialogResult.Accept };

        _writeableAbpSettings.Set(
            x => x.MaliciousWebsiteTrackerClearHistoryDontShowAgainEnabled,
            disableClearHistoryInfoDialog);

        // A null dialog result fails the pattern and yields false, the same as a cancel.
        return dialogMessage is { Result.Result: ConfirmationDialogResult.Accept };
    }

    private async Task ClearMaliciousWebsites()
    {
        // The local collection and cache are emptied before the service call, so the list clears
        // at once. The next refresh repopulates from whatever the service then returns.
        MaliciousWebsites.Clear();
        CachedReferrers = [];
        await _webProtectionService.ClearMaliciousWebsiteBlockerStats();
    }

    private Task ShowPopup(Referrer context, CancellationToken token)
    {
        if (context is null)
        {
            return Task.CompletedTask;
        }

        // The shared details view model must hold the referrer before the dialog binds to it as
        // its DataContext.
        _dispatcher.Invoke(() => _detailsPopupViewModel.SetReferrer(context), DispatcherPriority.Send);

        var properties = new DialogProperties
        {
            YesButton = DialogButton.Empty,
            NoButton = DialogButton.Close,
            IsLarge = true,
            DialogType = DialogType.Default,
            IsDraggingDisabled = true,
            UseDefaultScrolling = true,
            DataContext = _detailsPopupViewModel,
        };

        _analytics.TabOrScreenShowed(
            "malicious_website_blocker_view_v3",
            "page_blocked_dialog");

        // The dialog task is discarded through SafeIgnore instead of being awaited. The command
        // therefore completes right away rather than staying busy while the dialog is open.
        _dialogProvider.Show<MaliciousWebsiteBlockerDetailsView>(properties).SafeIgnore();
        return Task.CompletedTask;
    }

    private void StartTimer()
    {
        if (_periodicTask.IsRunning)
        {
            return;
        }

        _periodicTask.SetInterval(_referrerUpdateInterval);
        // executeImmediately fills the list on activation instead of only after the first
        // 60-second wait.
        _periodicTask.Start(UpdateMaliciousWebsitesCollectionOnTimer, executeImmediately: true);
    }

    private void StopTimer()
    {
        _periodicTask.Stop();
    }

    private async Task UpdateMaliciousWebsitesCollectionOnTimer(CancellationToken cancellationToken)
    {
        // When the web protection service is not started, the previous list is left as it is.
        if (!await _webProtectionService.IsStarted())
        {
            return;
        }

        // The list is not replaced while the details menu is open.
        if (IsDetailsMenuOpen)
        {
            return;
        }

        await UpdateMaliciousWebsites();
    }

    /// <summary>
    /// Shared refresh used by the timer and all handlers except ShowMaliciousPopup.
    /// </summary>
    private async Task UpdateMaliciousWebsites()
    {
        var referrers = await _webProtectionService.GetMaliciousWebsiteBlockerReferrers();
        // Sorting is by descending Id. For example, Ids 3, 7, 5 become 7, 5, 3.
        CachedReferrers = referrers.OrderByDescending(x => x.Id).ToArray();
        // The bound collection and its counters are rebuilt through the dispatcher at Send
        // priority, whichever thread the awaited call resumed on.
        _dispatcher.Invoke(UpdateMaliciousWebsitesBasedOnText, DispatcherPriority.Send);
    }

    private void UpdateMaliciousWebsitesBasedOnText()
    {
        // With a pattern, only names containing it, ignoring case, are shown. With an empty
        // pattern, every cached referrer is shown.
        if (SearchPattern.Length > 0)
        {
            var referrers = CachedReferrers
                .Where(x => x.Name.ContainsIgnoringCase(SearchPattern))
                .ToArray();

            ShownMaliciousWebsitesCount = referrers.Length;
            MaliciousWebsites.ReplaceRange(referrers);
            // For example, 2 matches out of 5 cached entries set a shown count of 2 and Normal,
            // while the total stays 5.
            FilterState = ShownMaliciousWebsitesCount > 0 ? FilterState.Normal : FilterState.NotFound;
        }
        else
        {
            ShownMaliciousWebsitesCount = CachedReferrers.Length;
            FilterState = FilterState.Empty;
            MaliciousWebsites.ReplaceRange(CachedReferrers);
        }
    }
}
