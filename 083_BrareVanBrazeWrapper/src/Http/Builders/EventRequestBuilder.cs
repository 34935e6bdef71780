/*
 * Gathers events, optional device information, user attributes and response flags, then on Build
 * writes header flags and an EventRequestPayload onto the shared request. Each RespondWith method
 * sets the common data-request flag plus its own flag. The headers and the RespondWith section are
 * both derived from those flags, so the order of the With calls does not matter as long as they
 * come before Build.
 */
using BrareVan.BrazeWrapper.Http.Builders.Abstract;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Misc;
using BrareVan.BrazeWrapper.Models.Requests;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Http.Builders;

internal sealed class EventRequestBuilder(HttpRequest request) : BaseRequestBuilder(request)
{
    /// <summary>
    /// Stays null unless WithDeviceInformation is called, in which case the payload's
    /// DeviceInformation is null.
    /// </summary>
    private DeviceInformationPayload? _deviceInformation;
    /// <summary>
    /// Null either when no attributes were given or when every property on them was null.
    /// </summary>
    private UserAttributes? _userAttributes;
    private bool _isDataRequest;
    /// <summary>
    /// Has no header of its own; it only affects the RespondWith section through
    /// GetRespondWithPayload.
    /// </summary>
    private bool _isFeedRequest;
    private bool _isTriggersRequest;
    private bool _isContentCardRequest;
    /// <summary>
    /// Events accumulate across WithEvent and WithEvents calls in insertion order, duplicates
    /// included, and are copied into an array at Build.
    /// </summary>
    private readonly List<object> _events = [];

    protected override HttpRequest BuildRequest(HttpRequest request)
    {
        var config = request.Config;
        // There is no feed header, so RespondWithFeed shows up here only as DataRequest being
        // true.
        request.Headers.DataRequest = _isDataRequest;
        request.Headers.TriggersRequest = _isTriggersRequest;
        request.Headers.ContentCardRequest = _isContentCardRequest;
        
        // DeviceInformation was captured when WithDeviceInformation ran, while Timestamp is taken
        // now.
        request.Payload = new EventRequestPayload
        {
            RespondWith = config.GetRespondWithPayload(_isTriggersRequest, _isFeedRequest),
            Events = _events.ToArray(),
            DeviceInformation = _deviceInformation,
            UserAttributes = _userAttributes.ToPayload(),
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

    public EventRequestBuilder WithEvents(BaseEventPayload[] eventPayloads)
    {
        // Passing a null array makes List.AddRange throw ArgumentNullException.
        _events.AddRange(eventPayloads);
        return this;
    }
    
    public EventRequestBuilder WithEvent(BaseEventPayload eventPayload)
    {
        _events.Add(eventPayload);
        return this;
    }

    public EventRequestBuilder WithDeviceInformation()
    {
        // Device information is computed at this call rather than at Build, so later configuration
        // changes are not reflected in it.
        _deviceInformation = Config.GetDeviceInformationPayload();
        return this;
    }

    public EventRequestBuilder WithUserAttributes(UserAttributes? attributes)
    {
        // Example: attributes whose properties are all null are stored as null, exactly as if null
        // had been passed.
        _userAttributes = attributes is not null && !attributes.AllPropertiesAreNull() ? attributes : null;
        return this;
    }

    public EventRequestBuilder RespondWithFeed()
    {
        // Sets DataRequest and the feed flag only; the TriggersRequest and ContentCardRequest
        // headers stay false.
        _isDataRequest = true;
        _isFeedRequest = true;
        return this;
    }

    public EventRequestBuilder RespondWithTriggers()
    {
        _isDataRequest = true;
        _isTriggersRequest = true;
        return this;
    }

    public EventRequestBuilder RespondWithContentCards()
    {
        _isDataRequest = true;
        _isContentCardRequest = true;
        return this;
    }
}
