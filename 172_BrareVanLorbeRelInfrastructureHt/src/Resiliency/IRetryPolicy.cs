/*
 * Declares an asynchronous, cancellable check that completes with a yes-or-no answer for a retry
 * context.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency;

internal interface IRetryPolicy
{
    Task<bool> WaitForRetryPermission(RetryContext context, CancellationToken ct);
}
