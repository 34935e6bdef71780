// Stands in for the WinRT power manager (Windows.System.Power) behind IPowerManagerAdapter, where WinRT is
// absent: a machine without a battery, whose power state never changes.
// Compiled into ThreatProtectionService (124) as a linked file; the program picks it when not on Windows.
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Infrastructure.Power;

namespace ThreatProtectionService.Power;

public sealed class FixedPowerManagerAdapter : IPowerManagerAdapter
{
    public event EventHandler? PowerStateChanged { add { } remove { } }

    public int RemainingChargePercent => 100;

    public BatteryChargingState BatteryStatus => BatteryChargingState.NotPresent;

    public void Dispose()
    {
    }
}
