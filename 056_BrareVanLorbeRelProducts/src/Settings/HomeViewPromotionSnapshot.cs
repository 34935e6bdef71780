/*
 * Immutable, value-equal record holding one home view promotion's dashboard fields.
 */
namespace BrareVan.LorbeRel.Products.Settings;

public sealed record HomeViewPromotionSnapshot(
    string Identifier,
    string DashboardTitle,
    string DashboardDescription,
    string DashboardCtaLink);
