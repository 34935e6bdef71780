/*
 * Builds the SDK configuration request from configuration identifiers plus a fixed RespondWith
 * section that asks for configuration.
 */
using BrareVan.BrazeWrapper.Http.Builders.Abstract;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Misc;
using BrareVan.BrazeWrapper.Models.Requests;

namespace BrareVan.BrazeWrapper.Http.Builders;

internal class SdkConfigurationRequestBuilder(HttpRequest request) : BaseRequestBuilder(request)
{
    protected override HttpRequest BuildRequest(HttpRequest request)
    {
        var config = request.Config;
        request.Payload = new SdkConfigRequestPayload
        {
            RespondWith = GetRespondWithPayload(),
            ApiKey = config.ApiKey,
            DeviceId = config.DeviceId,
            Timestamp = DateTimeOffset.UtcNow,
            SdkMetadata = config.SdkMetadata,
            SdkVersion = config.SdkVersion,
            AppVersion = config.EnvironmentInformation.AppVersion,
            AppBuildVersion = config.EnvironmentInformation.AppBuildVersion
        };
            
        return request;
    }

    /// <summary>
    /// ConfigTime is always the Unix epoch here. No previously known configuration time is passed
    /// in, so every request built by this class carries the same RespondWith section.
    /// </summary>
    private static RespondWithConfigPayload GetRespondWithPayload()
    {
        return new RespondWithConfigPayload
        {
            Config = new RespondWithConfig
            {
                ConfigTime = DateTimeOffset.UnixEpoch
            }
        };
    }
}
