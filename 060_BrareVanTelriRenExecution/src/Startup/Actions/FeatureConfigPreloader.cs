/*
 * Startup action that synchronizes feature configuration. Weight 2 runs it after startup arguments
 * and before analytics, and the sync cannot be cancelled.
 */
using FeatureConfig.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.Startup.Actions;

public class FeatureConfigPreloader : IStartupAction
{
    public int Weight => 2;

    private readonly IFeatureConfig _featureConfig;

    public FeatureConfigPreloader(IFeatureConfig featureConfig)
    {
        _featureConfig = featureConfig;
    }

    public Task Execute()
    {
        return _featureConfig.Synchronize(CancellationToken.None);
    }
}
