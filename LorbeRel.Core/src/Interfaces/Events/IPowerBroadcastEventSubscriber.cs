using LorbeRel.Core.Models.Application;

namespace LorbeRel.Core.Interfaces.Events;

/// <summary>
/// Receives the power broadcasts a Windows service gets from the service control manager and passes
/// on suspend and resume.
/// </summary>
public interface IPowerBroadcastEventSubscriber
{
    event EventHandler<SystemPowerModes> PowerModeChanged;

    void OnPowerEvent(SystemPowerModes mode);
}
