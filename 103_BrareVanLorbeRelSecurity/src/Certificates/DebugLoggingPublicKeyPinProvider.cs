/*
 * Wraps another pin provider and adds debug logging around each lookup: the requested domains
 * before the call, and the elapsed milliseconds and result code after it. Cache flushing passes
 * straight through, and the wrapped provider does all the real work.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Pdp;

namespace BrareVan.LorbeRel.Security.Certificates;

public class DebugLoggingPublicKeyPinProvider : IPublicKeyPinProvider
{
    public DebugLoggingPublicKeyPinProvider(ILogger<DebugLoggingPublicKeyPinProvider> logger,
        IPublicKeyPinProvider decorated)
    {
        _logger = logger;
        _decorated = decorated;
    }

    public DomainPins GetDomainPins(DomainPinRequest request)
    {
        _logger.LogDebug("Begin requesting public key pin for {@Domain}", request.DomainsToCheck);
        Stopwatch stopwatch = Stopwatch.StartNew();
        // If the wrapped call throws, the exception escapes and the finishing log line is never
        // written.
        DomainPins response = _decorated.GetDomainPins(request);
        stopwatch.Stop();
        _logger.LogDebug("Finished requesting public key pin for {@Domain}, took {Time}ms. Result: {Result}",
            request.DomainsToCheck, stopwatch.ElapsedMilliseconds, response.Result);
        return response;
    }

    public void FlushCache()
    {
        _decorated.FlushCache();
    }

    private readonly ILogger<DebugLoggingPublicKeyPinProvider> _logger;
    private readonly IPublicKeyPinProvider _decorated;
}
