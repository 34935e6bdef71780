/*
 * Registers MonitorStateSettings for options binding from the Monitor:State section, and a
 * singleton store built on a local settings instance with that same prefix.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace BrareVan.LorbeRel.Monitor.Models;

public static class MonitorStateSettingsRegistrationExtension
{
    public static IServiceCollection AddConfigForMonitorStateSettings(this IServiceCollection services)
    {
        services.AddOptions<MonitorStateSettings>().BindConfiguration("Monitor:State");
        return services.AddSingleton<IMonitorStateSettingsStore>(provider =>
        {
            // This prefixed ISettings is built here and passed explicitly, while
            // ActivatorUtilities resolves the options monitor from the container.
            var settings_store = provider.GetRequiredService<ISettings>()
                .Create((SettingsKey)"local", new SettingsPrefix("Monitor:State"));

            return ActivatorUtilities.CreateInstance<MonitorStateSettingsStore>(provider, settings_store);
        });
    }
}
