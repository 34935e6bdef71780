/*
 * Registers a view for the dashboard security suite by adding the view type as transient and a
 * configured registration record as a singleton. The configure callback runs at once, during
 * registration, but availability is bound to the service provider only when the singleton is first
 * resolved. The two-type overload runs the caller's configure first and then sets the view model
 * type, so it overrides any view model set there.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Products.Dashboard.Configuration;

namespace BrareVan.LorbeRel.Products.Dashboard.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddToDashboardSecuritySuite<TView>(
        this IServiceCollection services,
        int weight,
        Action<DashboardSecuritySuiteItemRegistration> configure)
    {
        var registration = new DashboardSecuritySuiteItemRegistration(weight, typeof(TView));
        configure(registration);

        return services
            .AddTransient(typeof(TView))
            .AddSingleton(serviceProvider => registration.BindAvailability(serviceProvider));
    }

    public static IServiceCollection AddToDashboardSecuritySuite<TView, TViewModel>(
        this IServiceCollection services,
        int weight,
        Action<DashboardSecuritySuiteItemRegistration>? configure = null) =>
        services.AddToDashboardSecuritySuite<TView>(weight, registration =>
        {
            configure?.Invoke(registration);
            registration.WithViewModel<TViewModel>();
        });
}
