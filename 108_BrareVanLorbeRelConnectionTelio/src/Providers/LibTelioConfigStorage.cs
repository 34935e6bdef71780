namespace BrareVan.LorbeRel.Connection.Telio.Providers;

using System.Text.Json.Nodes;
using LegacyConnection.Contracts.FeatureConfig;

/// <summary>
/// Holds the library's feature configuration for the service's lifetime; TelioConfigProvider reads
/// it when the feature is on. Get returns null until a configuration is set.
/// </summary>
public class LibTelioConfigStorage : ILibTelioConfigStorage
{
    private JsonNode? _config;

    public bool Set(JsonNode config)
    {
        _config = config;
        return true;
    }

    public JsonNode Get() => _config!;
}
