/*
 * Registers deep-link validators and handlers in a service collection. AddDeepLinkValidator uses
 * TryAddTransient, so only the first validator registered for IDeepLinkValidator is added and
 * later calls do nothing. AddDeepLink builds one DeepLinkHandlerRegistration per action and
 * applies the optional callback. It then registers the handler type once as transient and adds
 * each registration as a singleton. The array overload repeats this for each action, so the
 * callback runs once on each new registration.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Registration;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;

namespace BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddDeepLinkValidator<T>(this IServiceCollection services)
        where T : class, IDeepLinkValidator
    {
        services.TryAddTransient<IDeepLinkValidator, T>();

        return services;
    }

    public static IServiceCollection AddDeepLink<T>(this IServiceCollection services, string action, Action<DeepLinkHandlerRegistration>? configure = null)
        where T : class, IDeepLinkHandler
    {
        var registration = new DeepLinkHandlerRegistration(typeof(T), action);
        configure?.Invoke(registration);
        // TryAdd keeps a handler that is mapped to several actions from being registered more than
        // once.
        services.TryAddTransient<T>();
        // This is a plain add, so two calls with the same action and handler leave two
        // registrations.
        services.AddSingleton(registration);
        return services;
    }

    public static IServiceCollection AddDeepLink<T>(this IServiceCollection services, string[] actions, Action<DeepLinkHandlerRegistration>? configure = null)
        where T : class, IDeepLinkHandler
    {
        // An empty array registers nothing; a null array throws as soon as the loop starts.
        foreach (var action in actions)
        {
            services.AddDeepLink<T>(action, configure);
        }

        return services;
    }
}
