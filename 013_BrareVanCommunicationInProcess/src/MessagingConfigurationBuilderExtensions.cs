/*
 * Shortcuts for two common queues. The default queue is named Main, has 16 processors and no
 * synchronization context. The UI queue is named UI, has one processor, uses a caller-supplied
 * context accessor and the IUiEventHandler interface. Both set an empty topic, so their channels
 * are registered unkeyed.
 */
using BrareVan.Communication.InProcess.Courier;
using System;
using System.Threading;

namespace BrareVan.Communication.InProcess;

public static class MessagingConfigurationBuilderExtensions
{
    public static MessagingConfigurationBuilder AddDefaultQueue(
        this MessagingConfigurationBuilder builder,
        string name = "Main",
        int processors = 16)
    {
        return builder.AddQueue(new MessageQueueConfiguration
        {
            Name = name,
            Topic = string.Empty,
            SynchronizationContextAccessor = null,
            Processors = processors
        });
    }

    public static MessagingConfigurationBuilder AddUiQueue(
        this MessagingConfigurationBuilder builder,
        Func<SynchronizationContext?> synchronizationContextAccessor,
        string name = "UI",
        int processors = 1)
    {
        return builder.AddQueue(new MessageQueueConfiguration
        {
            Name = name,
            Topic = string.Empty,
            SynchronizationContextAccessor = synchronizationContextAccessor,
            Processors = processors,
            HandlerType = typeof(IUiEventHandler<>)
        });
    }
}
