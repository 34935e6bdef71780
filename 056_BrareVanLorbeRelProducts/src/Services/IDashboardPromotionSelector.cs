using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Services;

/// <summary>
/// Picks the promotions the dashboard shows and remembers the ones the user closed.
/// </summary>
internal interface IDashboardPromotionSelector
{
    Task<Promotion?> GetActivePromotion();

    Task<IReadOnlyList<Promotion>> GetActivePromotions();

    Task Close(string identifier);
}
