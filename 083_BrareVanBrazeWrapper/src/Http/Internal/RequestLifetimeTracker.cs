/*
 * Rate-limits outgoing requests per endpoint with token buckets and reports the tokens left in the
 * default bucket. State starts from DocumentedRateLimits, and ApplyConfig can swap in server
 * limits; a null or disabled config reverts to the documented defaults. The swap is atomic. The
 * old state's token is then cancelled, so callers waiting on its buckets stop and retry against
 * the new state.
 */
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Responses.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.BrazeWrapper.Http.Internal;

internal class RequestLifetimeTracker : IRequestLifetimeTracker
{
    private const string EndpointPathPrefix = "api/v3/";
    /// <summary>
    /// Reported when there is no default bucket, as happens when the default's capacity or refill
    /// rate is not positive.
    /// </summary>
    private const int UnlimitedTokensRemaining = -1;

    private readonly TimeProvider _timeProvider;
    private readonly ILogger<RequestLifetimeTracker> _logger;

    private RateLimitState _state;

    public RequestLifetimeTracker(
        TimeProvider timeProvider,
        ILogger<RequestLifetimeTracker> logger)
    {
        _timeProvider = timeProvider;
        _logger = logger;
        _state = CreateInitialState();
    }

    public async Task<RequestLifetimeInformation> GetRequestLifetimeInformation(string endpoint, int requestAttempt, CancellationToken ct)
    {
        var endpointKey = ConvertEndpointPathToKey(endpoint);
        var tokensRemaining = await TakeOneToken(endpointKey, ct).ConfigureAwait(false);
        return new RequestLifetimeInformation
        {
            RequestAttempt = requestAttempt,
            RequestTokensRemaining = tokensRemaining,
        };
    }

    public void ApplyConfig(GlobalRateLimitConfig rateLimit)
    {
        var newState = rateLimit is { IsEnabled: true }
            ? CreateServerState(rateLimit)
            : CreateInitialState();

        // The new state is published before the old one is invalidated, so a woken waiter reads
        // the new state on its next pass. The using then disposes the old state's token source.
        using var oldState = Interlocked.Exchange(ref _state, newState);
        oldState.Invalidate();
    }

    private async Task<int> TakeOneToken(string endpointKey, CancellationToken ct)
    {
        int? tokensRemaining;
        // Repeats until a token is obtained from a state that was not replaced during the wait; a
        // null result marks an interrupted pass.
        do
        {
            tokensRemaining = null;

            var currentState = Volatile.Read(in _state);
            // Linking in the state's Invalidated token lets ApplyConfig interrupt a wait on a
            // bucket that is being discarded.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(ct, currentState.Invalidated);
            // The endpoint override is tried first, then the default bucket. Null means the
            // endpoint is not limited at all.
            var bucket = currentState.GetBucketOrDefault(endpointKey);

            // The catch filter swallows only cancellations caused by invalidation, which leads to
            // another pass. A cancellation of the caller's token propagates.
            try
            {
                if (bucket is not null)
                {
                    await bucket.TakeOneToken(linkedCts.Token).ConfigureAwait(false);
                }

                // The remaining count always comes from the default bucket, even when an endpoint
                // override supplied the token.
                tokensRemaining = currentState.DefaultBucket?.AvailableTokens ?? UnlimitedTokensRemaining;
            }
            catch (OperationCanceledException) when (!ct.IsCancellationRequested)
            {
            }
        }
        while (!tokensRemaining.HasValue);

        return tokensRemaining.Value;
    }

    private RateLimitState CreateServerState(GlobalRateLimitConfig rateLimit) =>
        new()
        {
            DefaultBucket = CreateBucket(rateLimit),
            BucketsByEndpoint = CreateBuckets(rateLimit.EndpointOverrides),
        };

    private RateLimitState CreateInitialState() => CreateServerState(DocumentedRateLimits.Default);

    /// <summary>
    /// Entries that fail CreateBucket's positivity check are dropped, and a null source yields an
    /// empty map.
    /// </summary>
    private Dictionary<string, TokenBucket> CreateBuckets(IReadOnlyDictionary<string, RateLimitData>? source) =>
        source?
            .Select(kvp => (Key: kvp.Key, Value: CreateBucket(kvp.Value)))
            .Where(item => item.Value is not null)
            .ToDictionary(item => item.Key, item => item.Value!, StringComparer.Ordinal)
        ?? new Dictionary<string, TokenBucket>(StringComparer.Ordinal);

    private TokenBucket? CreateBucket(RateLimitData? data)
    {
        // Example: Capacity 5 and RefillRate 180 give a bucket of five tokens that regains one
        // every 180 seconds.
        if (data is { Capacity: > 0, RefillRate: > 0 })
        {
            return new(_timeProvider, data.Capacity, TimeSpan.FromSeconds(data.RefillRate));
        }

        _logger.LogWarning("Ignoring rate limit with non-positive Capacity {Capacity}/RefillRate {RefillRate}", data?.Capacity, data?.RefillRate);
        return null;
    }

    private static string ConvertEndpointPathToKey(string path)
    {
        // Example: "/api/v3/content_cards/sync/" trims to "api/v3/content_cards/sync" and becomes
        // "content_cards/sync". A path without the prefix throws ArgumentException.
        var trimmed = path.Trim('/');
        return trimmed.StartsWith(EndpointPathPrefix, StringComparison.Ordinal)
            ? trimmed[EndpointPathPrefix.Length..]
            : throw new ArgumentException($"Endpoint path must start with '{EndpointPathPrefix}', got '{path}'", nameof(path));
    }

    /// <summary>
    /// A fixed set of buckets plus a cancellation source that signals the set has been replaced.
    /// </summary>
    private class RateLimitState : IDisposable
    {
        private readonly CancellationTokenSource _invalidated = new();

        public CancellationToken Invalidated => _invalidated.Token;

        public void Invalidate() => _invalidated.Cancel();

        public required TokenBucket? DefaultBucket { get; init; }

        public required IReadOnlyDictionary<string, TokenBucket> BucketsByEndpoint { get; init; }

        public TokenBucket? GetBucketOrDefault(string endpointKey) =>
            BucketsByEndpoint.GetValueOrDefault(endpointKey) ?? DefaultBucket;

        public void Dispose() => _invalidated.Dispose();
    }
}
