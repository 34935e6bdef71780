using BrareVan.LorbeRel.LegacyConnection.Contracts.FeatureConfig;
using FeatureConfig.Abstractions;

namespace LorbeRel.FeatureConfig.Configs;

public class LibTelioFeatureConfig : ILibTelioFeatureConfig
{
    private readonly IFeatureConfig _featureConfig;

    public LibTelioFeatureConfig(IFeatureConfig featureConfig) => _featureConfig = featureConfig;

    /// <summary>
    /// Defaults to false, so the library config stays unused when the key is missing.
    /// </summary>
    public async Task<bool> IsEnabled(CancellationToken ct = default) => await _featureConfig.GetValue("Enabled", ct, false);
}
