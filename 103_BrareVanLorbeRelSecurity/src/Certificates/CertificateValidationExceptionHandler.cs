/*
 * Turns certificate validation exception notifications into crash reports, sending at most one per
 * minute. Handle returns at once while the current time is within one minute of the last report.
 * Otherwise it records the new time and sends a CertificateValidationException that carries the
 * original exception and the chain's element count.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.LorbeRel.Security.Certificates.Exceptions;

namespace BrareVan.LorbeRel.Security.Certificates;

internal class CertificateValidationExceptionHandler :
    IEventHandler<global::LorbeRel.Core.Models.Notifications.CertificateValidationExceptionOccurred>
{
    private readonly TimeSpan _minimumTimeSpanBetweenErrorsToReport = TimeSpan.FromMinutes(1);
    /// <summary>
    /// Starts at DateTime.MinValue so the first notification is always reported; MinValue plus one
    /// minute stays in range.
    /// </summary>
    private DateTime _lastReportedTime = DateTime.MinValue;

    private readonly ICrashReporting _crashReporting;

    public CertificateValidationExceptionHandler(ICrashReporting crashReporting)
    => _crashReporting = crashReporting;

    public Task Handle(
        global::LorbeRel.Core.Models.Notifications.CertificateValidationExceptionOccurred notification,
        CancellationToken cancellationToken)
    {
        if (DateTime.Now < _lastReportedTime + _minimumTimeSpanBetweenErrorsToReport)
        {
            return Task.CompletedTask;
        }

        _lastReportedTime = DateTime.Now;

        var exception = new CertificateValidationException(
            "Failed to validate certificate", notification.Exception, notification.Chain.ChainElements.Count);

        _crashReporting.SendException(exception, isTest: true, withStackTrace: true);

        return Task.CompletedTask;
    }
}
