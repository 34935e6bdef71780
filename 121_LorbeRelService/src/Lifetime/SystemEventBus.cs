using System;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Application;

namespace LorbeRel.Service.Lifetime;

/// <summary>
/// The service's power events: a service gets no window messages, so they come from the power
/// broadcasts the service control manager sends it.
/// </summary>
public sealed class SystemEventBus : ISystemEventBus, IDisposable
{
    private readonly IPowerBroadcastEventSubscriber _powerBroadcasts;

    public event EventHandler<SystemPowerModes>? PowerModeChanged;

    public SystemEventBus(IPowerBroadcastEventSubscriber powerBroadcasts)
    {
        _powerBroadcasts = powerBroadcasts;
        _powerBroadcasts.PowerModeChanged += OnPowerModeChanged;
    }

    private void OnPowerModeChanged(object? sender, SystemPowerModes mode) => PowerModeChanged?.Invoke(this, mode);

    public void Dispose() => _powerBroadcasts.PowerModeChanged -= OnPowerModeChanged;
}
