/*
 * Decides whether an exception may be reported. It asks the shared counter how often that
 * exception was seen recently and compares the count to a fixed threshold.
 */
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

public class BugsnagCrashReportingLimiter : IBugsnagCrashReportingLimiter
{
    private readonly ICrashCounter _crashCounter;
    private readonly int _exceptionsThreshold;

    public BugsnagCrashReportingLimiter(ICrashCounter crashCounter, int exceptionsThreshold)
    {
        _exceptionsThreshold = exceptionsThreshold;
        _crashCounter = crashCounter;
    }

    public (bool allowed, bool shouldDropSilently) CheckIfReportingIsAllowed(Exception exception)
    {
        var count = _crashCounter.RegisterException(exception);
        // With threshold 3, counts 1 and 2 give (true, false), count 3 gives (true, true), and 4
        // or more give (false, false).
        return (count <= _exceptionsThreshold, count == _exceptionsThreshold);
    }
}
