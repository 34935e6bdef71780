/*
 * Turns published certificate validation exception events into error reports, throttled so that at
 * most one report is logged per minute. The handler keeps the time of the last report as instance
 * state. It wraps the event's exception together with the number of elements in the chain
 * involved.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Certificates.Core.Exceptions;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Validation;

public class CertificateValidationExceptionHandler : IEventHandler<CertificateValidationExceptionOccurred>
{
    private readonly ILogger<CertificateValidationExceptionHandler> _logger;
    private readonly TimeSpan _minimumTimeSpanBetweenErrorsToReport;

    // This element stores the time of last sent error report.
    private DateTime _lastReportedTime;

    public CertificateValidationExceptionHandler(ILogger<CertificateValidationExceptionHandler> logger)
    {
        _logger = logger;
        _minimumTimeSpanBetweenErrorsToReport = TimeSpan.FromMinutes(1);

        // Time minimum is provided here is just for the first occurred error to be reported eventually.
        _lastReportedTime = DateTime.MinValue;
    }

    public Task Handle(CertificateValidationExceptionOccurred notification,
            CancellationToken cancellationToken)
    {
        // Throttle repeated errors: report at most one per _minimumTimeSpanBetweenErrorsToReport.
        if (DateTime.Now < _lastReportedTime + _minimumTimeSpanBetweenErrorsToReport)
        {
            return Task.CompletedTask;
        }

        _lastReportedTime = DateTime.Now;

        var exception = new CertificateValidationException(
            "Failed to validate certificate",
            notification.Exception,
            notification.Chain.ChainElements.Count);

        _logger.LogErrorReport(exception, "Failed to validate certificate");

        return Task.CompletedTask;
    }
}
