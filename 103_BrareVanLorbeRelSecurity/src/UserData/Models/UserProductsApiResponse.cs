/*
 * Maps the products response, in which expires_at is a Unix time in seconds.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.UserData.Models;

internal class UserProductsApiResponse
{
    [JsonPropertyName("products")]
    public UserProductStatusApiResponse[]? ActualProducts { get; set; }
    
    [JsonPropertyName("expires_at")]
    public long TimeStampInSeconds { get; set; }

    /// <summary>
    /// The value is converted on each read. For example, 60 gives 1970-01-01 00:01:00 UTC.
    /// </summary>
    public DateTimeOffset ExpiresAt => DateTimeOffset.FromUnixTimeSeconds(TimeStampInSeconds);
}
