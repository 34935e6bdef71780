using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Exceptions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Audit;

/// <summary>
/// Sends failed requests to error reporting, filtered first by fixed ignored types and then by
/// per-request settings.
/// </summary>
internal class ErrorReporter : IExecutionReporter
{
    private readonly ErrorType[] _ignoredErrorTypes;
    private readonly ILogger<ErrorReporter> _logger;

    public ErrorReporter(ILogger<ErrorReporter> logger)
    {
        // Cancellations and missing tokens are expected in normal use and are never reported.
        _ignoredErrorTypes = [ErrorType.Cancelled, ErrorType.TokenMissing];

        _logger = logger;
    }

    public void BeforeExecution(HttpRequestCommand request)
    {
    }

    public void AfterExecution(HttpRequestCommand request)
    {
        if (request.State.IsSuccess)
        {
            return;
        }
        
        // only for alerting purposes. we need to know something has changed if we 
        // suddenly start receiving these exceptions at an unusually high rate. normal operation
        // failures can very rarely get here.
        if (_ignoredErrorTypes.Contains(request.State.ErrorType))
        {
            return;
        }

        // Per-request ignore and report rules get the last word on what reaches alerting.
        if (!request.ErrorReportingSettings.ShouldReport(request.State))
        {
            return;
        }
        
        // The exception type is chosen from the request, so reports group by failure kind.
        _logger.LogErrorReport(HttpProcessorException.CreateException(request), "Exception thrown while executing HTTP request");
    }
}
