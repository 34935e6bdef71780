/*
 * Wraps another pin provider as a decorator: each pin lookup is passed through unchanged and
 * bracketed by two debug log entries, the second carrying the elapsed milliseconds and the result,
 * while cache flushes are forwarded directly.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Pdp;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Services;

public class DebugLoggingPublicKeyPinProvider : IPublicKeyPinProvider
{
    private readonly ILogger<DebugLoggingPublicKeyPinProvider> _logger;
    private readonly IPublicKeyPinProvider _decorated;

    public DebugLoggingPublicKeyPinProvider(ILogger<DebugLoggingPublicKeyPinProvider> logger, IPublicKeyPinProvider decorated)
    {
        _logger = logger;
        _decorated = decorated;
    }

    public DomainPins GetDomainPins(DomainPinRequest request)
    {
        _logger.LogDebug("Begin requesting public key pin for {@Domain}", request.DomainsToCheck);

        var stopWatch = Stopwatch.StartNew();

        var pins = _decorated.GetDomainPins(request);

        // The stopwatch stops before logging, so the time covers only the wrapped lookup; if that
        // lookup throws, no finishing entry is written.
        stopWatch.Stop();

        _logger.LogDebug(
            "Finished requesting public key pin for {@Domain}, took {Time}ms. Result: {Result}",
            request.DomainsToCheck,
            stopWatch.ElapsedMilliseconds,
            pins.Result);

        return pins;
    }

    public void FlushCache() => _decorated.FlushCache();
}
