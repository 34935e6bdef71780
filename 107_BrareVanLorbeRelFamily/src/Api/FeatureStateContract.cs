/*
 * The JSON body for setting a feature's state, pairing a change uuid with the state text.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Family.Api;

internal sealed record FeatureStateContract(
    [property: JsonPropertyName("change_uuid")]
    string ChangeUuid,
    [property: JsonPropertyName("state")]
    string State);
