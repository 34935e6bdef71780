/*
 * JSON model pairing an optional expiry time from "expires_at" with an optional nested service.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.Api.Models;

internal class UserServices
{
    [JsonPropertyName("expires_at")]
    public DateTime? ExpiresAt { get; set; }

    [JsonPropertyName("service")]
    public Service? Service { get; set; }
}
