/*
 * Forwards HTTP errors to crash reporting, sending each exception with a reused identifier.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Audit;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Service.Logging;

internal class ServiceCrashReportingTarget : IHttpErrorReportingTarget
{
    /// <summary>
    /// This is a factory rather than an instance, so the crash reporter is obtained on each report
    /// instead of at construction.
    /// </summary>
    private readonly Func<ICrashReporting> _crashReporting;

    public ServiceCrashReportingTarget(Func<ICrashReporting> crashReporting) =>
        _crashReporting = crashReporting;

    public Task Report(Exception exception)
    {
        return _crashReporting
            .Invoke()
            .SendException(exception, reuseIdentifier: true, useCortex: true);
    }
}
