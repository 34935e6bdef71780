/*
 * Serializes as "addr" and "spec" keys inside the CalroRio profile.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.CalroRio.Serialization;

internal record Protocol(
    [property: JsonPropertyName("addr")] string Addr,
    [property: JsonPropertyName("spec")] Spec Spec
);
