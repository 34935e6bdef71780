/*
 * Adds a view to dependency injection as a transient service and its registration record as a
 * singleton instance. The two-type overload wraps the caller's action and then sets the view-model
 * type.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Monitor.Zone.Configuration;

namespace BrareVan.LorbeRel.Monitor.Zone.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddToMonitorPillar<TView>(
        this IServiceCollection services,
        int weight,
        Action<MonitorZoneItemRegistration> configure)
    {
        var registration = new MonitorZoneItemRegistration(weight, typeof(TView));
        // Runs before the record is added as a singleton, so its changes are what gets registered.
        configure(registration);

        return services
            .AddTransient(typeof(TView))
            .AddSingleton(registration);
    }

    public static IServiceCollection AddToMonitorPillar<TView, TViewModel>(
        this IServiceCollection services,
        int weight,
        Action<MonitorZoneItemRegistration>? configure = null) =>
        AddToMonitorPillar<TView>(
            services,
            weight,
            registration =>
            {
                configure?.Invoke(registration);
                // Runs after the caller's action, so TViewModel replaces any view-model type that
                // action set.
                registration.WithViewModel<TViewModel>();
            });
}
