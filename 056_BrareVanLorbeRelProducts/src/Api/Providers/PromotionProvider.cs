/*
 * Fetches promotions for the user's country, locale and promotion state through an API client and
 * keeps them in memory, split into a banner, a dynamic list and a home-view list. Refresh does the
 * fetching only while the ProductHubV2 flag is on. It then stores the refresh time, publishes a
 * PromotionsUpdated event and runs the notifier's checks. ForPillar filters the stored full list
 * afterwards. Until a refresh succeeds, every list is empty and Banner is null.
 */
using MediatR;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Api.Extensions;
using BrareVan.LorbeRel.Products.Api.Models;
using BrareVan.LorbeRel.Products.ProductHub.Notifications;
using BrareVan.LorbeRel.Products.Services.Localization;
using BrareVan.LorbeRel.Products.Models;
using LorbeRel.Infrastructure.IP;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Models.IP;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Products.Api.Providers;

/// <summary>
/// Event carrying the banner and the promotions after it, published through the event facade after
/// a non-empty refresh.
/// </summary>
internal readonly struct PromotionsUpdated(Promotion banner, Promotion[] dynamic) : IBaseEvent, INotification
{
    public Promotion Banner { get; } = banner;
    public Promotion[] Dynamic { get; } = dynamic;
}

internal class PromotionProvider : IPromotionProvider
{
    private readonly IPromotionsApiClient _promotionsApiClient;
    private readonly IPromotionStateProvider _promotionStateProvider;
    private readonly IIpProvider _ipProvider;
    private readonly IOptionsMonitor<ProductSettings> _productSettings;
    private readonly IEventFacade _eventFacade;
    private readonly IPromotionsNotifier _promotionsNotifier;
    private readonly ILocalizationProvider _localizationProvider;
    private readonly TimeProvider _timeProvider;
    /// <summary>
    /// The full list from the last fetch, kept so ForPillar can filter it without calling the API
    /// again.
    /// </summary>
    private Promotion[] _allPromotions;

    public PromotionProvider(
        IPromotionsApiClient promotionsApiClient,
        IPromotionStateProvider promotionStateProvider,
        IIpProvider ipProvider,
        IOptionsMonitor<ProductSettings> productSettings,
        IPromotionsNotifier promotionsNotifier,
        ILocalizationProvider localizationProvider,
        IEventFacade eventFacade,
        TimeProvider timeProvider)
    {
        _promotionsApiClient = promotionsApiClient;
        _promotionStateProvider = promotionStateProvider;
        _ipProvider = ipProvider;
        _productSettings = productSettings;
        _eventFacade = eventFacade;
        _promotionsNotifier = promotionsNotifier;
        _localizationProvider = localizationProvider;
        _timeProvider = timeProvider;
        _allPromotions = Array.Empty<Promotion>();
        Dynamic = Array.Empty<Promotion>();
        HomeView = Array.Empty<Promotion>();
    }

    public Promotion? Banner { get; private set; }
    public Promotion[] Dynamic { get; private set; }
    public Promotion[] HomeView { get; private set; }
    public DateTimeOffset? LastRefreshedAt { get; private set; }

    /// <summary>
    /// Filters the stored list, so it returns nothing before the first refresh. Each result must
    /// target the pillar and carry valid dynamic data.
    /// </summary>
    public Promotion[] ForPillar(string pillar)
    {
        return _allPromotions.Where(promotion =>
                promotion.TargetsPillar(pillar) &&
                promotion.HasValidDynamicData())
            .ToArray();
    }

    public async Task Refresh(CancellationToken token)
    {
        // If the flag is disabled, don't call the API at all
        if (!_productSettings.CurrentValue.ProductHubV2Enabled)
        {
            return;
        }

        // A null ISP result leaves the country code null in the request instead of stopping the
        // refresh.
        var currentIpInfo = await _ipProvider.GetIspInformation(token);
        var userLocale = await _localizationProvider.GetUserLocale();
        var currentState = _promotionStateProvider.GetState();

        var request = new PromotionsRequest(
            currentIpInfo?.CountryCode,
            userLocale,
            currentState);

        var allPromotions = await _promotionsApiClient.GetAvailablePromotions(request, token);

        LastRefreshedAt = _timeProvider.GetUtcNow();
        _allPromotions = allPromotions;

        // The first promotion becomes the banner and the rest are dynamic; for example, three
        // results give one banner and two dynamic entries, while none gives a null banner and an
        // empty array.
        Banner = allPromotions.FirstOrDefault();
        Dynamic = allPromotions.Skip(1).ToArray();
        // HomeView draws from the whole list, banner included, keeping only promotions with valid
        // dashboard data.
        HomeView = allPromotions
            .Where(i => i.HasValidDashboardData())
            .ToArray();

        // An empty result publishes no event, so no null banner goes out, but the notifier checks
        // below still run.
        if (allPromotions.Length > 0)
        {
            await _eventFacade.PublishAsync(new PromotionsUpdated(Banner, Dynamic), token);
        }

        await _promotionsNotifier.CheckForNewPromotions(allPromotions);
        await _promotionsNotifier.CheckForHomeViewPromotionChanges(allPromotions);
    }

    /// <summary>
    /// Clears only the API client's cache; the lists held here stay until the next refresh.
    /// </summary>
    public void ClearCache()
    {
        _promotionsApiClient.ClearCache();
    }
}
