/*
 * Immutable record struct that holds one unsigned 64-bit malware count.
 */
namespace ThreatProtection.Contracts.FileProtection;

public readonly record struct SystemScanCompleted(ulong MalwareFound);
