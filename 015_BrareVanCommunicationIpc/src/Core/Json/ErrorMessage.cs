using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core.Abstract;
using Newtonsoft.Json;

namespace BrareVan.Communication.Ipc.Core.Json;

/// <summary>The encrypted body of a failed reply that still carries details.</summary>
public class ErrorMessage : JsonMessage
{
    [JsonProperty("code")]
    public ErrorCode Code { get; set; }

    [JsonProperty("details")]
    public string? Details { get; set; }
}
