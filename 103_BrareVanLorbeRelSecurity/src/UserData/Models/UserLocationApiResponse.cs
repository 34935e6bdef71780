/*
 * JSON binding for a location lookup: country name, country code and city, each of which may be
 * null.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.UserData.Models;

public class UserLocationApiResponse
{
    [JsonPropertyName("country")]
    public string? Country { get; set; }
    
    [JsonPropertyName("country_code")]
    public string? CountryCode { get; set; }

    [JsonPropertyName("city")]
    public string? City { get; set; }
}
