/*
 * Describes one queue for AddQueue: its name, an optional topic that keys its channel, its
 * processor count (at least 1), its open generic handler type and its retry settings.
 */
using BrareVan.Communication.EventBus.Configuration;

namespace BrareVan.Communication.EventBus;

public sealed record MessageQueueConfiguration
{
    public required string Name { get; init; }
    public string? Topic { get; init; }
    public Func<SynchronizationContext>? SynchronizationContextAccessor { get; init; }
    
    public required int Processors { get; init; }

    public Type HandlerType { get; init; } = typeof(IEventHandler<>);

    public RetryConfiguration Retries { get; init; } = RetryConfiguration.Disabled;
}
