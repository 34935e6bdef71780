using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.FeatureConfig.Configuration;

namespace BrareVan.Infrastructure.Settings.FeatureConfig.Extensions;

public static class ConfigurationBuilderExtensions
{
    /// <summary>
    /// Adds the cached feature configs in <see cref="FeatureConfigConfiguration.Path"/> as a configuration source.
    /// </summary>
    public static IConfigurationBuilder AddFeatureConfig(this IConfigurationBuilder builder, Action<FeatureConfigConfiguration> configure)
    {
        var configuration = new FeatureConfigConfiguration();
        configure(configuration);
        return builder.Add(new FeatureConfigConfigurationSource(configuration));
    }
}
