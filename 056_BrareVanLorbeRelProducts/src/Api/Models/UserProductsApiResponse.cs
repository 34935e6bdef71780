/*
 * Maps the top-level products response: the product list, an upgrade string and an expiry given in
 * Unix seconds.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.Api.Models;

internal class UserProductsApiResponse
{
    [JsonPropertyName("products")]
    public UserProductStatusApiResponse[]? ActualProducts { get; set; }

    /// <summary>
    /// Not nullable, so a missing expires_at reads as 0.
    /// </summary>
    [JsonPropertyName("expires_at")]
    public long TimeStampInSeconds { get; set; }

    [JsonPropertyName("upgrade_cta")]
    public string? ActualBundle { get; set; }

    /// <summary>
    /// Computed on each read; 0 seconds gives the Unix epoch.
    /// </summary>
    public DateTimeOffset ExpiresAt => DateTimeOffset.FromUnixTimeSeconds(TimeStampInSeconds);
}
