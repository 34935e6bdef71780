/*
 * Declares a single predicate that decides from a retry context whether a retry is allowed.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.Retry;

internal interface IRetryRule
{
    bool CanRetry(RetryContext context);
}
