/*
 * Flattens a Promotion and its optional metadata into one record of display strings. From passes
 * each value through Normalize, which trims text and turns blank or missing values into null; Uri
 * fields are converted with ToString first. If Metadata is null, every field except Identifier and
 * Product comes out null.
 */
namespace BrareVan.LorbeRel.Products.Api.Models;

internal record PromotionDisplayModel(
    string Identifier,
    string DisplayName,
    string IconLink,
    string IconLinkLight,
    string Title,
    string DashboardTitle,
    string Description,
    string DashboardDescription,
    string ModalName,
    string CtaButtonText,
    string CtaLink,
    string DashboardCtaLink,
    string Product,
    string ModalTitle,
    string ModalContent)
{
    public static PromotionDisplayModel From(Promotion promotion)
    {
        var iconLink = Normalize(promotion.Metadata?.IconLink?.ToString());
        var iconLinkLight = Normalize(promotion.Metadata?.IconLinkLight?.ToString());

        // The light icon falls back to the normalized regular icon, so a missing or blank light
        // link still yields iconLink.
        return new PromotionDisplayModel(
            Normalize(promotion.Identifier),
            Normalize(promotion.Metadata?.DisplayName),
            iconLink,
            iconLinkLight ?? iconLink,
            Normalize(promotion.Metadata?.Title),
            Normalize(promotion.Metadata?.DashboardTitle),
            Normalize(promotion.Metadata?.Description),
            Normalize(promotion.Metadata?.DashboardDescription),
            Normalize(promotion.Metadata?.ModalName),
            Normalize(promotion.Metadata?.CtaButtonText),
            Normalize(promotion.Metadata?.CtaLink?.ToString()),
            Normalize(promotion.Metadata?.DashboardCtaLink?.ToString()),
            Normalize(promotion.Product),
            Normalize(promotion.Metadata?.ModalTitle),
            Normalize(promotion.Metadata?.ModalContent));
    }

    private static string? Normalize(string? value)
    {
        // Example: "  Sale " gives "Sale", while null, "" and "   " all give null.
        return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
    }
}
