/*
 * Builds a push subscription request whose Attributes array holds at most one attribute, set
 * through WithAttribute, alongside identifiers taken from configuration.
 */
using BrareVan.BrazeWrapper.Http.Builders.Abstract;
using BrareVan.BrazeWrapper.Http.Configuration;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Misc;
using BrareVan.BrazeWrapper.Models.Requests;

namespace BrareVan.BrazeWrapper.Http.Builders;

internal sealed class PushSubscriptionRequestBuilder(HttpRequest request) : BaseRequestBuilder(request)
{
    /// <summary>
    /// This is a single slot: a second WithAttribute call overwrites the first rather than
    /// appending to it.
    /// </summary>
    private PushSubscriptionAttributePayload? _attributes;
    
    protected override HttpRequest BuildRequest(HttpRequest request)
    {
        var config = request.Config;
        request.Payload = new PushSubscriptionRequestPayload
        {
            Attributes = _attributes is null ? [] : [_attributes],
            ApiKey = config.ApiKey,
            DeviceId = config.DeviceId,
            Timestamp = DateTimeOffset.UtcNow,
            SdkVersion = config.SdkVersion,
            AppVersion = config.EnvironmentInformation.AppVersion,
            AppBuildVersion = config.EnvironmentInformation.AppBuildVersion
        };

        return request;
    }

    public PushSubscriptionRequestBuilder WithAttribute(PushSubscriptionAttributePayload attribute)
    {
        // Returns this for chaining. The value is only read when Build runs.
        _attributes = attribute;
        return this;
    }
}
