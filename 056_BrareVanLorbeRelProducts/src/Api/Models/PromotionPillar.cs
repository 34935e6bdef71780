/*
 * Collects the promotion pillar keys as shared string constants, so callers use one spelling.
 */
namespace BrareVan.LorbeRel.Products.Api.Models;

internal static class PromotionPillar
{
    public const string Monitor = "monitor";
    public const string Protect = "protect";
    public const string ProductHub = "product_hub";
}
