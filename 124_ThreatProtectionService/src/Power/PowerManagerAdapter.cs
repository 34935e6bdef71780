/*
 * Wraps the static Windows PowerManager API for the service. Charge percent and battery status are
 * read live on each property access, and the status is mapped to BatteryChargingState. Changes to
 * either battery status or remaining charge are re-raised as one PowerStateChanged event without
 * details. The constructor subscribes and Dispose unsubscribes; because the events are static,
 * they keep the adapter referenced until it is disposed.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Infrastructure.Power;

namespace ThreatProtectionService.Power;

public sealed class PowerManagerAdapter : IPowerManagerAdapter
{
    public PowerManagerAdapter(ILogger<PowerManagerAdapter> logger)
    {
        // A subscription failure is logged and swallowed, so construction still succeeds and the
        // properties still work, but PowerStateChanged may never be raised.
        try
        {
            Windows.System.Power.PowerManager.BatteryStatusChanged += OnPowerManagerChanged;
            Windows.System.Power.PowerManager.RemainingChargePercentChanged += OnPowerManagerChanged;
        }
        catch (Exception e)
        {
            logger.LogErrorReport(e, $"Failed to subscribe to power state changes");
        }
    }

    public event EventHandler? PowerStateChanged;

    public int RemainingChargePercent => Windows.System.Power.PowerManager.RemainingChargePercent;

    public BatteryChargingState BatteryStatus =>
        ToChargingState(Windows.System.Power.PowerManager.BatteryStatus);

    /// <summary>
    /// Statuses other than the four listed map to Unknown.
    /// </summary>
    internal static BatteryChargingState ToChargingState(Windows.System.Power.BatteryStatus batteryStatus)
    {
        return batteryStatus switch
        {
            Windows.System.Power.BatteryStatus.NotPresent => BatteryChargingState.NotPresent,
            Windows.System.Power.BatteryStatus.Idle => BatteryChargingState.Idle,
            Windows.System.Power.BatteryStatus.Charging => BatteryChargingState.Charging,
            Windows.System.Power.BatteryStatus.Discharging => BatteryChargingState.Discharging,
            _ => BatteryChargingState.Unknown
        };
    }

    private void OnPowerManagerChanged(object? sender, object e)
    {
        // Both sources share this handler and drop their arguments, so listeners re-read the
        // properties to learn the new state.
        PowerStateChanged?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        Windows.System.Power.PowerManager.BatteryStatusChanged -= OnPowerManagerChanged;
        Windows.System.Power.PowerManager.RemainingChargePercentChanged -= OnPowerManagerChanged;
    }
}
