/*
 * Preset AddQueue calls. One adds a default queue named Main with 4 processors and IEventHandler<>
 * handlers; the other adds a UI queue named UI with 1 processor, IUiEventHandler<> handlers and a
 * synchronization context accessor.
 */
namespace BrareVan.Communication.EventBus;

public static class MessagingConfigurationBuilderExtensions
{
    public static MessagingConfigurationBuilder AddDefaultQueue(
        this MessagingConfigurationBuilder builder,
        string name = "Main",
        int processors = 4)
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
        Func<SynchronizationContext> synchronizationContextAccessor,
        string name = "UI",
        int processors = 1)
    {
        // Topic is empty here as in AddDefaultQueue, so both presets register their channel as an
        // unkeyed Channel<Message> singleton.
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
