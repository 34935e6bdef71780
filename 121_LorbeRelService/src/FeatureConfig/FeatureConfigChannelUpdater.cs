/*
 * Fans one update channel out to every feature configuration it was built with, calling
 * UpdateChannel on each in array order. An empty array makes SetUpdateChannels do nothing.
 */
using FeatureConfig.Abstractions;

namespace LorbeRel.Service.FeatureConfig;

public class FeatureConfigChannelUpdater : IFeatureConfigChannelUpdater
{
    private readonly IFeatureConfig[] _featureConfigs;

    public FeatureConfigChannelUpdater(IFeatureConfig[] featureConfigs)
    {
        _featureConfigs = featureConfigs;
    }

    public void SetUpdateChannels(string channel)
    {
        foreach (var featureConfig in _featureConfigs)
        {
            featureConfig.UpdateChannel(channel);
        }
    }
}
