/*
 * Builds the content-card sync request. The payload is assembled from the request's configuration
 * plus two sync timestamps, which callers set through the chained With methods before calling
 * Build.
 */
using BrareVan.BrazeWrapper.Http.Builders.Abstract;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Requests;

namespace BrareVan.BrazeWrapper.Http.Builders;

internal class CardContentSyncRequestBuilder(HttpRequest request) : BaseRequestBuilder(request)
{
    /// <summary>
    /// Both timestamps default to the Unix epoch, so a builder used without WithLastSync or
    /// WithLastCardUpdate sends the epoch value in both fields.
    /// </summary>
    private DateTimeOffset _lastSyncAt = DateTimeOffset.UnixEpoch;
    private DateTimeOffset _lastCardUpdateAt = DateTimeOffset.UnixEpoch;
    
    protected override HttpRequest BuildRequest(HttpRequest request)
    {
        var config = request.Config;
        // The whole payload is replaced here. Timestamp is taken when Build runs rather than when
        // the builder was created, and every identifier is read from request.Config at that
        // moment.
        request.Payload = new CardContentSyncRequestPayload
        {
            DeviceInformation = config.GetDeviceInformationPayload(),
            ApiKey = config.ApiKey,
            DeviceId = config.DeviceId,
            Timestamp = DateTimeOffset.UtcNow,
            SdkMetadata = config.SdkMetadata,
            SdkVersion = config.SdkVersion,
            AppVersion = config.EnvironmentInformation.AppVersion,
            AppBuildVersion = config.EnvironmentInformation.AppBuildVersion,
            UserId = config.UserId,
            LastFullSyncAt = _lastSyncAt,
            LastCardUpdatedAt = _lastCardUpdateAt
        };
            
        return request;
    }

    /// <summary>
    /// Returns this so calls can chain. The last call wins, and the value only takes effect if it
    /// is set before Build, because it is read inside BuildRequest.
    /// </summary>
    public CardContentSyncRequestBuilder WithLastSync(DateTimeOffset lastSyncAt)
    {
        _lastSyncAt = lastSyncAt;
        return this;
    }

    public CardContentSyncRequestBuilder WithLastCardUpdate(DateTimeOffset lastCardUpdateAt)
    {
        _lastCardUpdateAt = lastCardUpdateAt;
        return this;
    }
}
