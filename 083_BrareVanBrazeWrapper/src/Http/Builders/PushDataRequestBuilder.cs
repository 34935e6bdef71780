/*
 * Fills the request with a PushDataRequestPayload built only from configuration. The builder holds
 * no state of its own, so it needs no With methods before Build.
 */
using BrareVan.BrazeWrapper.Http.Builders.Abstract;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Requests;

namespace BrareVan.BrazeWrapper.Http.Builders;

internal class PushDataRequestBuilder(HttpRequest request) : BaseRequestBuilder(request)
{
    protected override HttpRequest BuildRequest(HttpRequest request)
    {
        var config = request.Config;
        // No SdkMetadata or device information is set on this payload, and Timestamp is taken when
        // Build runs.
        request.Payload = new PushDataRequestPayload
        {
            ApiKey = config.ApiKey,
            DeviceId = config.DeviceId,
            Timestamp = DateTimeOffset.UtcNow,
            SdkVersion = config.SdkVersion,
            AppVersion = config.EnvironmentInformation.AppVersion,
            AppBuildVersion = config.EnvironmentInformation.AppBuildVersion
        };

        return request;
    }
}
