/*
 * Registers app deals options bound from the products configuration section and a singleton store
 * over local products settings.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace BrareVan.LorbeRel.Products.Settings;

public static class AppDealsSettingsRegistrationExtension
{
    public static IServiceCollection AddConfigForAppDealsSettings(this IServiceCollection services)
    {
        services
            .AddOptions<AppDealsSettings>()
            .BindConfiguration(ConfigurationSectionConstants.Products);

        // The factory runs on first resolve, after which the singleton is reused.
        services.AddSingleton<IAppDealsSettingsStore>(provider =>
        {
            var storage = provider
                .GetRequiredService<ISettings>()
                .Create("local".ToSettingsKey(), ConfigurationSectionConstants.Products.ToSettingsPrefix());
            // ActivatorUtilities uses the given storage for the ISettings parameter and resolves
            // the options monitor from the container.
            return ActivatorUtilities.CreateInstance<AppDealsSettingsStore>(provider, storage);
        });

        return services;
    }
}
