/*
 * Adds queue infrastructure to a service collection. Each added queue gets one unbounded channel,
 * registered either unkeyed or keyed by its topic. It also gets the configured number of singleton
 * queue processors, which all read from that channel. Each processor receives its own message
 * processor, built for the queue's handler type and retry settings.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.Communication.InProcess.Handlers;
using BrareVan.Communication.InProcess.Processing;
using BrareVan.Communication.InProcess.Queue;
using BrareVan.Communication.InProcess.Resolving;
using System;
using System.Threading.Channels;

namespace BrareVan.Communication.InProcess;

public class MessagingConfigurationBuilder
{
    private readonly IServiceCollection _services;

    public MessagingConfigurationBuilder(IServiceCollection services)
    {
        _services = services;
    }

    public MessagingConfigurationBuilder UseServiceProviderFactory<T>() where T : class, IScopedServiceProviderFactory
    {
        // TryAdd keeps the first factory registered, so later calls leave it in place.
        _services.TryAddSingleton<IScopedServiceProviderFactory, T>();
        return this;
    }

    public MessagingConfigurationBuilder AddQueue(MessageQueueConfiguration configuration)
    {
        if (configuration.Processors < 1)
        {
            ArgumentOutOfRangeException.ThrowIfNegativeOrZero(configuration.Processors, nameof(configuration.Processors));
        }

        var channel = CreateChannel(configuration);
        // With Processors set to 4, four processor registrations share one channel reader and
        // compete for its messages.
        for (var i = 0; i < configuration.Processors; ++i)
        {
            // This lambda runs when the container builds the processor, so each processor gets a
            // fresh message processor and handler invoker.
            _services.AddSingleton<IQueueProcessor>(provider => ActivatorUtilities.CreateInstance<QueueProcessor>(
                provider,
                configuration.Name,
                channel.Reader,
                CreateMessageProcessor(configuration.HandlerType, provider)));
        }

        return this;

        IMessageProcessor CreateMessageProcessor(Type handlerType, IServiceProvider provider)
        {
            return ActivatorUtilities.CreateInstance<MessageProcessor>(
                provider,
                handlerType,
                HandlerInvokerFactory.Create(provider, configuration));
        }
    }

    private Channel<Message> CreateChannel(MessageQueueConfiguration configuration)
    {
        // Single-reader mode is turned on only when exactly one processor reads. Multiple writers
        // are always allowed.
        var channel = Channel.CreateUnbounded<Message>(new UnboundedChannelOptions
        {
            SingleWriter = false,
            SingleReader = configuration.Processors == 1
        });

        // A null or empty topic registers the channel unkeyed. Any other topic registers it keyed
        // by that topic.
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
