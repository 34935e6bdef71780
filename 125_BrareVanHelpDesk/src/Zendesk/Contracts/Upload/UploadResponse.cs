using System.Text.Json.Serialization;

namespace BrareVan.HelpDesk.Zendesk.Contracts.Upload;

public class UploadResponse
{
    [JsonPropertyName("token")]
    public string Token { get; set; } = string.Empty;
}
