/*
 * Holds the two promotion type strings, "regular" and "dynamic", as shared read-only values.
 */
namespace BrareVan.LorbeRel.Products.Api.Models;

internal static class PromotionType
{
    public static readonly string Regular = "regular";
    public static readonly string Dynamic = "dynamic";
}
