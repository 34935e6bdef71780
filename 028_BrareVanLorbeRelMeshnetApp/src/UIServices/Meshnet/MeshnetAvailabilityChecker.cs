using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet;

/// <summary>Meshnet and file sharing are offered as the remote feature config says.</summary>
internal class MeshnetAvailabilityChecker : IMeshnetAvailabilityChecker
{
    private readonly IOptionsMonitor<MeshnetFeatureConfig> _featureConfig;

    public MeshnetAvailabilityChecker(IOptionsMonitor<MeshnetFeatureConfig> featureConfig)
    {
        _featureConfig = featureConfig;
    }

    public Task<bool> IsAvailable() => Task.FromResult(_featureConfig.CurrentValue.IsEnabled);

    public bool ShouldMeshnetBeShown() => _featureConfig.CurrentValue.IsEnabled;

    public Task<bool> IsMeshnetDeprecated() => Task.FromResult(_featureConfig.CurrentValue.IsDeprecated);

    public bool IsFileSharingAvailable() => _featureConfig.CurrentValue.IsEnabled && _featureConfig.CurrentValue.IsFileSharingEnabled;
}
