/*
 * Backs the details view for one referrer in the ad and tracker blocker feature. Its commands let
 * the user allow or block the whole referrer, flip a single detected URL, or block every tracker
 * at once. Each command writes through WebProtectionService and then calls Update. Update reloads
 * the referrer's detected URLs, regroups them through the base FilterByCategory and exposes the
 * "Tracker" and "Ads" groups as separate collections with counts. The base InitWithReferer must
 * have set Referrer and ReferrerModel before any command runs.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Interfaces;
using System.Collections.ObjectModel;
using System.Linq;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ReferrerDetails;

public sealed class AdTrackerBlockerReferrerDetailsViewModel : ReferrersDetailsViewModel
{
    private readonly ILogger<AdTrackerBlockerReferrerDetailsViewModel> _logger;

    private ObservableCollection<DetectedUrl>? _trackers;

    private ObservableCollection<DetectedUrl>? _ads;

    /// <inheritdoc />
    protected override ThreatProtectionTranslationKeys AllowedCategoryTranslation =>
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_AdAndTrackerBlocker_Details_AllowedShortTitle;

    public ICommand AllowReferrerCommand { get; }

    public ICommand BlockReferrerCommand { get; }

    public ICommand MarkAllAsBlockedCommand { get; }

    public IAsyncRelayCommand<DetectedUrl> SwitchStateCommand { get; }

    /// <summary>
    /// Holds a reference to the Tracker group's own collection, not a copy. TrackersCount is
    /// re-announced only when this reference changes, so items added later to the same collection
    /// do not raise it.
    /// </summary>
    public ObservableCollection<DetectedUrl>? Trackers
    {
        get => _trackers;
        private set
        {
            if (Equals(_trackers, value))
            {
                return;
            }

            _trackers = value;

            NotifyOfPropertyChange(nameof(TrackersCount));
            NotifyOfPropertyChange(nameof(Trackers));
        }
    }

    /// <summary>
    /// Reads 0 until the first Update assigns a collection.
    /// </summary>
    public int TrackersCount => Trackers?.Count ?? 0;

    public ObservableCollection<DetectedUrl>? Ads
    {
        get => _ads;
        private set
        {
            if (Equals(_ads, value))
            {
                return;
            }

            _ads = value;

            NotifyOfPropertyChange(nameof(AdsCount));
            NotifyOfPropertyChange(nameof(Ads));
        }
    }

    /// <summary>
    /// Reads 0 while Ads is still null, like TrackersCount.
    /// </summary>
    public int AdsCount => Ads?.Count ?? 0;

    public AdTrackerBlockerReferrerDetailsViewModel(
            IEventFacade eventFacade,
            IWebProtectionService service,
            ICommandFactory commandFactory,
            ITranslationProvider translationProvider,
            IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig,
            ILogger<AdTrackerBlockerReferrerDetailsViewModel> logger)
        : base(eventFacade, service, commandFactory, translationProvider, threatProtectionFeatureConfig, logger)
    {
        _logger = logger;

        AllowReferrerCommand = commandFactory.Create(nameof(AllowReferrerCommand), AllowReferrer);
        BlockReferrerCommand = commandFactory.Create(nameof(BlockReferrerCommand), BlockReferrer);
        MarkAllAsBlockedCommand = commandFactory.Create(nameof(MarkAllAsBlockedCommand), MarkAllAsBlocked);
        SwitchStateCommand = commandFactory.Create<DetectedUrl>(nameof(SwitchStateCommand), SwitchState);
    }

    private async Task AllowReferrer(CancellationToken ct)
    {
        await ToggleReferrer(allow: true, ct);
    }

    private async Task BlockReferrer(CancellationToken ct)
    {
        await ToggleReferrer(allow: false, ct);
    }

    /// <summary>
    /// Both referrer-wide commands share this path; allow picks the service call and the
    /// user-journey event that is logged.
    /// </summary>
    private async Task ToggleReferrer(bool allow, CancellationToken ct)
    {
        var eventName = allow
            ? "AdAndTrackerBlockerAllowEverythingClicked"
            : "AdAndTrackerBlockerBlockEverythingClicked";

        _logger.LogUserJourneyEvent(eventName);

        if (allow)
        {
            await WebProtectionService.AllowAdAndTrackerBlockerReferrer(Referrer.Id);
        }
        else
        {
            await WebProtectionService.BlockAdAndTrackerBlockerReferrer(Referrer.Id);
        }

        // Reloads the list to read back the state the service now holds. If the id is not listed,
        // ReferrerModel keeps its previous object and IsWhitelisted is derived from that older
        // blocked flag.
        var referrers = await WebProtectionService.GetAdAndTrackerBlockerReferrers();
        var newModelReferrer = referrers.FirstOrDefault(x => x.Id == Referrer.Id);

        if (newModelReferrer != null)
        {
            // Only ReferrerModel is replaced; Referrer, which Update reads, stays the object given
            // to SetReferer.
            ReferrerModel = newModelReferrer;
        }

        IsWhitelisted = !ReferrerModel.IsBlocked;

        await Update();
    }

    private async Task SwitchState(DetectedUrl url, CancellationToken ct)
    {
        // The flag is flipped before logging and saving, so both follow the new value. For
        // example, an allowlisted URL becomes not allowlisted, logs the block event and is sent
        // with blocked = true.
        url.IsAllowlisted = !url.IsAllowlisted;

        var logEventName = url.IsAllowlisted ? "WebProtectionAllowURLClicked" : "WebProtectionBlockURLClicked";
        _logger.LogUserJourneyEvent(logEventName);

        await WebProtectionService.SetAdAndTrackerBlockerTrackerBlockedState(url, !url.IsAllowlisted);

        await Update();
    }

    private async Task MarkAllAsBlocked(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("WebProtectionBlockAllowedItemsClicked");
        // Acts on the whole ReferrerModel rather than one URL; Update then reloads so the list
        // shows the result.
        await WebProtectionService.SetAdAndTrackerBlockerAllTrackersState(ReferrerModel, isBlocked: true);

        await Update();
    }

    /// <inheritdoc />
    protected override async Task Update()
    {
        await WebProtectionService.FillWithAdAndTrackerBlockerDetectedUrls(Referrer);

        UpdateAllItems(Referrer.DetectedTrackers);
        await FilterByCategory();

        // FilterByCategory builds group keys from BlockableCategory via ToString. A missing group
        // yields a new empty collection instead of null, so its count reads 0.
        Trackers = ItemsGroups.FirstOrDefault(g => g.GroupKey == "Tracker")?.Trackers ?? [];
        Ads = ItemsGroups.FirstOrDefault(g => g.GroupKey == "Ads")?.Trackers ?? [];
    }
}
