/*
 * Fetches promotions for a request from v1/promotions/eligible and keeps each result in a private
 * in-memory cache for one minute. GetAvailablePromotions checks the cache first, and on a miss
 * builds the query URI, fetches, and stores the result before returning it. FetchPromotions never
 * returns null: without data it reports to developer analytics and the logger, then returns an
 * empty array. ClearCache empties the cache so later calls go back to the server.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Api.Clients;

internal class PromotionsApiClient : IPromotionsApiClient
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ILogger<PromotionsApiClient> _logger;
    /// <summary>
    /// Built by this instance rather than injected, so no other client shares its entries; keys are
    /// the request objects themselves.
    /// </summary>
    private readonly MemoryCache _cache;
    private static readonly TimeSpan _cacheExpiration = TimeSpan.FromMinutes(1);

    public PromotionsApiClient(
        IHttpRequestProcessor httpRequestProcessor,
        ILogger<PromotionsApiClient> logger,
        IDeveloperAnalytics developerAnalytics)
    {
        _httpRequestProcessor = httpRequestProcessor;
        _developerAnalytics = developerAnalytics;
        _logger = logger;
        _cache = new MemoryCache(new MemoryCacheOptions());
    }

    /// <summary>
    /// Compacting by a fraction of 1.0 removes every entry, so each request is fetched again on its
    /// next call.
    /// </summary>
    public void ClearCache() => _cache.Compact(1.0);

    public async Task<Promotion[]> GetAvailablePromotions(PromotionsRequest request, CancellationToken token)
    {
        // The request object is the key, so a hit depends on how PromotionsRequest compares for
        // equality.
        if (_cache.TryGetValue(request, out Promotion[]? cached) && cached is not null)
        {
            return cached;
        }

        var result = await FetchPromotions(BuildEligiblePromotionsUri(request), token);
        // The empty array from a failed fetch is cached as well, so for one minute repeat calls
        // with the same request return nothing without contacting the server, unless ClearCache
        // runs first.
        _cache.Set(request, result, _cacheExpiration);
        return result;
    }

    private async Task<Promotion[]> FetchPromotions(ResourceUri uri, CancellationToken token)
    {
        var command = HttpRequestCommandFactory.CreateAuthorized(uri, HttpMethod.Get)
                                                .WithErrorResponse();
        var result = await _httpRequestProcessor.Execute<Promotion[]>(command, token).ConfigureAwait(false);

        // A non-null payload is returned as it is, even an empty array, and skips the reporting
        // below.
        if (result.Data is { } promotions)
        {
            return promotions;
        }

        // An attached error response sends analytics an error-level event with its code and
        // message; otherwise a warning-level no-data event goes out. Both include the URL actually
        // used.
        if (result.ErrorResponse is not null)
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                $"Failed to get promotions, error code: {result.ErrorResponse.Code}, message: {result.ErrorResponse.Message}, url used: {result.Properties.UsedUrl}",
                LogLevel.Error);
            _logger.LogWarning("Failed to get promotions, error code: {0}, message: {1}", result.ErrorResponse.Code, result.ErrorResponse.Message);
        }
        else
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                $"No promotions received, url used: {result.Properties.UsedUrl}",
                LogLevel.Warning);
            _logger.LogWarning("No promotions received");
        }

        return [];
    }

    private static ResourceUri BuildEligiblePromotionsUri(PromotionsRequest request)
    {
        // Locale and platform are always sent; the rest only when non-empty. Example: Language
        // "en", Country "US", Meshnet "on" gives filters[locale]=en,
        // filters[platform]=lorberel-windows, country_code=US, state[meshnet]=on.
        var uriBuilder = new ResourceUriBuilder("v1/promotions/eligible")
            .AddParameter("filters[locale]", request.Language)
            .AddParameter("filters[platform]", "lorberel-windows");

        AddParameterIfNotNull("country_code", request.Country);
        AddParameterIfNotNull("state[auto_connect]", request.State.AutoConnect);
        AddParameterIfNotNull("state[meshnet]", request.State.Meshnet);
        AddParameterIfNotNull("state[threat_protection]", request.State.ThreatProtection);
        AddParameterIfNotNull("state[threat_protection_lite]", request.State.ThreatProtectionLite);
        AddParameterIfNotNull("state[vpn_connection]", request.State.VpnConnection);

        return uriBuilder.Build();

        // Null or empty values are skipped, and the returned builder is assigned back to the
        // captured local so Build sees every added parameter.
        void AddParameterIfNotNull(string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                uriBuilder = uriBuilder.AddParameter(name, value);
            }
        }
    }
}
