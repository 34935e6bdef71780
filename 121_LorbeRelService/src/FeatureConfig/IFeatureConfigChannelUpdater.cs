/*
 * Contract for passing an update channel name to feature-config handling.
 */
namespace LorbeRel.Service.FeatureConfig;

public interface IFeatureConfigChannelUpdater
{
    void SetUpdateChannels(string channel);
}
