/*
 * Lists the states a service can be in, with Undefined as the zero default.
 */
namespace ThreatProtection.Contracts.AppFeatures;

public enum ThreatProtectionServiceLifetime
{
    Undefined = 0,
    Running = 1,
    Stopped = 2
}
