using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;

/// <summary>
/// Request error response.
/// </summary>
internal class ErrorResponse
{
    /// <summary>
    /// Error body.
    /// </summary>
    [JsonPropertyName("errors")]
    public ErrorMessage ErrorMessage { get; set; }

    /// <summary>
    /// Parameterless constructor for System.Text.Json deserialization; the error body is read from
    /// the "errors" property.
    /// </summary>
    public ErrorResponse()
    {
    }
}
