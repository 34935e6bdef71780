/*
 * Top-level profile object, serialized with a single "protocol" key.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.CalroRio.Serialization;

internal record WhisperConfig(
    [property: JsonPropertyName("protocol")] Protocol Protocol
);
