/*
 * Marks a quarantined file as Valid or Corrupted, using an unsigned integer backing type.
 */
namespace ThreatProtection.Contracts.FileProtection.Quarantine;

public enum QuarantinedFileState : uint
{
    Valid = 0,
    Corrupted = 1
}
