/*
 * Looks up the user's country code with an unauthenticated GET to the IP insights endpoint and
 * falls back to "EU" when the lookup fails.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using System.Net.Http;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Services;

internal class UserLocationProvider : IUserLocationProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly ILogger<UserLocationProvider> _logger;

    public UserLocationProvider(IHttpRequestProcessor httpRequestProcessor, ILogger<UserLocationProvider> logger)
    {
        _httpRequestProcessor = httpRequestProcessor;
        _logger = logger;
    }

    public async Task<string> GetCurrentUserCountryCode()
    {
        ResourceUri resourceUri = "v1/helpers/ips/insights";
        var response = await _httpRequestProcessor
            .Execute<UserLocationApiResponse>(HttpRequestCommandFactory.CreateUnauthorized(resourceUri, HttpMethod.Get)).ConfigureAwait(false);

        bool responseFailure = response is { IsSuccess: false, Exception: not null };
        bool dataIsNull = response?.Data is null;

        // The request counts as failed when it reports no success together with an exception, or
        // when no data came back; either case is logged and returns "EU".
        if (responseFailure || dataIsNull)
        {
            _logger.LogError(response.Exception, "Failed to get location");
            return "EU";
        }

        return response.Data!.CountryCode;
    }
}
