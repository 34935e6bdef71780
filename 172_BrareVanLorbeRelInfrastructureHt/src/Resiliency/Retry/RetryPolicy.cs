using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.Retry.Rules;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.Retry;

/// <summary>
/// Any one rule allowing a retry is enough.
/// </summary>
internal class RetryRuleProvider : IRetryRuleProvider
{
    private readonly IRetryRule[] _rules = [new ConnectionErrorRule(), new TransientStatusCodeRule()];

    public bool CanRetry(RetryContext context) => _rules.Any(rule => rule.CanRetry(context));
}

/// <summary>
/// Allows a retry while the attempts stay within RetrySettings.MaxRetries and a rule allows it, after
/// waiting Delay * 2^(attempt-1).
/// </summary>
internal class RetryPolicy(IRetryRuleProvider ruleProvider, ILogger<RetryPolicy> logger) : IRetryPolicy
{
    public async Task<bool> WaitForRetryPermission(RetryContext context, CancellationToken ct)
    {
        var settings = context.Request.RetrySettings;
        if (ct.IsCancellationRequested || context.Attempt > settings.MaxRetries || !ruleProvider.CanRetry(context))
        {
            return false;
        }

        var delay = settings.Delay * Math.Pow(2, context.Attempt - 1);
        logger.LogDebug("Retrying {Uri} in {Delay}", context.Request.ResourceUri, delay);
        try
        {
            await Task.Delay(delay, ct).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return false;
        }

        return true;
    }
}
