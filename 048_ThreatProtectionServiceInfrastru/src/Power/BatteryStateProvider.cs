using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.Power;
using ThreatProtectionService.Core.Models.Power;

namespace ThreatProtectionService.Infrastructure.Power;

/// <summary>
/// Battery state read from the power manager; a change of the power state is passed on with the new state.
/// </summary>
public sealed class BatteryStateProvider : IBatteryStateProvider, IDisposable
{
    private readonly IPowerManagerAdapter _powerManager;

    public BatteryStateProvider(IPowerManagerAdapter powerManager)
    {
        _powerManager = powerManager;
        _powerManager.PowerStateChanged += OnPowerStateChanged;
    }

    public event EventHandler<BatteryState>? BatteryStateChanged;

    public BatteryState GetBatteryState()
    {
        var status = _powerManager.BatteryStatus;
        return new BatteryState(status, status is BatteryChargingState.NotPresent or BatteryChargingState.Unknown
            ? null
            : _powerManager.RemainingChargePercent);
    }

    private void OnPowerStateChanged(object? sender, EventArgs e) => BatteryStateChanged?.Invoke(this, GetBatteryState());

    public void Dispose() => _powerManager.PowerStateChanged -= OnPowerStateChanged;
}
