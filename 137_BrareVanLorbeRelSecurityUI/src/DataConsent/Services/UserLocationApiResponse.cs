/*
 * Deserialization target for the location response's country_code JSON field.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Services;
internal class UserLocationApiResponse
{
    [JsonPropertyName("country_code")]
    public string CountryCode { get; set; }
}
