/*
 * Registers the downloader, its options and an HTTP file downloader with the service container.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.Infrastructure.Settings.FeatureConfig.Download;
using BrareVan.Infrastructure.Settings.Remote;

namespace BrareVan.Infrastructure.Settings.FeatureConfig.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddFeatureConfigDownloader(
        this IServiceCollection services,
        Action<FeatureConfigDownloadConfiguration>? configure = null)
    {
        // Binds the configuration root first and the FeatureConfig section second, so keys in the
        // section override root keys of the same name. The Remote keys are read as Remote:Endpoint
        // and so on in both places.
        var optionsBuilder = services
            .AddOptions<FeatureConfigDownloadConfiguration>()
            .BindConfiguration(string.Empty)
            .BindConfiguration("FeatureConfig");

        if (configure != null)
        {
            // Runs after both bindings, so values set in code win over configuration.
            optionsBuilder.PostConfigure(configure);
        }

        // TryAdd keeps any earlier registration, so a repeated call, or a custom IFileDownloader
        // registered first, is left in place.
        services.TryAddSingleton<FeatureConfigDownloader>();
        services.TryAddSingleton<IFileDownloader, HttpFileDownloader>();

        return services;
    }
}
