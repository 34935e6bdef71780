/*
 * Registers the settings zone with dependency injection. It adds this assembly to Caliburn.Micro's
 * AssemblySource so view and view-model lookup can find its types. It also registers the container
 * view as the "settings" entry of the main zone, binds ZoneConfiguration to the "Zones:Settings"
 * section, and registers the deep-link handler for every OpenSettingsDeepLink action, run on the
 * UI thread. Returns the same collection for chaining.
 */
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.Shell.Settings.Configuration;
using BrareVan.LorbeRel.Shell.Settings.DeepLinks;
using BrareVan.LorbeRel.Shell.Settings.ViewModels;
using BrareVan.LorbeRel.Shell.Settings.Zone;

namespace BrareVan.LorbeRel.Shell.Settings.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddSettingsZone(this IServiceCollection services)
    {
        AssemblySource.Instance.Add(typeof(ServiceCollectionExtensions).Assembly);

        services
            .AddToMainZone<Views.ContainerView>(
                "settings",
                registration => registration
                    .WithViewModel<ContainerViewModel>()
                    .WithAutomationId("SettingsMenuItem")
                    .WithUserJourneyEvent("SettingsTabClicked")
                    .WithNavigationUri("settings"));

        services
            .AddOptions<ZoneConfiguration>()
            .BindConfiguration("Zones:Settings");

        services
            .AddDeepLink<OpenSettingsDeepLink>(
                OpenSettingsDeepLink.Actions,
                c => c.ProcessOnUiThread = true);

        services
            .AddSingleton<ContainerViewModel>()
            .AddSingleton<ISettingsIcon>(provider => provider.GetRequiredService<ContainerViewModel>())
            .AddSingleton<ISettingsZone, SettingsZone>();

        return services;
    }
}
