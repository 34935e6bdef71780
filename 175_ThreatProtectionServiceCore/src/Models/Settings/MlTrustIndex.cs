/*
 * Four trust modes, numbered zero to three, with listening mode at zero.
 */
namespace ThreatProtectionService.Core.Models.Settings;

public enum MlTrustIndex
{
    ListeningMode = 0,
    ActiveMode = 1,
    ActiveModeForCleanFiles = 2,
    ActiveModeForMalwareFilesOnly = 3,
}
