/*
 * Registers the map feature with dependency injection: the pins service, configuration provider
 * and view model as singletons, then the view paired with its view model on the dashboard under
 * "map".
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Map.Services;
using BrareVan.LorbeRel.Map.ViewModels;
using BrareVan.LorbeRel.Map.Views;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Extensions;

namespace BrareVan.LorbeRel.Map;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddMapView(this IServiceCollection services)
    {
        // Each call returns the collection so registrations chain; as a singleton, the view model
        // is one shared instance for everything that resolves it.
        return services.AddSingleton<IPinsService, PinsService>()
            .AddSingleton<IMapConfigurationProvider, MapConfigurationProvider>()
            .AddSingleton<MapViewModel>()
            .AddToDashboard<MapView, MapViewModel>("map");
    }
}
