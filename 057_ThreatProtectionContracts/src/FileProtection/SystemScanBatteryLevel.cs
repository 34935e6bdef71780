namespace ThreatProtection.Contracts.FileProtection;

/// <summary>
/// How far the battery allows a system scan: Low warns, Stopping stops the scan.
/// </summary>
public enum SystemScanBatteryLevel { Normal, Low, Stopping }
