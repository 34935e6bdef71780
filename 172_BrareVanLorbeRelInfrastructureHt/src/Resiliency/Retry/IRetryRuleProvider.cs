/*
 * Declares the same context-to-bool retry predicate as IRetryRule, under a separate provider
 * contract.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.Retry;

internal interface IRetryRuleProvider
{
    bool CanRetry(RetryContext context);
}
