using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.Contracts.Models.Settings;

public static class ServiceSettingsRegistrationExtension
{
    /// <summary>Binds <see cref="ServiceSettings"/> from the configuration root, where the "service" settings land, and registers the store that writes them.</summary>
    public static IServiceCollection AddConfigForServiceSettings(this IServiceCollection services)
    {
        services.BindOptions<ServiceSettings>("");
        return services.AddSingleton<IServiceSettingsStore>(provider =>
            ActivatorUtilities.CreateInstance<ServiceSettingsStore>(provider,
                provider.GetRequiredService<ISettings>().Create((SettingsKey)"service", new SettingsPrefix(""))));
    }
}
