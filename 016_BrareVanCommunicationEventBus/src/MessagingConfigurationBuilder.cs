/*
 * Registers event bus services: the scoped provider factory, the subscriber handlers and, for each
 * queue, one unbounded channel shared by a set of queue processor singletons. AddQueue creates the
 * channel immediately. Each processor, with its message processor and handler invoker, is built
 * only when the container resolves it.
 */
using System.Threading.Channels;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.Communication.EventBus.Courier;
using BrareVan.Communication.EventBus.Handlers;
using BrareVan.Communication.EventBus.Processing;
using BrareVan.Communication.EventBus.Queue;
using BrareVan.Communication.EventBus.Resolving;
using BrareVan.Communication.EventBus.Resolving.Default;

namespace BrareVan.Communication.EventBus;

public class MessagingConfigurationBuilder
{
    private readonly IServiceCollection _services;

    public MessagingConfigurationBuilder(IServiceCollection services)
    {
        _services = services;
    }

    public MessagingConfigurationBuilder UseServiceProviderFactory<T>()
        where T : class, IScopedServiceProviderFactory
    {
        // TryAdd keeps the first factory registered, so a factory chosen here wins over the
        // default that AddEventBus adds after configuration.
        _services.TryAddSingleton<IScopedServiceProviderFactory, T>();
        return this;
    }

    public MessagingConfigurationBuilder AddSubscribingHandlers()
    {
        _services.TryAddSingleton<ISubscriberEventBus, SubscriberEventBus>();
        _services.TryAddSingleton<EventCourier>();
        _services.TryAddKeyedSingleton<EventCourier>("ui");
        // These are open generic registrations: resolving IEventHandler<X> yields a
        // CourierHandler<X> unless a registration for the open type already exists.
        _services.TryAddSingleton(typeof(IEventHandler<>), typeof(CourierHandler<>));
        _services.TryAddSingleton(typeof(IUiEventHandler<>), typeof(CourierUiHandler<>));

        return this;
    }

    public MessagingConfigurationBuilder AddQueue(MessageQueueConfiguration configuration)
    {
        if (configuration.Processors < 1)
        {
            ArgumentOutOfRangeException.ThrowIfNegativeOrZero(configuration.Processors, nameof(configuration.Processors));
        }

        var channel = CreateChannel(configuration);
        
        // Each iteration adds a separate IQueueProcessor registration reading the same channel;
        // with Processors = 4, four processors compete for one queue's messages.
        for (int i = 0; i < configuration.Processors; i++)
        {
            _services.AddSingleton<IQueueProcessor>(provider => ActivatorUtilities.CreateInstance<QueueProcessor>(
                provider,
                configuration.Name,
                channel.Reader,
                CreateHandlerProcessor(configuration.HandlerType, provider)));
        }
        
        return this;

        IMessageProcessor CreateHandlerProcessor(Type handlerType, IServiceProvider provider)
        {
            // This runs for each resolved processor, so each processor gets its own invoker and
            // MessageProcessor.
            var invoker = HandlerInvokerFactory.Create(provider, configuration);

            return ActivatorUtilities.CreateInstance<MessageProcessor>(provider, handlerType, invoker);
        }
    }

    private Channel<Message> CreateChannel(MessageQueueConfiguration configuration)
    {
        var channel = Channel.CreateUnbounded<Message>(new UnboundedChannelOptions
        {
            // support multiple writers, like legacy notifications
            SingleWriter = false,
            // avoid waiting for reader if there is only one processor per queue
            SingleReader = configuration.Processors == 1
        });

        // A null or empty Topic registers the channel unkeyed; otherwise it is keyed by Topic so
        // queues can be told apart in the container.
        if (string.IsNullOrEmpty(configuration.Topic))
        {
            _services.AddSingleton(channel);
        }
        else
        {
            _services.AddKeyedSingleton(configuration.Topic, channel);
        }

        return channel;
    }
}
