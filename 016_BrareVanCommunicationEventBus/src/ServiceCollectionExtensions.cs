/*
 * Registers the event bus by running the caller's configuration first, then adding the default
 * scope factory, queue writer, event bus and initializer with TryAdd.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.Communication.EventBus.Queue;
using BrareVan.Communication.EventBus.Resolving.Default;

namespace BrareVan.Communication.EventBus;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddEventBus(
        this IServiceCollection services,
        Action<MessagingConfigurationBuilder> configure)
    {
        var messagingBuilder = new MessagingConfigurationBuilder(services);
        configure(messagingBuilder);

        // Runs after configure, so any factory, writer, bus or initializer already registered
        // stays and these defaults are skipped.
        messagingBuilder.UseServiceProviderFactory<DefaultScopedServiceProviderFactory>();

        services.TryAddSingleton<IQueueWriter, QueueWriter>();
        services.TryAddSingleton<IEventBus, EventBus>();
        services.TryAddSingleton<IEventBusInitializer, EventBusInitializer>();

        return services;
    }
}
