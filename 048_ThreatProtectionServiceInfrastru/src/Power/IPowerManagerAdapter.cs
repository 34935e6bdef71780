using ThreatProtectionService.Core.Enums;

namespace ThreatProtectionService.Infrastructure.Power;

/// <summary>
/// The OS power manager: battery status, remaining charge and a change notification.
/// </summary>
public interface IPowerManagerAdapter : IDisposable
{
    event EventHandler? PowerStateChanged;

    int RemainingChargePercent { get; }

    BatteryChargingState BatteryStatus { get; }
}
