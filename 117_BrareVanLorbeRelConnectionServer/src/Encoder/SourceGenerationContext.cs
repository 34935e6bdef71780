namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Encoder;

/// <summary>
/// Source generation context for JSON serialization of server list payload models.
/// </summary>
[global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(WriteIndented = true)]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities.ServerListPayloadCompact))]
internal partial class SourceGenerationContext : global::System.Text.Json.Serialization.JsonSerializerContext
{
}
