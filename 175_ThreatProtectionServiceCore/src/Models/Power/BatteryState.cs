using ThreatProtectionService.Core.Enums;

namespace ThreatProtectionService.Core.Models.Power;

/// <summary>
/// Charging state and remaining charge; Percentage is null without a battery.
/// </summary>
public sealed record BatteryState(BatteryChargingState ChargingState, int? Percentage);
