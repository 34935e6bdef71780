/*
 * Contract exposing promotions as an optional banner, dynamic, home-view and per-pillar lists,
 * plus last-refresh time, cache clearing and async refresh.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Api.Interfaces;

internal interface IPromotionProvider
{
    Promotion? Banner { get; }
    Promotion[] Dynamic { get; }
    Promotion[] HomeView { get; }
    DateTimeOffset? LastRefreshedAt { get; }
    Promotion[] ForPillar(string pillar);
    void ClearCache();
    Task Refresh(CancellationToken cancellationToken);
}
