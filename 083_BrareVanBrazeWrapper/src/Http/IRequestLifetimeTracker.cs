/*
 * Supplies lifetime information for a request to a given endpoint at a given attempt number, and
 * accepts global rate-limit settings through ApplyConfig.
 */
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Responses.Data;

namespace BrareVan.BrazeWrapper.Http;

internal interface IRequestLifetimeTracker
{
    Task<RequestLifetimeInformation> GetRequestLifetimeInformation(string endpoint, int requestAttempt,
        CancellationToken ct);

    void ApplyConfig(GlobalRateLimitConfig rateLimit);
}
