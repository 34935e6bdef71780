/*
 * Registers the event bus. The caller's configure callback runs first. Then the default
 * scoped-provider factory, queue writer, facade, initializer and courier are each added only if
 * not already registered.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.Communication.InProcess.Courier;
using BrareVan.Communication.InProcess.Queue;
using BrareVan.Communication.InProcess.Resolving.Default;
using System;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Communication.InProcess;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddEventBus(
        this IServiceCollection services,
        Action<MessagingConfigurationBuilder> configure)
    {
        var builder = new MessagingConfigurationBuilder(services);
        configure(builder);
        // This runs after configure, so a factory chosen there takes precedence over the default.
        builder.UseServiceProviderFactory<DefaultScopedServiceProviderFactory>();

        services.TryAddSingleton<IQueueWriter, QueueWriter>();
        services.TryAddSingleton<IEventFacade, EventFacade>();
        services.TryAddSingleton<IEventBusInitializer, EventBusInitializer>();

        services.TryAddSingleton<EventCourier>();
        // This open generic registration lets the container close IEventHandler<T> with
        // CourierHandler<T>. It is skipped if an open IEventHandler<> registration already exists.
        services.TryAdd(new ServiceDescriptor(typeof(IEventHandler<>), typeof(CourierHandler<>), ServiceLifetime.Singleton));

        return services;
    }
}
