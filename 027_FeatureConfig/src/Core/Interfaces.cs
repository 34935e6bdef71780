using FeatureConfig.Abstractions;
using FeatureConfig.Core.Model;

namespace FeatureConfig.Core.Interfaces
{
    /// <summary>
    /// Checks a setting's "Additional" part; a setting is chosen only when this returns true.
    /// </summary>
    public interface ICustomValidator
    {
        bool Validate(object instance, string featureName);
    }
}

namespace FeatureConfig.Core.Interfaces.Internal
{
    /// <summary>
    /// Source of a config's JSON and of its hash.
    /// </summary>
    public interface IJsonProvider
    {
        Task<U8String?> GetJson(string jsonName, CancellationToken ct);

        Task<TimestampedHash?> GetHash(string jsonName, CancellationToken ct);
    }

    public interface IFeatureConfigCacheProvider
    {
        Task<bool> Synchronize(CancellationToken token);

        FeatureConfigs GetLocalConfigs();

        FeatureConfigs GetConfig(CancellationToken token);
    }
}
