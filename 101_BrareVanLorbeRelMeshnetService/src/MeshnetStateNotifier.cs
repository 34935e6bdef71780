using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.Meshnet.Service;

/// <summary>
/// Publishes meshnet state to the state registry.
/// </summary>
internal sealed class MeshnetStateNotifier : IEventHandler<MeshnetStateEvent>
{
    private readonly IStateRegistry _stateRegistry;
    private readonly ILogger<MeshnetStateNotifier> _logger;
    /// <summary>
    /// Null until the first publish, so the first connected or disconnected state is always
    /// written.
    /// </summary>
    private MeshnetState? _lastPublished;

    public MeshnetStateNotifier(IStateRegistry stateRegistry, ILogger<MeshnetStateNotifier> logger)
    {
        _stateRegistry = stateRegistry;
        _logger = logger;
    }

    /// <summary>
    /// Intermediate states are ignored, so the registry only ever holds On or Off.
    /// </summary>
    public Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        switch (notification.State)
        {
            case MeshnetState.On:
            case MeshnetState.Off:
                Publish(notification.State);
                break;
        }
        return Task.CompletedTask;
    }

    private void Publish(MeshnetState state)
    {
        // Repeated identical states are skipped, so a run such as On, On,
        // Off writes the registry twice.
        if (state == _lastPublished)
        {
            return;
        }

        _lastPublished = state;
        // The key and the enum name stored here are what readers of the registry see; renaming
        // either changes the stored status.
        _stateRegistry.Set("meshnet.status", state.ToString(), true);
        _logger.LogDebug("Meshnet state in registry changed to {state}", state);
    }
}
