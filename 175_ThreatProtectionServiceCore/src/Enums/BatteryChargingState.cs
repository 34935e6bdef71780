namespace ThreatProtectionService.Core.Enums;

public enum BatteryChargingState { Unknown, NotPresent, Idle, Charging, Discharging }
