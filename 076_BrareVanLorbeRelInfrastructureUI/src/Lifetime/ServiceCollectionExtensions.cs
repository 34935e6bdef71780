/*
 * Records lifetime handler types as singleton registration records, with shortcuts for the
 * before-shutdown and after-init events.
 */
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifetime;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddHandler<T>(
        this IServiceCollection services,
        in LifetimeHandlerProperties properties)
        where T : class
    {
        ModuleLifetimeHandlerRegistration registration = new(typeof(T), properties);

        // Only the record is registered, not T itself; each call adds another record, so
        // registering the same type twice yields two.
        services.AddSingleton(registration);

        return services;
    }

    public static IServiceCollection AddBeforeShutdown<T>(this IServiceCollection services)
        where T : class => services.AddHandler<T>(new LifetimeHandlerProperties(LifetimeEvent.BeforeShutdown));

    public static IServiceCollection AddAfterInit<T>(this IServiceCollection services)
        where T : class => services.AddHandler<T>(new LifetimeHandlerProperties(LifetimeEvent.AfterInit));
}
