/*
 * Carries deals and promotion display state, such as red-dot visibility, last seen deals and
 * closed upsell banners, tagged with ConfigDto under the Products prefix.
 */
using System;
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings;

namespace BrareVan.LorbeRel.Products.Settings;

[ConfigDto(Prefix = SectionKey, Key = "local")]
public class AppDealsSettings
{
    public const string SectionKey = "Products";
    /// <summary>
    /// Starts true, so the red dot shows until something sets it false.
    /// </summary>
    public bool ShouldShowDealsRedDot { get; set; } = true;
    public string LastAvailableDeal { get; set; } = string.Empty;
    public string[]? LastAvailablePromotions { get; set; }
    public HomeViewPromotionSnapshot[]? LastAvailableHomeViewPromotions { get; set; }
    public bool DedicatedIpUpsellBannerClosed { get; set; }
    /// <summary>
    /// Starts as an empty dictionary rather than null, so callers can add or look up closure times
    /// without a null check.
    /// </summary>
    public Dictionary<string, DateTimeOffset> DynamicUpsellBannerClosures { get; set; } = new();
}
