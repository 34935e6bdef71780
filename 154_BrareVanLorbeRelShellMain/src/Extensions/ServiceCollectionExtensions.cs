/*
 * Registers the main zone for dependency injection: its view-model assembly joins Caliburn.Micro's
 * assembly sources, the zone becomes a singleton with options bound from "Zones:Main", and the
 * navigation view model is registered after it.
 */
using System.Reflection;
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Main.Configuration;
using BrareVan.LorbeRel.Shell.Main.Zone;
using BrareVan.LorbeRel.Shell.Main.ViewModels;

namespace BrareVan.LorbeRel.Shell.Main.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddMainZone(this IServiceCollection services)
    {
        AssemblySource.Instance.Add(typeof(MainScreenNavigationViewModel).Assembly);

        services.AddSingleton<IMainZone, MainZone>()
            .AddOptions<ZoneConfiguration>()
            .BindConfiguration("Zones:Main");

        return AddMainViewModel(services);
    }

    /// <summary>
    /// Mapping the interface onto the concrete singleton makes both service types resolve to one
    /// shared instance.
    /// </summary>
    private static IServiceCollection AddMainViewModel(this IServiceCollection services)
        => services.AddSingleton<MainScreenNavigationViewModel>()
            .AddSingleton<IMainScreenNavigationViewModel>(provider
                => provider.GetRequiredService<MainScreenNavigationViewModel>());
}
