/*
 * Wraps another handler invoker and runs it up to Retries + 1 times, logging each failure and
 * waiting the configured delay between attempts. Failures are swallowed: after the last failed
 * attempt it only logs a warning and returns normally.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Configuration;
using BrareVan.Communication.InProcess.Processing;

namespace BrareVan.Communication.InProcess.Handlers;

/// <summary>
/// Invokes handler with delay and retries (when configured)
/// </summary>
internal sealed partial class RetryingHandlerInvoker : IHandlerInvoker
{
    private readonly IHandlerInvoker _invoker;
    private readonly RetryConfiguration _retryConfiguration;
    private readonly ILogger<RetryingHandlerInvoker> _logger;

    public RetryingHandlerInvoker(
        IHandlerInvoker invoker,
        RetryConfiguration retryConfiguration,
        ILogger<RetryingHandlerInvoker> logger)
    {
        _invoker = invoker;
        _retryConfiguration = retryConfiguration;
        _logger = logger;
    }

    public async Task Invoke(object handler, Type openGenericHandlerType, Message message, CancellationToken ct)
    {
        var attempt = 1;

        // Attempts are numbered from 1, so with Retries = 2 the loop allows attempts 1, 2 and 3,
        // and Retries = 0 means a single attempt.
        while (attempt <= _retryConfiguration.Retries + 1)
        {
            try
            {
                await _invoker.Invoke(handler, openGenericHandlerType, message, ct).ConfigureAwait(false);
                // Success leaves at once, so the exhaustion warning below is logged only when
                // every attempt threw.
                return;
            }
            catch (Exception ex)
            {
                LogErrorInvokingHandlerAttemptAttempt(ex, attempt);
            }

            attempt++;

            // The delay goes between attempts (none after the last one).
            if (attempt <= _retryConfiguration.Retries + 1)
            {
                // Cancelling ct during this wait throws OperationCanceledException out of Invoke,
                // since the wait sits outside the try and is not counted as an attempt failure.
                await Task.Delay(_retryConfiguration.Delay, ct).ConfigureAwait(false);
            }
        }
        LogRetryAttemptsExhausted();
    }

    [LoggerMessage(LogLevel.Error, "Error invoking handler, attempt #{attempt}", SkipEnabledCheck = true)]
    private partial void LogErrorInvokingHandlerAttemptAttempt(Exception exception, int attempt);

    [LoggerMessage(LogLevel.Warning, "Retry attempts exhausted", SkipEnabledCheck = true)]
    private partial void LogRetryAttemptsExhausted();
}
