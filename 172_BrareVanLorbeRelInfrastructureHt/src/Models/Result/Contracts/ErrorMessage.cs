using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;

/// <summary>
/// Error body.
/// </summary>
internal class ErrorMessage
{
    /// <summary>
    /// Error code.
    /// </summary>
    [JsonPropertyName("code")]
    public int Code { get; set; }

    /// <summary>
    /// Error message.
    /// </summary>
    [JsonPropertyName("message")]
    public string? Message { get; set; }

    /// <summary>
    /// Parameterless constructor for System.Text.Json deserialization.
    /// </summary>
    public ErrorMessage()
    {
    }
}
