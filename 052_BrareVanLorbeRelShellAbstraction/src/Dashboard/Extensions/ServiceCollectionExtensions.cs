/*
 * Registers dashboard items in a service collection. Each call builds a DashboardItemRegistration
 * for the view type and lets the caller configure it. It then adds the view type and that
 * configured registration as singletons, so every item adds one more DashboardItemRegistration.
 * The two-type overload runs the caller's callback first and sets the view-model type last, so
 * TViewModel overrides any view model the callback chose.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Configuration;

namespace BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddToDashboard<TView>(this IServiceCollection services, string id, Action<DashboardItemRegistration> configure)
    {
        var registration = new DashboardItemRegistration(id, typeof(TView));
        // The callback is invoked unguarded here, so configure must not be null; it runs before
        // registration so the singleton holds the configured instance.
        configure(registration);
        // AddSingleton appends rather than replaces, so registering the same view twice adds two
        // descriptors for it.
        return services
            .AddSingleton(typeof(TView))
            .AddSingleton(registration);
    }

    public static IServiceCollection AddToDashboard<TView, TViewModel>(this IServiceCollection services, string id, Action<DashboardItemRegistration>? configure = null)
    {
        return services.AddToDashboard<TView>(id, registration =>
        {
            configure?.Invoke(registration);
            // Runs after the caller's callback so that TViewModel takes precedence.
            registration.WithViewModel<TViewModel>();
        });
    }
}
