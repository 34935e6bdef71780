/*
 * Shorthand Publish overloads that pass PublishOptions.Default to IEventBus.Publish; the second
 * overload also passes CancellationToken.None.
 */
namespace BrareVan.Communication.EventBus;

public static class EventBusExtensions
{
    public static ValueTask Publish<T>(this IEventBus eventBus, T message, in CancellationToken ct)
        => eventBus.Publish(message, PublishOptions.Default, ct);

    public static ValueTask Publish<T>(this IEventBus eventBus, T message)
        => eventBus.Publish(message, PublishOptions.Default, CancellationToken.None);
}
