using System.Net;

namespace BrareVan.LorbeRel.Infrastructure.Http.Resiliency.Retry.Rules;

internal class TransientStatusCodeRule : IRetryRule
{
    /// <summary>
    /// Retries answers that say the server is busy or briefly unavailable.
    /// </summary>
    public bool CanRetry(RetryContext context) =>
        context.Request.State.StatusCode is HttpStatusCode.RequestTimeout or HttpStatusCode.TooManyRequests
            or HttpStatusCode.BadGateway or HttpStatusCode.ServiceUnavailable or HttpStatusCode.GatewayTimeout;
}
