/*
 * Contract for asynchronously fetching promotions for a given request, with a call that discards
 * cached results.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Api.Interfaces;

internal interface IPromotionsApiClient
{
    void ClearCache();

    Task<Promotion[]> GetAvailablePromotions(PromotionsRequest request, CancellationToken token);
}
