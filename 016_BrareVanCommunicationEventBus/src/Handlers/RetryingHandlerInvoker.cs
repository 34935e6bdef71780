/*
 * Decorates another invoker with retries. A call is attempted up to Retries + 1 times, with the
 * configured delay between attempts. Failures are logged and never rethrown, so callers always see
 * success unless the delay is cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.EventBus.Configuration;
using BrareVan.Communication.EventBus.Processing;

namespace BrareVan.Communication.EventBus.Handlers;

internal sealed partial class RetryingHandlerInvoker : IHandlerInvoker
{
    private const int NumberOfAttempts = 3;

    private readonly IHandlerInvoker _invoker;
    private readonly RetryConfiguration _retryConfiguration;
    private readonly ILogger<RetryingHandlerInvoker> _logger;

    public RetryingHandlerInvoker(IHandlerInvoker invoker,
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
        // With Retries = 2 the loop runs attempts 1, 2 and 3. With Retries = 0 there is a single
        // attempt and no delay.
        while (attempt <= _retryConfiguration.Retries + 1)
        {
            try
            {
                await _invoker.Invoke(handler, openGenericHandlerType, message, ct).ConfigureAwait(false);

                // A success returns at once, so the exhausted warning is only reached after every
                // attempt has failed.
                return;
            }
            catch (Exception e)
            {
                // Every exception, including cancellation coming from the inner invoker, is logged
                // and counted as a failed attempt.
                LogErrorInvokingHandlerAttemptAttempt(e, attempt);
            }

            attempt++;

            // No delay follows the last failed attempt. Task.Delay is outside the try, so a
            // cancelled token makes OperationCanceledException leave this method.
            if (attempt <= _retryConfiguration.Retries + 1)
            {
                await Task.Delay(_retryConfiguration.Delay, ct).ConfigureAwait(false);
            }
        }

        // After the final failure the returned task still completes normally, and the last
        // exception is dropped here.
        LogRetryAttemptsExhausted();
    }

    [LoggerMessage(Level = LogLevel.Error, Message = "Error invoking handler, attempt #{attempt}")]
    private partial void LogErrorInvokingHandlerAttemptAttempt(Exception exception, int attempt);

    [LoggerMessage(Level = LogLevel.Warning, Message = "Retry attempts exhausted")]
    private partial void LogRetryAttemptsExhausted();
}
