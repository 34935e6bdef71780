/*
 * Contract for storing a JSON configuration node, reporting a boolean result, and reading one
 * back.
 */
using System.Text.Json.Nodes;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.FeatureConfig;

public interface ILibTelioConfigStorage
{
    bool Set(JsonNode config);

    JsonNode Get();
}
