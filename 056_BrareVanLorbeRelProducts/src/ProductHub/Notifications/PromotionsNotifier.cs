/*
 * Compares the promotions received from the api with those remembered in the "Products" settings,
 * and raises in-process events when something new or changed appears. CheckForNewPromotions stores
 * the promotion identifiers under "LastAvailablePromotions". When an identifier not seen before
 * shows up, it sets the deals red-dot flag and publishes NewPromotionAppeared.
 * CheckForHomeViewPromotionChanges stores dashboard snapshots under
 * "LastAvailableHomeViewPromotions" and publishes HomeViewPromotionsChanged when the ordered list
 * differs. The two methods use separate keys, so each can be called on its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.LorbeRel.Products.Api.Extensions;
using BrareVan.LorbeRel.Products.Api.Models;
using BrareVan.LorbeRel.Products.Messages;
using BrareVan.LorbeRel.Products.Settings;

namespace BrareVan.LorbeRel.Products.ProductHub.Notifications;

internal class PromotionsNotifier : IPromotionsNotifier
{
    private readonly ISettings _settings;
    private readonly ILogger<PromotionsNotifier> _logger;
    private readonly IEventFacade _eventFacade;

    public PromotionsNotifier(
        ISettings settings,
        ILogger<PromotionsNotifier> logger,
        IEventFacade eventFacade)
    {
        _logger = logger;
        _eventFacade = eventFacade;
        // Settings are scoped to "local" with the "Products" prefix, and every key read or written
        // below lives in that scope.
        _settings = settings.Create("local", new SettingsPrefix("Products"));
    }

    public async Task CheckForNewPromotions(IEnumerable<Promotion> promotions)
    {
        string[] currentPromotionIds = promotions
            .Where(p => p.Identifier is not null)
            .Select(p => p.Identifier)
            .ToArray();
        
        // An empty list, or one whose identifiers are all null, returns before the stored ids are
        // read or overwritten, so the remembered set survives an empty response.
        if (currentPromotionIds.Length == 0)
        {
            return;
        }
        
        string[] lastPromotionIds = await _settings.Get<string[]>("LastAvailablePromotions")
                                    ?? [];

        // Only ids missing from the last run count as new. For current [a,b,c] and last [a,b], the
        // result is [c]; ids that disappeared produce nothing.
        string[] newPromotionIds = currentPromotionIds.Except(lastPromotionIds).ToArray();

        _logger.LogDebug("Received promotions from api: {currentIds}", currentPromotionIds);
        _logger.LogDebug("Last seen promotions: {lastIds}", lastPromotionIds);

        // The list is written before the early return below, so the next call compares against
        // this run even when nothing was new.
        await _settings.Write("LastAvailablePromotions", currentPromotionIds);

        if (newPromotionIds.Length == 0)
        {
            return;
        }
        
        await _settings.Write("ShouldShowDealsRedDot", true);
        _eventFacade.PublishAndForget(new NewPromotionAppeared());
    }

    public async Task CheckForHomeViewPromotionChanges(IEnumerable<Promotion> promotions)
    {
        var currentHomeViewPromotions = promotions
            .Where(p => p.Identifier is not null && p.HasValidDashboardData())
            .Select(ToDashboardSnapshot)
            .ToArray();

        HomeViewPromotionSnapshot[] lastHomeViewPromotions =
            await _settings.Get<HomeViewPromotionSnapshot[]>("LastAvailableHomeViewPromotions") ?? [];

        _logger.LogDebug("Received home view promotions from api: {current}", currentHomeViewPromotions);
        _logger.LogDebug("Last seen home view promotions: {last}", lastHomeViewPromotions);

        // SequenceEqual compares element by element in order, so a reordering alone counts as a
        // change; element equality comes from HomeViewPromotionSnapshot's Equals.
        if (currentHomeViewPromotions.SequenceEqual(lastHomeViewPromotions))
        {
            return;
        }

        await _settings.Write("LastAvailableHomeViewPromotions", currentHomeViewPromotions);

        _eventFacade.PublishAndForget(new HomeViewPromotionsChanged());
    }

    /// <summary>
    /// Keeps only the identifier, dashboard title, description and call-to-action link text; a null
    /// Metadata or link yields null fields.
    /// </summary>
    private static HomeViewPromotionSnapshot ToDashboardSnapshot(Promotion promotion) => new(
        promotion.Identifier,
        promotion.Metadata?.DashboardTitle,
        promotion.Metadata?.DashboardDescription,
        promotion.Metadata?.DashboardCtaLink?.ToString());
}
