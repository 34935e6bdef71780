/*
 * Serializes the TLS domain and ECH switch under the keys tls_domain and enable_ech.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.CalroRio.Serialization;

internal record Spec(
    [property: JsonPropertyName("tls_domain")]
    string TlsDomain,
    [property: JsonPropertyName("enable_ech")]
    bool EnableEch
);
