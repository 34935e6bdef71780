using System;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Application;

namespace LorbeRel.Service.Lifetime;

public class PowerBroadcastEventSubscriber : IPowerBroadcastEventSubscriber
{
    public event EventHandler<SystemPowerModes>? PowerModeChanged;

    public void OnPowerEvent(SystemPowerModes mode) => PowerModeChanged?.Invoke(this, mode);
}
