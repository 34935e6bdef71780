/*
 * Drives a WPF screen that lists detected threats from a shared ThreatInfoList, filtered by the
 * selected tab, capped per tab, sorted and grouped into buckets, with commands to manage or remove
 * single threats. On activation it builds one grouped view over the list, subscribes weakly to the
 * list's changes and applies any tab passed in by navigation; deactivation removes that
 * subscription. The view's filter, sort comparer and group converter all read SelectedTab through
 * closures, so changing the tab only needs a Refresh of the view. The manage and remove commands
 * route each threat by category to dialogs, the web or file protection service or published
 * messages, and each reports the click to analytics.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Handlers;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Lists;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AntiMalware.Popups;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Modals;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Dialog;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.UI.Commands;
using ThreatProtection.Contracts.FileProtection;
using static ThreatProtection.Contracts.FileProtection.FileProtectionCommands;

namespace BrareVan.LorbeRel.ThreatProtection
    .UI.ViewModels.Main.Protect.Pro;

public sealed class ProtectionActivityViewModel
    : Screen
{
    /// <summary>
    /// Per-tab cap on shown rows, enforced by IsWithinDisplayLimit: a threat is shown only while
    /// fewer than this many newer peers exist, so the newest has 0 and the 100th has 99 and both
    /// show, while the 101st has 100 and is hidden.
    /// </summary>
    private const int MaxDisplayedThreats = 100;

    /// <summary>
    /// Starts true to match the default tab; ApplyTab later keeps exactly one of these five flags
    /// true.
    /// </summary>
    private bool _isAllThreatsSelected = true;
    private bool _isRecommendedActionsSelected;
    private bool _isMaliciousFilesSelected;
    private bool _isMaliciousWebsitesSelected;
    private bool _isAdsAndTrackersSelected;
    private ProtectionActivityTab _selectedTab;
    private ProtectionActivityTab? _pendingNavTab;
    private bool _hasThreats;
    private ICollectionView? _groupedThreats;

    private readonly INavigator _navigator;
    private readonly ThreatInfoList _threatInfoList;
    private readonly IDialogProvider _dialogProvider;
    private readonly IEventFacade _eventFacade;
    private readonly IWebProtectionManageThreatHandler _webProtectionThreatHandler;
    private readonly IWebProtectionService _webProtectionService;
    private readonly IFileProtectionService _fileProtectionService;
    private readonly ILogger<ProtectionActivityViewModel> _log;
    private readonly IWindowManager _windowManager;
    private readonly ProtectionHistoryModalViewModel _historyModalViewModel;
    private readonly MalwareModalViewModel _malwareModalViewModel;
    private readonly IThreatProtectionAnalytics _analytics;

    public bool IsAllThreatsSelected
    {
        get => _isAllThreatsSelected;
        set
        {
            if (_isAllThreatsSelected == value)
            {
                return;
            }

            _isAllThreatsSelected = value;
            NotifyOfPropertyChange(nameof(IsAllThreatsSelected));
        }
    }

    public bool IsRecommendedActionsSelected
    {
        get => _isRecommendedActionsSelected;
        set
        {
            if (_isRecommendedActionsSelected == value)
            {
                return;
            }

            _isRecommendedActionsSelected = value;
            NotifyOfPropertyChange(nameof(IsRecommendedActionsSelected));
        }
    }

    public bool IsMaliciousFilesSelected
    {
        get => _isMaliciousFilesSelected;
        set
        {
            if (_isMaliciousFilesSelected == value)
            {
                return;
            }

            _isMaliciousFilesSelected = value;
            NotifyOfPropertyChange(nameof(IsMaliciousFilesSelected));
        }
    }

    public bool IsMaliciousWebsitesSelected
    {
        get => _isMaliciousWebsitesSelected;
        set
        {
            if (_isMaliciousWebsitesSelected == value)
            {
                return;
            }

            _isMaliciousWebsitesSelected = value;
            NotifyOfPropertyChange(nameof(IsMaliciousWebsitesSelected));
        }
    }

    public bool IsAdsAndTrackersSelected
    {
        get => _isAdsAndTrackersSelected;
        set
        {
            if (_isAdsAndTrackersSelected == value)
            {
                return;
            }

            _isAdsAndTrackersSelected = value;
            NotifyOfPropertyChange(nameof(IsAdsAndTrackersSelected));
        }
    }

    /// <summary>
    /// Counts over the whole list, not the filtered view, so the badge ignores the selected tab and
    /// the display cap; it is recomputed on every read, and NotifyActiveThreatsChanged raises
    /// change notices for it and both properties derived from it.
    /// </summary>
    public int ActiveThreatsCount => _threatInfoList.Count(threat => threat.IsRecommendedAction());

    public bool HasActiveThreats => ActiveThreatsCount > 0;

    /// <summary>
    /// Caps the badge text: a count of 99 shows "99" and 100 shows "99+".
    /// </summary>
    public string ActiveThreatsCountText => ActiveThreatsCount > 99
        ? "99+"
        : ActiveThreatsCount.ToString();

    public ProtectionActivityTab SelectedTab
    {
        get => _selectedTab;
        set
        {
            if (_selectedTab == value)
            {
                return;
            }
            _selectedTab = value;
            NotifyOfPropertyChange(nameof(SelectedTab));
        }
    }

    /// <summary>
    /// Reflects whether the filtered view has any visible rows under the current tab; it is kept
    /// current by UpdateHasThreats, not computed on read.
    /// </summary>
    public bool HasThreats
    {
        get => _hasThreats;
        set
        {
            if (_hasThreats == value)
            {
                return;
            }

            _hasThreats = value;
            NotifyOfPropertyChange(nameof(HasThreats));
        }
    }

    /// <summary>
    /// Stays null until the first activation builds it, so any code that reads it before then has
    /// to handle null, as the ?. calls here do.
    /// </summary>
    public ICollectionView? GroupedThreats
    {
        get => _groupedThreats;
        private set
        {
            if (Equals(_groupedThreats, value))
            {
                return;
            }

            _groupedThreats = value;
            NotifyOfPropertyChange(nameof(GroupedThreats));
        }
    }

    public ObservableCollection<ThreatInfo> ThreatItems { get; }
        = [];

    public IAsyncRelayCommand HistoryModal { get; }

    public IAsyncRelayCommand<ProtectionActivityTab> SelectTabCommand { get; }

    public IAsyncRelayCommand NavigateBackCommand { get; }

    public IAsyncRelayCommand<ThreatInfo> ManageThreatCommand { get; }

    public IAsyncRelayCommand<ThreatInfo> RemoveFromHistoryCommand { get; }

    public ProtectionActivityViewModel(
        ThreatInfoList threatInfoList,
        INavigator navigator,
        ICommandFactory commandFactory,
        IDialogProvider dialogProvider,
        IEventFacade eventFacade,
        IWebProtectionManageThreatHandler webProtectionThreatHandler,
        IWebProtectionService webProtectionService,
        IFileProtectionService fileProtectionService,
        ILogger<ProtectionActivityViewModel> log,
        IWindowManager windowManager,
        ProtectionHistoryModalViewModel historyModalViewModel,
        MalwareModalViewModel malwareModalViewModel,
        IThreatProtectionAnalytics analytics)
    {
        _threatInfoList = threatInfoList;
        _navigator = navigator;
        _dialogProvider = dialogProvider;
        _eventFacade = eventFacade;
        _webProtectionThreatHandler = webProtectionThreatHandler;
        _webProtectionService = webProtectionService;
        _fileProtectionService = fileProtectionService;
        _log = log;
        _windowManager = windowManager;
        _historyModalViewModel = historyModalViewModel;
        _malwareModalViewModel = malwareModalViewModel;
        _analytics = analytics;

        // The factory is used only here to wrap each handler as a named async command and is not
        // kept afterwards.
        SelectTabCommand = commandFactory.Create<ProtectionActivityTab>(
            nameof(SelectTabCommand),
            SelectTab);
        NavigateBackCommand = commandFactory.Create(
            nameof(NavigateBackCommand),
            NavigateBack);
        ManageThreatCommand = commandFactory.Create<ThreatInfo>(
            nameof(ManageThreatCommand),
            ManageThreat);
        RemoveFromHistoryCommand = commandFactory.Create<ThreatInfo>(
            nameof(RemoveFromHistoryCommand),
            RemoveFromHistoryAsync);
        HistoryModal = commandFactory.Create(
            nameof(HistoryModal),
            ShowHistoryModal);
    }

    /// <summary>
    /// Opens the button's own ContextMenu in code; a null button or a button without a menu simply
    /// does nothing.
    /// </summary>
    public void OpenItemMenu(FrameworkElement button)
    {
        ContextMenu? contextMenu = button?.ContextMenu;
        if (contextMenu == null)
        {
            return;
        }

        // Set before opening so the menu is placed relative to the clicked button.
        contextMenu.PlacementTarget = button;
        contextMenu.IsOpen = true;
    }

    /// <summary>
    /// Routes a threat to the UI that matches its category and status; the case order matters,
    /// because quarantined Malware must be caught before the broader Malware case, and categories
    /// that match no case do nothing after the analytics call.
    /// </summary>
    private async Task ManageThreat(ThreatInfo? item, CancellationToken ct)
    {
        if (item == null)
        {
            return;
        }

        _analytics.ButtonClicked(
            SelectedTabFormReference(),
            "tp_threat_options",
            "manage_threat");

        switch (item)
        {
            // Only Malware with Quarantined status takes this path; a quarantined MaliciousFile
            // falls through to the modal below. Guid.Parse throws FormatException if OriginalId is
            // not a GUID.
            case { Category: UnifiedThreatCategory.Malware, Status: ThreatStatus.Quarantined }:
                _eventFacade.PublishAndForget(
                    new ThreatProtectionShowQuarantinedMalwareUserChoicePopup(
                        new FileScanInfo
                        {
                            Id = Guid.Parse(item.OriginalId),
                            FilePath = item.Name,
                            ScanDate = item.DetectedAt,
                            FileActivityType = FileActivityEventType.MaliciousFileQuarantine
                        }),
                    ct);
                break;
            case { Category: UnifiedThreatCategory.Malware or UnifiedThreatCategory.MaliciousFile }:
                // The modal view model is shared and repopulated for each threat before it is
                // shown, so it shows the last item passed in.
                _malwareModalViewModel.Populate(item);
                await _windowManager.ShowDialogAsync(
                    _malwareModalViewModel);
                break;
            // The web handler decides which categories it accepts; once its Show completes, a
            // refresh message is published so the list can pick up any change made there.
            case { Category: var category } when _webProtectionThreatHandler.CanHandle(category):
                await _webProtectionThreatHandler.Show(item);
                _eventFacade.PublishAndForget(
                    new RefreshWebProtectionThreats(),
                    ct);
                break;
        }
    }

    /// <summary>
    /// Asks for confirmation, then removes the entry through the backend that owns its category.
    /// Web entries are removed from the list only through the published RemoveWebThreatFromHistory
    /// message, while file entries are removed from the local list right away.
    /// </summary>
    private async Task RemoveFromHistoryAsync(
        ThreatInfo? item,
        CancellationToken ct)
    {
        if (item == null)
        {
            return;
        }

        _analytics.ButtonClicked(
            SelectedTabFormReference(),
            "tp_threat_options",
            "remove_threat");

        // Any result other than Accept, including a dismissed dialog, cancels the removal.
        ConfirmationDialogResult result = await _dialogProvider
            .Show<RemoveFromHistoryConfirmationView,
                RemoveFromHistoryConfirmationViewModel, ConfirmationDialogResult>();

        if (result != ConfirmationDialogResult.Accept)
        {
            return;
        }

        switch (item.Category)
        {
            case UnifiedThreatCategory.Malware:
                // Web categories carry a numeric OriginalId; int.Parse throws FormatException or
                // OverflowException on a value that is not a valid int.
                await _webProtectionService.RemoveMaliciousWebsiteBlockerReferrerFromHistory(int.Parse(item.OriginalId));
                _eventFacade.PublishAndForget(new RemoveWebThreatFromHistory(item.Id), ct);
                break;
            case UnifiedThreatCategory.ScamDetection:
                await _webProtectionService.RemoveScamAndFraudAlertReferrerFromHistory(int.Parse(item.OriginalId));
                _eventFacade.PublishAndForget(new RemoveWebThreatFromHistory(item.Id), ct);
                break;
            case UnifiedThreatCategory.AdBlock:
                await _webProtectionService.RemoveAdBlockerReferrerFromHistory(int.Parse(item.OriginalId));
                _eventFacade.PublishAndForget(new RemoveWebThreatFromHistory(item.Id), ct);
                break;
            case UnifiedThreatCategory.Tracker:
                await _webProtectionService.RemoveTrackerBlockerReferrerFromHistory(int.Parse(item.OriginalId));
                _eventFacade.PublishAndForget(new RemoveWebThreatFromHistory(item.Id), ct);
                break;
            // Quarantined file entries do not match this case and fall through to the default
            // branch, which only logs.
            case UnifiedThreatCategory.MaliciousFile
                or UnifiedThreatCategory.DoubleExtensionFile
                when item.Status != ThreatStatus.Quarantined:
                await _fileProtectionService.DeleteFileFromHistory(
                    new DeleteFileFromHistory(
                        Guid.Parse(item.OriginalId)));
                _threatInfoList.Remove(item);
                break;
            // Categories not listed, such as Phishing or VulnerableApp, are logged as an error
            // report and nothing is removed.
            default:
                _log.LogErrorReport(
                    new ArgumentOutOfRangeException(nameof(item.Category),
                        item.Category, "Unsupported threat category for removal from history"),
                    "Unsupported threat category for removal from history");
                break;
        }
    }

    /// <summary>
    /// Uses WPF's default view of the list, which is shared by every binding to the same source, so
    /// the filter, sort and grouping set here apply wherever that default view is used. The cast
    /// needs a source that the default view exposes as a ListCollectionView, or it throws
    /// InvalidCastException.
    /// </summary>
    private ICollectionView BuildGroupedView(ThreatInfoList source)
    {
        ListCollectionView view = (ListCollectionView)
            CollectionViewSource.GetDefaultView(source);
        // An item is shown only if it belongs to the current tab and falls within that tab's
        // display cap; both checks read SelectedTab when they run, so Refresh is enough to
        // re-filter.
        view.Filter = item =>
            item is ThreatInfo threat &&
            MatchesSelectedTab(threat) &&
            IsWithinDisplayLimit(threat);
        // CustomSort puts bucket order first and then newest first, matching the groups the
        // converter builds, so each group's rows stay together in display order.
        view.CustomSort = new ThreatItemComparer(() => SelectedTab);
        view.GroupDescriptions.Clear();
        view.GroupDescriptions.Add(
            new PropertyGroupDescription(
                string.Empty,
                new ThreatBucketConverter(() => SelectedTab)));

        return view;
    }

    /// <summary>
    /// Counts same-tab peers that are strictly newer than this threat; the threat itself never
    /// counts, because IsNewerThan of an item with itself is false. Each call scans the whole list.
    /// </summary>
    private bool IsWithinDisplayLimit(ThreatInfo threat)
    {
        int newerPeers = _threatInfoList.Count(other =>
            IsDisplayPeer(other, threat) && IsNewerThan(other, threat));
        return newerPeers < MaxDisplayedThreats;
    }

    private bool IsDisplayPeer(ThreatInfo other, ThreatInfo threat)
    {
        if (!MatchesSelectedTab(other))
        {
            return false;
        }

        // On the Recommended Actions tab, vulnerable apps and all other items are capped
        // separately, so up to 100 of each can show; on other tabs every item of the tab is a
        // peer.
        return SelectedTab != ProtectionActivityTab.RecommendedActions
            || IsVulnerableApp(other) == IsVulnerableApp(threat);
    }

    private static bool IsVulnerableApp(ThreatInfo threat)
    {
        return threat.Category == UnifiedThreatCategory.VulnerableApp;
    }

    /// <summary>
    /// Gives a strict order even when detection times are equal: the ordinally smaller Id counts as
    /// newer. For two items at the same time with Ids "a" and "b", "a" is newer, so exactly one of
    /// them counts against the other and the cap stays exact.
    /// </summary>
    private static bool IsNewerThan(ThreatInfo candidate, ThreatInfo reference)
    {
        return candidate.DetectedAt > reference.DetectedAt ||
               (candidate.DetectedAt == reference.DetectedAt
                && String.CompareOrdinal(candidate.Id, reference.Id) < 0);
    }

    /// <summary>
    /// Tab membership rules; AllThreats and any unlisted tab value accept every threat.
    /// </summary>
    private bool MatchesSelectedTab(ThreatInfo threat)
    {
        return SelectedTab switch
        {
            ProtectionActivityTab.AllThreats => true,
            ProtectionActivityTab.RecommendedActions => threat.IsRecommendedAction(),
            ProtectionActivityTab.MaliciousFiles
                => threat.Category is UnifiedThreatCategory.Malware or UnifiedThreatCategory.MaliciousFile,
            ProtectionActivityTab.MaliciousWebsites
                => threat.Category is UnifiedThreatCategory.ScamDetection
                    or UnifiedThreatCategory.Phishing,
            ProtectionActivityTab.AdsAndTrackers
                => threat.Category is UnifiedThreatCategory.AdBlock
                    or UnifiedThreatCategory.Tracker,
            _ => true
        };
    }

    /// <summary>
    /// Picks the group for each row. On Recommended Actions, quarantined items go first, then
    /// vulnerable apps, and only the rest are grouped by date; the quarantined check runs first, so
    /// a quarantined vulnerable app lands in the quarantined group.
    /// </summary>
    private sealed class ThreatBucketConverter : IValueConverter
    {
        private readonly Func<ProtectionActivityTab> _selectedTab;

        public ThreatBucketConverter(
            Func<ProtectionActivityTab> selectedTab)
        {
            _selectedTab = selectedTab;
        }

        public object? Convert(
            object? value,
            Type targetType,
            object? parameter,
            CultureInfo culture)
        {
            if (value is not ThreatInfo threat)
            {
                // A non-ThreatInfo value gets a group with an empty key rather than null.
                return new ThreatGroup(string.Empty);
            }

            if (_selectedTab() == ProtectionActivityTab.RecommendedActions)
            {
                if (threat.Status == ThreatStatus.Quarantined)
                {
                    return new ThreatGroup("ProtectionActivityGroupQuarantinedMalware");
                }

                if (threat.Category == UnifiedThreatCategory.VulnerableApp)
                {
                    return new ThreatGroup("ProtectionActivityGroupVulnerableApps");
                }
            }

            // The recent bucket is today plus the six days before it, compared by calendar date in
            // local time: if today is day 10, the cutoff is day 4, so anything detected on day 4
            // is recent and day 3 is earlier activity.
            DateTime sevenDaysAgo = DateTime.Now.Date.AddDays(-6);
            return new ThreatGroup(
                threat.DetectedAt.Date >= sevenDaysAgo
                    ? "ProtectionActivityDateGroupLast7Days"
                    : "ProtectionActivityDateGroupEarlierActivity");
        }

        /// <summary>
        /// Grouping only reads values, so converting back is not supported.
        /// </summary>
        public object? ConvertBack(
            object? value,
            Type targetType,
            object? parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Sort order for the view; BucketOrder must stay in step with ThreatBucketConverter, or rows
    /// of one group would be split apart in the list.
    /// </summary>
    private sealed class ThreatItemComparer : IComparer
    {
        private readonly Func<ProtectionActivityTab> _selectedTab;

        public ThreatItemComparer(Func<ProtectionActivityTab> selectedTab)
        {
            _selectedTab = selectedTab;
        }

        public int Compare(object? x, object? y)
        {
            // Non-ThreatInfo values compare as equal and keep no particular order.
            if (x is not ThreatInfo left || y is not ThreatInfo right)
            {
                return 0;
            }

            int bucketComparison = BucketOrder(left).CompareTo(BucketOrder(right));
            if (bucketComparison == 0)
            {
                // Arguments are reversed so that newer items sort first within a bucket; equal
                // times compare as equal here, without the Id tie-break that IsNewerThan uses.
                return right.DetectedAt.CompareTo(left.DetectedAt);
            }

            return bucketComparison;
        }

        /// <summary>
        /// Ranks 0 and 1 exist only on Recommended Actions; on other tabs every item gets 2 (within
        /// the last seven days, same cutoff as the converter) or 3.
        /// </summary>
        private int BucketOrder(ThreatInfo threat)
        {
            if (_selectedTab() == ProtectionActivityTab.RecommendedActions)
            {
                if (threat.Status == ThreatStatus.Quarantined)
                {
                    return 0;
                }

                if (threat.Category == UnifiedThreatCategory.VulnerableApp)
                {
                    return 1;
                }
            }

            return threat.DetectedAt.Date >= DateTime.Now.Date.AddDays(-6)
                ? 2
                : 3;
        }
    }

    /// <summary>
    /// Handles a user tab click: the filter name is sent to analytics first, then the tab is
    /// applied.
    /// </summary>
    private Task SelectTab(ProtectionActivityTab tab, CancellationToken ct)
    {
        static string TabToFilterValue(ProtectionActivityTab tab)
        {
            return tab switch
            {
                ProtectionActivityTab.RecommendedActions => "recommended_actions",
                ProtectionActivityTab.MaliciousFiles => "malicious_files",
                ProtectionActivityTab.MaliciousWebsites => "malicious_websites",
                ProtectionActivityTab.AdsAndTrackers => "ads_and_trackers",
                _ => "all_threats"
            };
        }

        _analytics.ButtonClicked(
            "tp_protection_activity",
            "tp_filter",
            TabToFilterValue(tab));

        return ApplyTab(tab);
    }

    /// <summary>
    /// Stores the tab as well as applying it, because navigation can call this before the screen is
    /// active, when GroupedThreats is still null and the refresh is skipped; OnActivateAsync then
    /// applies the stored tab again once the view exists.
    /// </summary>
    public Task ApplyTabFromNavigation(ProtectionActivityTab tab)
    {
        _pendingNavTab = tab;
        return ApplyTab(tab);
    }

    private Task ApplyTab(ProtectionActivityTab tab)
    {
        // Must be set before the refresh below, since the filter, comparer and converter all read
        // it when the view re-evaluates.
        SelectedTab = tab;

        IsAllThreatsSelected = tab == ProtectionActivityTab.AllThreats;
        IsRecommendedActionsSelected = tab == ProtectionActivityTab.RecommendedActions;
        IsMaliciousFilesSelected = tab == ProtectionActivityTab.MaliciousFiles;
        IsMaliciousWebsitesSelected = tab == ProtectionActivityTab.MaliciousWebsites;
        IsAdsAndTrackersSelected = tab == ProtectionActivityTab.AdsAndTrackers;

        // Refresh re-runs filter, sort and grouping for the new tab; HasThreats is updated
        // afterwards so it reads the newly filtered view.
        GroupedThreats?.Refresh();
        UpdateHasThreats();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs for every list change while the screen is active. Only Replace forces a full refresh of
    /// the view; for other changes the view applies the change itself, and HasThreats and the badge
    /// properties are updated in every case.
    /// </summary>
    private void HandleThreatListChanged(
        object? sender,
        NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Replace)
        {
            GroupedThreats?.Refresh();
        }

        UpdateHasThreats();
        NotifyActiveThreatsChanged();
    }

    private void NotifyActiveThreatsChanged()
    {
        NotifyOfPropertyChange(nameof(ActiveThreatsCount));
        NotifyOfPropertyChange(nameof(HasActiveThreats));
        NotifyOfPropertyChange(nameof(ActiveThreatsCountText));
    }

    private async Task ShowHistoryModal(CancellationToken ct)
    {
        _analytics.ButtonClicked(
            "tp_protection_activity",
            "tp_delete_protection_history");
        await _windowManager.ShowDialogAsync(_historyModalViewModel);
    }

    /// <summary>
    /// False both before the view is built and when the current tab filters out every item.
    /// </summary>
    private void UpdateHasThreats()
    {
        HasThreats = GroupedThreats is not null && !GroupedThreats.IsEmpty;
    }

    protected override async Task OnActivateAsync(
        CancellationToken cancellationToken)
    {
        // The view is built only on the first activation and reused afterwards, so filter and
        // grouping are not set up twice.
        GroupedThreats ??= BuildGroupedView(_threatInfoList);
        // A weak subscription, so the shared list does not keep this screen alive; it is paired
        // with the RemoveHandler in OnDeactivateAsync so repeated activations do not stack
        // handlers.
        WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>
            .AddHandler(
                _threatInfoList,
                nameof(_threatInfoList.CollectionChanged),
                HandleThreatListChanged);
        _analytics.TabOrScreenShowed(
            string.Empty,
            "tp_protection_activity");

        // Uses the tab stored by ApplyTabFromNavigation, or the enum's default value if none was
        // stored, and clears it so a later activation without navigation falls back to the default
        // tab.
        ProtectionActivityTab tab = _pendingNavTab.GetValueOrDefault();
        _pendingNavTab = null;
        await ApplyTab(tab);
        // Raised explicitly because the list may have changed while the screen was inactive and no
        // change handler was attached.
        NotifyActiveThreatsChanged();
        await base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(
        bool close,
        CancellationToken cancellationToken)
    {
        WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>
            .RemoveHandler(
                _threatInfoList,
                nameof(_threatInfoList.CollectionChanged),
                HandleThreatListChanged);
        return base.OnDeactivateAsync(close, cancellationToken);
    }

    private Task NavigateBack(CancellationToken ct)
    {
        return _navigator.NavigateToThreatProtectionTab();
    }

    /// <summary>
    /// Maps the current tab to the form name sent with manage and remove click analytics; any
    /// unlisted tab reports as all threats.
    /// </summary>
    private string SelectedTabFormReference()
    {
        return SelectedTab switch
        {
            ProtectionActivityTab.RecommendedActions
                => "tp_recommended_actions",
            ProtectionActivityTab.MaliciousFiles
                => "tp_malicious_files",
            ProtectionActivityTab.MaliciousWebsites
                => "tp_malicious_websites",
            ProtectionActivityTab.AdsAndTrackers
                => "tp_ads_and_trackers",
            _ => "tp_all_threats"
        };
    }
}
