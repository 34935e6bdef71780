/*
 * Backs the details view for one referrer in the advanced browsing protection feature. It mirrors
 * the ad and tracker blocker variant but does not split the groups into separate collections.
 * Commands allow or block the whole referrer, flip one detected URL, or block all trackers, each
 * writing through WebProtectionService and then calling Update. Update refills the referrer's
 * detected URLs and regroups them through the base class, so the view binds to ItemsGroups
 * directly. InitWithReferer must have run first, because every command reads Referrer or
 * ReferrerModel.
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
using System.Linq;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ReferrerDetails;

public class AdvancedBrowserProtectionReferrerDetailsViewModel : ReferrersDetailsViewModel
{
    private readonly ILogger _logger;

    /// <inheritdoc />
    protected override ThreatProtectionTranslationKeys AllowedCategoryTranslation =>
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_AdvancedBrowserProtection_Details_AllowedShortTitle;

    public ICommand AllowReferrerCommand { get; }

    public ICommand BlockReferrerCommand { get; }

    public ICommand MarkAllAsBlockedCommand { get; }

    public IAsyncRelayCommand<DetectedUrl> SwitchStateCommand { get; }

    public AdvancedBrowserProtectionReferrerDetailsViewModel(
            IEventFacade eventFacade,
            IWebProtectionService service,
            ICommandFactory commandFactory,
            ITranslationProvider translationProvider,
            IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig,
            ILogger logger)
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
    /// Shared by the allow and block commands; allow selects the service call and the user-journey
    /// event name.
    /// </summary>
    private async Task ToggleReferrer(bool allow, CancellationToken ct)
    {
        var eventName = allow
            ? "AdvancedBrowsingProtectionAllowEverythingClicked"
            : "AdvancedBrowsingProtectionBlockEverythingClicked";

        _logger.LogUserJourneyEvent(eventName);

        if (allow)
        {
            await WebProtectionService.AllowAdvancedBrowsingProtectionReferrer(Referrer.Id);
        }
        else
        {
            await WebProtectionService.BlockAdvancedBrowsingProtectionReferrer(Referrer.Id);
        }

        // Reads the stored state back by id. When the referrer is not found, the previous
        // ReferrerModel and its blocked flag are kept.
        var referrers = await WebProtectionService.GetAdvancedBrowsingProtectionReferrers();
        var newModelReferrer = referrers.FirstOrDefault(x => x.Id == Referrer.Id);

        if (newModelReferrer != null)
        {
            ReferrerModel = newModelReferrer;
        }

        // Derived from ReferrerModel, so the toggle shown matches what the service returned, not
        // the button that was pressed.
        IsWhitelisted = !ReferrerModel.IsBlocked;

        await Update();
    }

    private async Task SwitchState(DetectedUrl url, CancellationToken ct)
    {
        // Flipped first, so the logged event and the blocked value sent below both reflect the new
        // state: a URL that was allowlisted is sent with blocked = true.
        url.IsAllowlisted = !url.IsAllowlisted;

        var logEventName = url.IsAllowlisted ? "WebProtectionAllowURLClicked" : "WebProtectionBlockURLClicked";
        _logger.LogUserJourneyEvent(logEventName);

        await WebProtectionService.SetAdvancedBrowsingProtectionTrackerBlockedState(url, !url.IsAllowlisted);

        await Update();
    }

    private async Task MarkAllAsBlocked(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("WebProtectionBlockAllowedItemsClicked");
        // Blocks every tracker of the referrer in one call instead of one call per URL.
        await WebProtectionService.SetAdvancedBrowsingProtectionAllTrackersState(ReferrerModel, isBlocked: true);

        await Update();
    }

    /// <inheritdoc />
    protected override async Task Update()
    {
        // Refills Referrer's detected URLs in place before they are copied into AllItems and
        // regrouped.
        await WebProtectionService.FillWithAdvancedBrowsingProtectionDetectedUrls(Referrer);

        UpdateAllItems(Referrer.DetectedTrackers);
        await FilterByCategory();
    }
}
