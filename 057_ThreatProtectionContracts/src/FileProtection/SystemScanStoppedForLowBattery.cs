/*
 * Record struct with no fields; only its type carries any information.
 */
namespace ThreatProtection.Contracts.FileProtection;

public readonly record struct SystemScanStoppedForLowBattery();
