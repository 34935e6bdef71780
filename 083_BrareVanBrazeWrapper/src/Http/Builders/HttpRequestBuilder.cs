/*
 * Creates the starting POST HttpRequest bound to the executor, an endpoint and a configuration.
 * Only the RequestedWith header is set, and an empty payload is attached; the specific builders
 * take this request and replace the payload.
 */
using System.Net.Http.Headers;
using BrareVan.BrazeWrapper.Http.Configuration;
using BrareVan.BrazeWrapper.Http.Internal;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Misc;
using BrareVan.BrazeWrapper.Sdk.Configuration.Internal;

namespace BrareVan.BrazeWrapper.Http.Builders;

internal class HttpRequestBuilder(SdkConfigurationStorage configStorage, IHttpRequestExecutor executor)
{
    public HttpRequest PostTo(string endpoint)
    {
        // Reads the current configuration from storage on every call. The other overload lets a
        // caller supply a configuration explicitly instead.
        var config = configStorage.GetConfiguration();
        return PostTo(endpoint, config);
    }

    public HttpRequest PostTo(string endpoint, BrazeConfiguration config)
    {
        return new HttpRequest
        {
            Executor = executor,
            Method = HttpMethod.Post,
            Endpoint = endpoint,
            Config = config,
            Headers = new RequestHeaders
            {
                RequestedWith = config.RequestedWith
            },
            Payload = new EmptyHttpRequestPayload()
        };
    }
    
    /// <summary>
    /// A payload type with no members, so Payload holds a value before a builder assigns the real
    /// one.
    /// </summary>
    private record EmptyHttpRequestPayload : BaseHttpRequestPayload;
}
