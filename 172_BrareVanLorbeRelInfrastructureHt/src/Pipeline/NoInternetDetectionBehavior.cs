/*
 * After the rest of the chain runs, relabels a failure as NoInternet when the recorded exception
 * wraps a WebException and the operating system reports no network connection. Successful requests
 * and other failures keep their state.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline;

internal class NoInternetDetectionBehavior : BaseHttpHandler
{
    private readonly IInternetOptionsWrapper _internetOptionsWrapper;
    private readonly ILogger<NoInternetDetectionBehavior> _logger;

    public NoInternetDetectionBehavior(IInternetOptionsWrapper internetOptionsWrapper,
        ILogger<NoInternetDetectionBehavior> logger)
    {
        _internetOptionsWrapper = internetOptionsWrapper;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        await Next(request, ct).ConfigureAwait(false);

        // The connectivity check runs only when the inner exception is a WebException, so the
        // native call is skipped on other failures.
        if (request.State.Exception?.InnerException is WebException && !_internetOptionsWrapper.IsNetworkAvailable())
        {
            request.SetError(ErrorType.NoInternet);
            _logger.LogWarning("Request may have failed because of connectivity issues");
        }
    }
}
