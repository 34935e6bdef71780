using LorbeRel.Core.Models.Application;

namespace LorbeRel.Core.Interfaces.Events;

public interface ISystemEventBus
{
    event EventHandler<SystemPowerModes> PowerModeChanged;
}
