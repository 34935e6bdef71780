/*
 * Bundles country, language and promotion state as criteria for requesting promotions.
 */
namespace BrareVan.LorbeRel.Products.Api.Models;

internal record PromotionsRequest(string Country, string Language, PromotionState State)
{
}
