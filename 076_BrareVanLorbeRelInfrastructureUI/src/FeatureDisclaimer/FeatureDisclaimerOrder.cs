/*
 * Defines an enum holding one member, CookieBannerHider.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;

public enum FeatureDisclaimerOrder
{
    /// <summary>
    /// Being first with no initializer, this member's underlying value is 0.
    /// </summary>
    CookieBannerHider,
}
