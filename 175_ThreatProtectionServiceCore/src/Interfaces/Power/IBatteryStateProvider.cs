using ThreatProtectionService.Core.Models.Power;

namespace ThreatProtectionService.Core.Interfaces.Power;

public interface IBatteryStateProvider
{
    event EventHandler<BatteryState>? BatteryStateChanged;

    BatteryState GetBatteryState();
}
