/*
 * Forwards exceptions to in-process crash reporting. The factory delegate is called on each
 * Report, so that component is resolved at send time rather than at construction.
 */
using System;
using BrareVan.Infrastructure.Logging.InProcess;
using ThreatProtectionService.Core.Interfaces.CrashReporting;

namespace ThreatProtectionService.Logging;

public class InProcessCrashReporter : ICrashReporter
{
    private readonly Func<ICrashReporting> _crashReporting;

    public InProcessCrashReporter(Func<ICrashReporting> crashReporting)
    {
        _crashReporting = crashReporting;
    }

    public void Report(Exception exception)
    {
        _crashReporting().SendException(exception);
    }
}
