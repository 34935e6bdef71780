using MediatR;
using BrareVan.Communication.EventBus;

namespace BrareVan.Communication.InProcess.Configuration;

public static class MessagingConfigurationBuilderExtensions
{
    /// <summary>
    /// Creates a single in memory message queue to be used during migration from our legacy event chain.
    /// Should only be used for migration purposes, you should create a dedicated queue with the custom settings.
    /// </summary>
    public static MessagingConfigurationBuilder AddLegacyQueue(this MessagingConfigurationBuilder builder)
    {
        // Bound to the legacy publish topic and to MediatR's open INotificationHandler<> type.
        // Processors stays fixed at 4; any other value needs a dedicated queue.
        return builder.AddQueue(new MessageQueueConfiguration
        {
            Name = "Legacy",
            Topic = PublishOptions.Legacy.Topic,
            HandlerType = typeof(INotificationHandler<>),
            // Conservative defaults
            Processors = 4
        });
    }
}
