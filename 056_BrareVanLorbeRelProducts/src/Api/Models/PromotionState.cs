/*
 * Immutable record holding one string per feature for the promotion state.
 */
namespace BrareVan.LorbeRel.Products.Api.Models;

internal sealed record PromotionState(
    string VpnConnection,
    string Meshnet,
    string ThreatProtection,
    string AutoConnect,
    string ThreatProtectionLite);
