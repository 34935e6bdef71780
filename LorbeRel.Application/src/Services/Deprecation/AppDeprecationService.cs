using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Application.Services.Deprecation;

/// <summary> True when the feature configuration marks this app version deprecated. </summary>
public class AppDeprecationService : IAppDeprecationService
{
    private readonly IFeatureConfigFacade _featureConfig;

    public AppDeprecationService(IFeatureConfigFacade featureConfig)
    {
        _featureConfig = featureConfig;
    }

    public Task<bool> DeprecationCheck() => _featureConfig.IsAppDeprecated();
}
