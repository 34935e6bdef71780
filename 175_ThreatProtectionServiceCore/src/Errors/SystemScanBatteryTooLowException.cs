namespace ThreatProtectionService.Core.Errors;

/// <summary>
/// A system scan was refused because the battery is at the stopping threshold.
/// </summary>
public class SystemScanBatteryTooLowException() : Exception("Battery level is too low to start a system scan");
