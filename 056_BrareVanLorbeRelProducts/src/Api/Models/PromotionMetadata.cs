/*
 * Holds promotion metadata read from JSON, with each property bound to a snake_case key through
 * JsonPropertyName. Every property is nullable, so any key missing from the payload leaves its
 * property null. Link fields are typed as Uri, except short_cta_link, which stays a plain string.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.Api.Models;

internal record PromotionMetadata
{
    [JsonPropertyName("cta_button")]
    public string? CtaButtonText { get; init; }

    [JsonPropertyName("cta_link")]
    public Uri? CtaLink { get; init; }

    [JsonPropertyName("title")]
    public string? Title { get; init; }

    [JsonPropertyName("display_name")]
    public string? DisplayName { get; set; }

    [JsonPropertyName("description")]
    public string? Description { get; init; }

    [JsonPropertyName("icon_link")]
    public Uri? IconLink { get; init; }

    [JsonPropertyName("icon_link_light")]
    public Uri? IconLinkLight { get; init; }

    /// <summary>
    /// JsonIgnore keeps this computed value out of serialization. It returns IconLinkLight when
    /// that is set, otherwise IconLink, and null when neither is set.
    /// </summary>
    [JsonIgnore]
    public Uri? IconLinkLightOrFallback => IconLinkLight ?? IconLink;

    [JsonPropertyName("short_cta_button")]
    public string? ShortCtaButtonText { get; init; }

    [JsonPropertyName("short_cta_link")]
    public string? ShortCtaLink { get; init; }

    [JsonPropertyName("short_description")]
    public string? ShortDescription { get; init; }

    [JsonPropertyName("short_title")]
    public string? ShortTitle { get; init; }

    [JsonPropertyName("badge_text")]
    public string? BadgeText { get; init; }

    [JsonPropertyName("modal_name")]
    public string? ModalName { get; init; }

    [JsonPropertyName("modal_title")]
    public string? ModalTitle { get; init; }

    [JsonPropertyName("modal_content")]
    public string? ModalContent { get; init; }

    /// <summary>
    /// The home_ JSON keys fill the Dashboard-named properties, which PromotionDisplayModel.From
    /// reads.
    /// </summary>
    [JsonPropertyName("home_title")]
    public string? DashboardTitle { get; init; }

    [JsonPropertyName("home_description")]
    public string? DashboardDescription { get; init; }

    [JsonPropertyName("home_cta_link")]
    public Uri? DashboardCtaLink { get; init; }

    /// <summary>
    /// The JSON key is the singular pillar, but it binds a string array.
    /// </summary>
    [JsonPropertyName("pillar")]
    public string[]? Pillars { get; init; }
}
