/*
 * Fetches SDK configuration by posting an SDK request payload, built from the given configuration,
 * to api/v3/data/. It throws on an error response, then parses the body as a configuration
 * response and returns its configuration section.
 */
namespace BrareVan.BrazeWrapper.Sdk.Internal;

using System.Threading;
using System.Threading.Tasks;
using Configuration.Internal;
using BrareVan.BrazeWrapper.Http.Builders;
using BrareVan.BrazeWrapper.Http.Exceptions;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Models.Responses.Data;

internal class BrazeSdkConfigurationService : IBrazeSdkConfigurationService
{
    private readonly HttpRequestBuilder _httpRequestBuilder;

    public BrazeSdkConfigurationService(HttpRequestBuilder httpRequestBuilder)
    {
        _httpRequestBuilder = httpRequestBuilder;
    }

    public async Task<SdkConfigPayload> GetSdkConfiguration(BrazeConfiguration config, CancellationToken ct)
    {
        var response = await _httpRequestBuilder.PostTo("api/v3/data/", config)
                                                .WithSdkRequestPayload()
                                                .Execute(ct)
                                                .ThrowIfError(ct)
                                                .ProcessPayload<SdkConfigResponsePayload>(ct)
                                                .ConfigureAwait(false);

        // A response without a Config section becomes a BrazeProcessingException instead of a null
        // result, so callers can use the returned payload without a null check.
        return response.Payload.Config ?? throw new BrazeProcessingException("APi did not return any configuration.");
    }
}
