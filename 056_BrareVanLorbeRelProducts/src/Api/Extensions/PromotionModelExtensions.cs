/*
 * Predicates that decide whether a promotion's metadata holds the fields a given display form
 * needs, plus a case-insensitive pillar match. Each check requires every listed text to be
 * non-blank, and the banner, modal and dashboard checks also require a non-null link. A null
 * promotion or null metadata makes every check false, because the first null-conditional read
 * yields null and the chain stops there.
 */
using System;
using System.Linq;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Api.Extensions;

internal static class PromotionModelExtensions
{
    internal static bool HasValidDynamicData(this Promotion promo)
    {
        return !string.IsNullOrWhiteSpace(promo?.Metadata?.ShortTitle)
            && !string.IsNullOrWhiteSpace(promo.Metadata?.ShortCtaButtonText)
            && !string.IsNullOrWhiteSpace(promo.Metadata?.ShortCtaLink);
    }

    internal static bool HasValidBannerData(this Promotion promo)
    {
        return !string.IsNullOrWhiteSpace(promo?.Metadata?.Title)
            && !string.IsNullOrWhiteSpace(promo.Metadata?.Description)
            && !string.IsNullOrWhiteSpace(promo.Metadata?.CtaButtonText)
            && promo.Metadata?.CtaLink is not null;
    }

    internal static bool HasValidModalData(this Promotion promo)
    {
        return !string.IsNullOrWhiteSpace(promo?.Metadata?.ModalTitle)
            && !string.IsNullOrWhiteSpace(promo.Metadata?.ModalContent)
            && !string.IsNullOrWhiteSpace(promo.Metadata?.CtaButtonText)
            && promo.Metadata?.CtaLink is not null;
    }

    internal static bool HasValidDashboardData(this Promotion promo)
    {
        return !string.IsNullOrWhiteSpace(promo?.Metadata?.DashboardTitle)
            && !string.IsNullOrWhiteSpace(promo.Metadata?.DashboardDescription)
            && promo.Metadata?.DashboardCtaLink is not null;
    }

    internal static bool TargetsPillar(this Promotion promo, string pillar)
    {
        // Comparing with == true turns a null from a missing Pillars list into false; a pillar
        // "abc" matches a stored "ABC".
        return promo?.Metadata?.Pillars?.Contains(pillar, StringComparer.OrdinalIgnoreCase) == true;
    }
}
