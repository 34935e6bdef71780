/*
 * Bridges the state registry and the pub/sub pipes. The constructor subscribes to incoming
 * StateChanged and StateValuesSync events and forwards them to the callback set by
 * SetInstanceToNotify. Outgoing changes and snapshots go out through Publish without being
 * awaited.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.States.Entities;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Infrastructure.States.States.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Infrastructure.States.States;

/// <summary>
/// Communicates with other processes in the same "Application chain".
/// </summary>
internal sealed class StateRegistryPipesFrontEnd : IStateRegistryPipesFrontEnd, IDisposable
{
    private readonly IEventSource _eventSource;
    private readonly IEventTarget _eventTarget;
    private readonly ILogger<StateRegistryPipesFrontEnd> _logger;
    [SuppressMessage(
        "Design",
        "CA1051:Do not declare visible instance fields",
        Justification = "Intentional design and keeping performance in mind.")]
    private IPipeStateCallback? _instanceToNotify;
    public StateRegistryPipesFrontEnd(
        IEventSource eventSource,
        IEventTarget eventTarget,
        ILogger<StateRegistryPipesFrontEnd> logger)
    {
        _eventSource = eventSource;
        _eventTarget = eventTarget;
        _logger = logger;
        // Because the subscription happens here, events can arrive before any callback is set; the
        // null checks below drop those.
        eventTarget.Subscribe<StateChanged>(OnStateChanged);
        eventTarget.Subscribe<StateValuesSync>(OnStateValuesSync);
    }

    public void Dispose()
    {
        // Unsubscribes the same method groups registered in the constructor, so the event target
        // stops calling into this instance.
        _eventTarget.Unsubscribe<StateChanged>(OnStateChanged);
        _eventTarget.Unsubscribe<StateValuesSync>(OnStateValuesSync);
    }

    private async Task OnStateChanged(StateChanged stateChanged)
    {
        if (_instanceToNotify is not null)
        {
            await _instanceToNotify.OnStateChanged(stateChanged).ConfigureAwait(false);
        }
    }

    private async Task OnStateValuesSync(StateValuesSync valuesSync)
    {
        if (_instanceToNotify is not null)
        {
            await _instanceToNotify.OnStateValuesSync(valuesSync).ConfigureAwait(false);
        }
    }

    public void SetInstanceToNotify(IPipeStateCallback instanceToNotify)
    {
        // A later call replaces the previous callback, so only one receiver is notified.
        _instanceToNotify = instanceToNotify;
    }

    public void Publish<T>(T eventData)
    {
        // Publishing is fire-and-forget: callers return at once, and the pending task is handed to
        // SafeIgnore with this logger.
        _eventSource.Publish(eventData, CancellationToken.None).SafeIgnore(_logger);
    }

    public void ResetValues(StateValuesSync valuesSync) =>
        Publish(valuesSync);

    public void SetState(StateChanged featureStateChanged) =>
        Publish(featureStateChanged);
}
