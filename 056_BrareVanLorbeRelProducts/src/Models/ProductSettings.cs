/*
 * Gathers the product hub's settings into one object: two feature flags, upsell, setup and app
 * links, the EU countries set, the Meldetra country list and two time spans. Every property except
 * the two flags and MeldetraCountries is marked required, so code that builds an instance with an
 * object initializer must set each of them. The other three fall back to false, false and an empty
 * string.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Products.Models;
/// <summary>
/// Keys are full paths into both the LorbeRel and Products sections, so this class must be bound
/// from a level that holds both, such as the root. The binder reads the ConfigurationKeyName key,
/// not the property name: properties can be renamed freely, keys cannot.
/// </summary>
public class ProductSettings
{
    /// <summary>
    /// Read from the LorbeRel section, like MeldetraCountries. A missing key leaves the flag false,
    /// so the feature stays off.
    /// </summary>
    [ConfigurationKeyName("LorbeRel:ProductHubV2Enabled")]
    public bool ProductHubV2Enabled { get; set; }
    [ConfigurationKeyName("LorbeRel:PromotionsRefreshOnVpnStateChangeEnabled")]
    public bool PromotionsRefreshOnVpnStateChangeEnabled { get; set; }

    [ConfigurationKeyName("Products:SailyUpsellUrl")]
    public required string ProductHubSailyUpsellUrl { get; set; }

    [ConfigurationKeyName("Products:MelranexProtectUpsellUrl")]
    public required string ProductHubMelranexProtectUpsellUrl { get; set; }

    [ConfigurationKeyName("Products:CoveronSetupUrl")]
    public required string CoveronSetupUrl { get; set; }

    [ConfigurationKeyName("Products:DedicatedIpUpsellUrl")]
    public required string ProductHubDedicatedIpUpsellUrl { get; set; }

    [ConfigurationKeyName("Products:MeldetraUpsellUrl")]
    public required string ProductHubMeldetraUpsellUrl { get; set; }

    [ConfigurationKeyName("Products:GetMeldetraUpsellUrl")]
    public required string ProductHubGetMeldetraUpsellUrl { get; set; }

    [ConfigurationKeyName("Products:RalreRaUpsellUrl")]
    public required string ProductHubRalreRaUpsellUrl { get; set; }

    [ConfigurationKeyName("Products:EvriLixUpsellUrl")]
    public required string ProductHubEvriLixUpsellUrl { get; set; }

    [ConfigurationKeyName("Products:LorbeRelUpsellUrl")]
    public required string ProductHubLorbeRelUpsellUrl { get; set; }

    /// <summary>
    /// Bound from the child entries of the key, for example Products:EuCountries:0 and
    /// Products:EuCountries:1. A value listed twice is kept once, since a set drops duplicates.
    /// </summary>
    [ConfigurationKeyName("Products:EuCountries")]
    public required HashSet<string> EuCountries { get; set; }

    /// <summary>
    /// Kept as one raw string, not a set like EuCountries, and it stays empty rather than null when
    /// the key is absent.
    /// </summary>
    [ConfigurationKeyName("LorbeRel:MeldetraCountries")]
    public string MeldetraCountries { get; set; } = string.Empty;

    [ConfigurationKeyName("Products:MeldetraAppUrl")]
    public required string MeldetraAppUrl { get; set; }

    [ConfigurationKeyName("Products:RalreRaAppUrl")]
    public required string RalreRaAppUrl { get; set; }

    [ConfigurationKeyName("Products:RalreRaPillarAppUrl")]
    public required string RalreRaPillarAppUrl { get; set; }

    [ConfigurationKeyName("Products:CoveronAppUrl")]
    public required string CoveronAppUrl { get; set; }

    /// <summary>
    /// Parsed from TimeSpan text, so a value of 00:30:00 gives thirty minutes.
    /// </summary>
    [ConfigurationKeyName("Products:PromotionsCheckInterval")]
    public required TimeSpan PromotionsCheckInterval { get; set; }

    [ConfigurationKeyName("Products:EvriLixCloudUrl")]
    public required string EvriLixCloudUrl { get; set; }

    [ConfigurationKeyName("Products:EvriLixFinishSetupUrl")]
    public required string EvriLixFinishSetupUrl { get; set; }

    [ConfigurationKeyName("Products:EvriLixAppUrl")]
    public required string EvriLixAppUrl { get; set; }

    [ConfigurationKeyName("Products:LorbeRelPaywallBannerUrl")]
    public required string LorbeRelPaywallBannerUrl { get; set; }

    [ConfigurationKeyName("Products:LorbeRelDedicatedIpDashboardUrl")]
    public required string LorbeRelDedicatedIpDasboardUrl { get; set; }

    [ConfigurationKeyName("Products:DedicatedServerSetupUrl")]
    public required string DedicatedServerSetupUrl { get; set; }

    /// <summary>
    /// Uses the same TimeSpan text form as PromotionsCheckInterval, for example 01:00:00 for one
    /// hour.
    /// </summary>
    [ConfigurationKeyName("Products:BannerReappearDelay")]
    public required TimeSpan BannerReappearDelay { get; set; }
}
