/*
 * Settings for one queue: a required name and processor count, an optional topic and
 * synchronization-context accessor, the handler interface to resolve (open IEventHandler by
 * default), and retries, which are disabled by default.
 */
using BrareVan.Communication.InProcess.Configuration;
using System;
using System.Threading;

namespace BrareVan.Communication.InProcess;

public sealed record MessageQueueConfiguration
{
    public MessageQueueConfiguration()
    {
    }

    public required string Name { get; init; }

    public string? Topic { get; init; }

    public Func<SynchronizationContext?>? SynchronizationContextAccessor { get; init; }

    public required int Processors { get; init; }

    public Type HandlerType { get; init; } = typeof(IEventHandler<>);

    public RetryConfiguration Retries { get; init; } = RetryConfiguration.Disabled;
}
