/*
 * Contract that returns whether an exception may be reported and whether to drop it silently.
 */
namespace ThreatProtectionService.Infrastructure.Interfaces;
public interface IBugsnagCrashReportingLimiter
{
    (bool allowed, bool shouldDropSilently) CheckIfReportingIsAllowed(Exception exception);
}
