using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

/// <summary>
/// Sends a call to the TP service only when its readiness condition holds. A call that is not
/// ready or fails gives the fallback (queries) or false (commands); failures are logged as the
/// caller's categorised exception. A retryable command is sent up to three times.
/// </summary>
internal sealed class GuardedPipe(IQuery query, ICommandSource commandSource, ITpReadiness readiness, ILogger<GuardedPipe> logger) : IGuardedPipe
{
    private const int RetryableAttempts = 3;

    public async Task<(bool Success, TResult Value)> Query<TRequest, TResult>(TRequest request, TResult fallback, ReadinessCondition condition,
        Func<PipeError, Exception> toException, CancellationToken cancellationToken = default)
    {
        if (!IsReady<TRequest>(condition))
        {
            return (false, fallback);
        }

        try
        {
            var result = await query.Query<TRequest, TResult>(request, toException, default, cancellationToken).ConfigureAwait(false);
            return (true, result ?? fallback);
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            logger.LogErrorReport(e, "TP query {Request} failed", typeof(TRequest).Name);
            return (false, fallback);
        }
    }

    public async Task<bool> Command<TCommand>(TCommand command, ReadinessCondition condition, Func<PipeError, Exception> toException,
        bool isRetryable = false, CancellationToken cancellationToken = default)
    {
        if (!IsReady<TCommand>(condition))
        {
            return false;
        }

        for (var attempt = 1; ; attempt++)
        {
            try
            {
                await commandSource.Command(command, toException, cancellationToken).ConfigureAwait(false);
                return true;
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                if (!isRetryable || attempt == RetryableAttempts)
                {
                    logger.LogErrorReport(e, "TP command {Command} failed", typeof(TCommand).Name);
                    return false;
                }
            }
        }
    }

    private bool IsReady<T>(ReadinessCondition condition)
    {
        if (readiness.IsReady(condition))
        {
            return true;
        }

        logger.LogInformation("TP call {Call} skipped: {Condition} not met", typeof(T).Name, condition.Name);
        return false;
    }
}
