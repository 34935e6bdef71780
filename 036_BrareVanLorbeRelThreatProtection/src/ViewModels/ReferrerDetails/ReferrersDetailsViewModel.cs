/*
 * Base for the referrer details popups. It holds the referrer being shown, the flat list of
 * detected URLs, that list regrouped by threat category, and the commands shared by every feature
 * variant. Callers start with InitWithReferer, which stores the model, derives IsWhitelisted and
 * runs the subclass's Update; both subclasses' Update call UpdateAllItems and then
 * FilterByCategory. FilterByCategory rebuilds ItemsGroups item by item, and a version counter lets
 * a newer call stop an older one. Close unsubscribes from language changes, and deactivation
 * publishes WebPopupClose for the shown referrer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ReferrerDetails;

public abstract class ReferrersDetailsViewModel :
    Screen,
    IActivateAware,
    IDeactivateAware
{
    private readonly ITranslationProvider _translationProvider;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _threatProtectionFeatureConfig;
    private readonly ILogger _logger;
    protected readonly IEventFacade EventFacade;
    protected readonly IWebProtectionService WebProtectionService;

    /// <summary>
    /// Null until InitWithReferer runs, so ItemName, the toggle commands and OnDeactivateAsync need
    /// that call first. Subclasses replace it after allowing or blocking.
    /// </summary>
    protected Referrer ReferrerModel = null!;

    private bool _isWhitelisted;
    private Referrer? _referrer;
    private bool _showDetailsToggle;
    /// <summary>
    /// Incremented at the start of each FilterByCategory run; a run compares it with its own number
    /// to learn that a newer run has started.
    /// </summary>
    private int _filterVersion;

    /// <summary>
    /// Updates the details on screen for different threat protection features,
    /// to reflect the latest data.
    /// </summary>
    protected abstract Task Update();

    protected abstract ThreatProtectionTranslationKeys AllowedCategoryTranslation { get; }

    public bool IsWhitelisted
    {
        get => _isWhitelisted;
        set
        {
            if (_isWhitelisted == value)
            {
                return;
            }

            _isWhitelisted = value;
            NotifyOfPropertyChange(nameof(IsWhitelisted));
        }
    }

    /// <summary>
    /// Nothing is stored. The getter reads the current translation each time, and the setter
    /// discards its value and only raises a change notification when the value differs.
    /// </summary>
    public string ShowingLastText
    {
        get => ThreatProtectionTranslationKeys.ThreatProtectionReferrersDetails_ShowingLast.GetEnumValue();
        set
        {
            if (!string.Equals(ShowingLastText, value, StringComparison.Ordinal))
            {
                NotifyOfPropertyChange(nameof(ShowingLastText));
            }
        }
    }

    /// <summary>
    /// Flat list of detected URLs, refilled by UpdateAllItems and snapshotted by FilterByCategory.
    /// </summary>
    public BindableCollection<DetectedUrl> AllItems { get; } = [];

    /// <summary>
    /// AllItems regrouped by ThreatCategory; rebuilt from scratch on every FilterByCategory call.
    /// </summary>
    public BindableCollection<TrackersGroupModel> ItemsGroups { get; } = [];

    public ICommand ClosePopupCommand { get; }

    public IAsyncRelayCommand<TrackersGroupModel> ToggleExpandedCommand { get; }

    public Referrer? Referrer
    {
        get => _referrer;
        private set
        {
            if (Equals(_referrer, value))
            {
                return;
            }

            _referrer = value;
            NotifyOfPropertyChange(nameof(Referrer));
        }
    }

    public string ItemName => ReferrerModel.Name;

    /// <summary>
    /// Computed on each read, so UpdateAllItems must raise its change notification after refilling
    /// AllItems.
    /// </summary>
    public bool IsAnyAllowed => AllItems.Any(x => x.IsAllowlisted);

    public ICommand SwitchShowDetailsToggleCommand { get; }

    public bool ShowDetailsToggle
    {
        get => _showDetailsToggle;
        set
        {
            if (_showDetailsToggle == value)
            {
                return;
            }

            _showDetailsToggle = value;
            NotifyOfPropertyChange(nameof(ShowDetailsToggle));
        }
    }

    public int UrlCount => AllItems?.Count ?? 0;

    public ReferrersDetailsViewModel(
        IEventFacade eventFacade,
        IWebProtectionService service,
        ICommandFactory commandFactory,
        ITranslationProvider translationProvider,
        IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig,
        ILogger logger)
    {
        EventFacade = eventFacade;
        WebProtectionService = service;
        _translationProvider = translationProvider;
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
        _logger = logger;

        ClosePopupCommand = commandFactory.Create(nameof(ClosePopupCommand), Close);
        ToggleExpandedCommand = commandFactory.Create<TrackersGroupModel>(nameof(ToggleExpandedCommand), ToggleExpanded);
        SwitchShowDetailsToggleCommand = commandFactory.Create(nameof(SwitchShowDetailsToggleCommand), SwitchShowDetailsToggle);

        // Raised once at construction and again on every language change, so bindings to
        // ShowingLastText reread the translation. Close removes the subscription.
        HandleLanguageChanged(this, EventArgs.Empty);
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public Task OnActivate(CancellationToken ct) => this.ActivateAsync();

    public Task OnDeactivate(CancellationToken ct) => this.DeactivateAsync(close: true);

    /// <summary>
    /// Sets ReferrerModel and Referrer to the same object; subclass toggles may later replace only
    /// ReferrerModel.
    /// </summary>
    public async Task InitWithReferer(Referrer referrer)
    {
        ReferrerModel = referrer;
        IsWhitelisted = !ReferrerModel.IsBlocked;
        await SetReferer(ReferrerModel);
    }

    public async Task SetReferer(Referrer referrer)
    {
        // Update reads Referrer, so it must be assigned before the await.
        Referrer = referrer;
        await Update();
    }

    public Task Close(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("WebProtectionDetailsCloseClicked");
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        // Not awaited, so the command completes at once; the close task is passed to SafeIgnore
        // with the logger.
        TryCloseAsync().SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    private Task ToggleExpanded(TrackersGroupModel targetGroup, CancellationToken ct)
    {
        // Groups cannot be expanded or collapsed while the referrer is allowed. A null target
        // compares against a null key, which matches none of the groups built from enum names.
        if (IsWhitelisted)
        {
            return Task.CompletedTask;
        }

        foreach (var group in ItemsGroups)
        {
            if (group.GroupKey == targetGroup?.GroupKey)
            {
                group.GroupExpanded = !group.GroupExpanded;
            }
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Takes the blocked state from outside without reloading the referrer or its URLs.
    /// </summary>
    public void UpdateState(bool isBlocked)
    {
        IsWhitelisted = !isBlocked;
    }

    /// <inheritdoc />
    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Published before the base deactivation, carrying the id of the referrer whose popup is
        // closing.
        await EventFacade.PublishAsync(
            new WebPopupClose() { Id = ReferrerModel.Id }, cancellationToken);
        await base.OnDeactivateAsync(close, cancellationToken);
    }

    protected async Task FilterByCategory()
    {
        // A newer call supersedes this one; the loop below stops once the version moves on.
        var version = Interlocked.Increment(ref _filterVersion);

        // A snapshot, so changes to AllItems during the awaits below do not alter this run's
        // grouping.
        var items = AllItems.ToList();

        // Expanded flags are saved by group key before Clear and restored onto the rebuilt groups
        // with the same key.
        var expandedStates = ItemsGroups.ToDictionary(x => x.GroupKey, y => y.GroupExpanded);

        ItemsGroups.Clear();

        // Groups appear in BlockableCategory enum order.
        var groupQuery =
            from finding in items
            group finding by finding.ThreatCategory into f
            orderby f.Key
            select new
            {
                f.Key,
                f,
            };

        foreach (var groupKey in groupQuery)
        {
            var groupVm = new TrackersGroupModel
            {
                GroupKey = groupKey.Key.ToString(),
            };

            // The Allowed category uses the subclass's feature-specific label; every other
            // category uses its own translation.
            var allowedCategoryTranslation = groupKey.Key == BlockableCategory.Allowed ? AllowedCategoryTranslation.GetEnumValue() : groupKey.Key.Translate();

            if (expandedStates.TryGetValue(groupVm.GroupKey, out var isExpanded))
            {
                groupVm.GroupExpanded = isExpanded;
            }

            // Large non-Allowed groups show the "showing last" text instead of a number. For
            // example, 150 tracker items give "label: " plus ShowingLastText, while 37 items give
            // "label: 37". Allowed groups always show their count.
            if (groupKey.f.Count() >= 100 && groupKey.Key != BlockableCategory.Allowed)
            {
                groupVm.GroupName = allowedCategoryTranslation + ": " + ShowingLastText;
            }
            else
            {
                groupVm.GroupName = $"{allowedCategoryTranslation}: {groupKey.f.Count()}";
            }

            ItemsGroups.Add(groupVm);

            // Returns groupVm itself, since each run adds at most one group per key.
            var groupRef = ItemsGroups.First(x => x.GroupKey == groupVm.GroupKey);

            // Newest first by Id, one item per iteration. The 1 ms delay yields so the view can
            // render between additions. After each delay a superseded run sees the changed version
            // and returns, adding nothing more to groups that the newer run has already cleared
            // away.
            foreach (var f in groupKey.f.OrderByDescending(x => x.Id))
            {
                groupRef.Trackers.Add(f);

                await Task.Delay(1);

                if (version != Volatile.Read(ref _filterVersion))
                {
                    return;
                }
            }
        }
    }

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(ShowingLastText));
    }

    private Task SwitchShowDetailsToggle(CancellationToken token)
    {
        ShowDetailsToggle = !ShowDetailsToggle;
        return Task.CompletedTask;
    }

    protected void UpdateAllItems(IEnumerable<DetectedUrl> detectedTrackers)
    {
        // With the Phase 3 option on, items are sorted by Url; otherwise they keep the order the
        // service produced.
        if (_threatProtectionFeatureConfig.CurrentValue.IsPhase3Enabled)
        {
            AllItems.Update(detectedTrackers.OrderBy(u => u.Url));
        }
        else
        {
            AllItems.Update(detectedTrackers);
        }

        // AllItems, IsAnyAllowed and UrlCount are re-announced because the two counts are computed
        // from AllItems.
        NotifyOfPropertyChange(nameof(AllItems));
        NotifyOfPropertyChange(nameof(IsAnyAllowed));
        NotifyOfPropertyChange(nameof(UrlCount));
    }
}
