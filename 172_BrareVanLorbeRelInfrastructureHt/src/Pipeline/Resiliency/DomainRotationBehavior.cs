/*
 * Tries the request against the sequence of domains from the domain iterator, rebuilding the base
 * URI for each and running the rest of the chain. A success raises that domain's rank and stops. A
 * failure that qualifies for rotation lowers the rank and moves on, while any other failure stops
 * with its error as is. Running out of domains sets BlockedEndpoint, unless the last error was
 * UnexpectedResponseType.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Models;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Resiliency;

internal class DomainRotationBehavior : BaseHttpHandler
{
    private readonly IDomainIterator _domainIterator;
    private readonly ILogger<DomainRotationBehavior> _logger;

    public DomainRotationBehavior(IDomainIterator domainIterator, ILogger<DomainRotationBehavior> logger)
    {
        _domainIterator = domainIterator;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        foreach (var domain in _domainIterator.GetDomains(new DomainRequest(request)))
        {
            _logger.LogDebug("Using {Domain}, rank: {Rank}", domain.Value, domain.Rank.Value);

            // Replaces the base URI on each pass while keeping the request's subdomain.
            request.PreparedRequest.BaseUri = new BaseUri(domain.Value, request.Subdomain);

            await Next(request, ct).ConfigureAwait(false);

            if (request.State.IsSuccess)
            {
                domain.Succeeded();
                _logger.LogDebug("Domain {Domain} succeeded, new rank {Rank}", domain.Value, domain.Rank.Value);
                return;
            }

            if (!ShouldTryNextDomain(request))
            {
                return;
            }

            domain.Failed();
            _logger.LogDebug("Domain {Domain} failed, new rank {Rank}", domain.Value, domain.Rank.Value);
        }
        // Also reached when the iterator yields no domains, in which case the error is set without
        // any request having been sent.
        _logger.LogWarning("Exhausted all domains");

        SetError(request);
    }

    /// <summary>
    /// Returns false when rotation is disabled in settings or the failure is NoInternet or
    /// Cancelled. Timeout and UnexpectedResponseType always rotate. Any other failure rotates only
    /// if its exception is an HttpRequestException.
    /// </summary>
    private static bool ShouldTryNextDomain(HttpRequestCommand request)
    {
        var state = request.State;

        if (state.IsSuccess)
        {
            return false;
        }

        if (!request.DomainRotationSettings.Enabled)
        {
            return false;
        }

        if (state.ErrorType is ErrorType.NoInternet or ErrorType.Cancelled)
        {
            return false;
        }

        if (state.ErrorType is ErrorType.Timeout or ErrorType.UnexpectedResponseType)
        {
            return true;
        }

        return state.Exception is HttpRequestException;
    }

    private static void SetError(HttpRequestCommand request)
    {
        if (request.State.ErrorType == ErrorType.UnexpectedResponseType)
        {
            return;
        }

        request.SetError(ErrorType.BlockedEndpoint);
    }
}
