/*
 * Routes errors to the logger, switching to a wrapped error report when error reporting is enabled
 * in MqttOptions. Report wraps every error while reporting is enabled. ReportAttempt wraps only
 * once the attempt number reaches ErrorReportingThreshold, and otherwise logs a plain error, so
 * early retries stay ordinary log entries.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Mqtt.Contracts;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Diagnostics;

internal class ErrorReporter : IErrorReporter
{
    private readonly ILogger<ErrorReporter> _logger;
    private readonly IOptionsMonitor<MqttOptions> _options;

    public ErrorReporter(
        ILogger<ErrorReporter> logger,
        IOptionsMonitor<MqttOptions> options)
    {
        _logger = logger;
        _options = options;
    }

    public void Report(Exception exception, string message, params object[] parameters)
    {
        // CurrentValue is read on every call, so configuration changes take effect without
        // rebuilding the reporter.
        if (_options.CurrentValue.IsErrorReportingEnabled)
        {
            _logger.LogErrorReport(new MqttClientOperationException(message, exception), message, parameters);
            return;
        }

        _logger.LogError(exception, message, parameters);
    }

    public void ReportAttempt(int attemptNumber, Exception exception, string message, params object[] parameters)
    {
        // The comparison is inclusive: with a threshold of 3, attempts 1 and 2 log plain errors,
        // and attempt 3 onward logs the threshold warning and a persistent-failure report.
        var meetsReportingThreshold = attemptNumber >= _options.CurrentValue.ErrorReportingThreshold;

        if (meetsReportingThreshold)
        {
            _logger.LogWarning("Connection failure threshold reached");
            if (_options.CurrentValue.IsErrorReportingEnabled)
            {
                var reportedException = exception == null
                    ? new MqttPersistentConnectionFailureException(message)
                    : new MqttPersistentConnectionFailureException(message, exception);

                _logger.LogErrorReport(reportedException, message, parameters);
                return;
            }
        }

        _logger.LogError(exception, message, parameters);
    }
}
