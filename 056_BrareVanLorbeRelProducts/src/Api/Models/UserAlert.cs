/*
 * JSON model for one alert, mapping the "group" and "identifier" properties to strings.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.Api.Models;

internal class UserAlert
{
    [JsonPropertyName("group")]
    public string Group { get; set; }

    [JsonPropertyName("identifier")]
    public string Identifier { get; set; }
}
