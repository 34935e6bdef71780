using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http.Builders;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Events;
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Configuration.Internal;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Internal;

/// <summary>
/// Sends the session events to Braze: one event at the head of a session, and one at the end.
/// </summary>
/// <remarks>
/// What a session event is made of, and how it is sent, is all here. Where a session starts and
/// ends is the business of <see cref="SessionTracker"/> and <see cref="SessionRestarter"/>.
/// </remarks>
internal class SessionEventReporter
{
    private readonly IBrazeSdkConfigurationProvider _configurationProvider;
    private readonly HttpRequestBuilder _httpRequestBuilder;
    private readonly IEventService _eventService;
    private readonly IEventDispatcher _eventDispatcher;
    private readonly SessionTracker _sessionTracker;
    private readonly ILogger<SessionEventReporter> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="SessionEventReporter"/> class.
    /// </summary>
    /// <param name="configurationProvider">The wrapper's own configuration.</param>
    /// <param name="httpRequestBuilder">The builder for requests to Braze.</param>
    /// <param name="eventService">The service for sending events immediately.</param>
    /// <param name="eventDispatcher">The dispatcher that session triggers are initialized on.</param>
    /// <param name="sessionTracker">The source of session durations.</param>
    /// <param name="logger">The logger to use.</param>
    public SessionEventReporter(
        IBrazeSdkConfigurationProvider configurationProvider,
        HttpRequestBuilder httpRequestBuilder,
        IEventService eventService,
        IEventDispatcher eventDispatcher,
        SessionTracker sessionTracker,
        ILogger<SessionEventReporter> logger)
    {
        _configurationProvider = configurationProvider;
        _httpRequestBuilder = httpRequestBuilder;
        _eventService = eventService;
        _eventDispatcher = eventDispatcher;
        _sessionTracker = sessionTracker;
        _logger = logger;
    }

    /// <summary>
    /// Sends the session start event, and reads the triggers the dashboard registered for
    /// sessions into the dispatcher.
    /// </summary>
    /// <remarks>
    /// Goes through its own request rather than the normal event sending, because the response to
    /// it carries the session's triggers.
    /// </remarks>
    /// <param name="userAttributes">
    /// Attributes to send with the session start; <see langword="null"/> when there are none.
    /// </param>
    /// <param name="ct">A cancellation token that will trigger when the operation should be canceled.</param>
    public async Task SendStart(UserAttributes? userAttributes, CancellationToken ct)
    {
        _logger.LogInformation("Sending Braze event: session start, and fetching triggers for the session that just opened");

        var config = _configurationProvider.GetConfiguration();
        // The session id and user id come from the configuration read here, so the caller must
        // update the session id before this call for the event to carry the new one.
        var requestEvent = CreateEvent(EventName.SessionStart, new EmptyEventData(), config);

        using var response = await _httpRequestBuilder
                .PostTo("api/v3/data/")
                .WithEventRequestPayload()
                .WithEvent(requestEvent)
                .WithDeviceInformation()
                .WithUserAttributes(userAttributes)
                .RespondWithTriggers()
                .Execute(ct)
                .ThrowIfError(ct)
                .ProcessPayload<TriggersResponsePayload>(ct)
                .ConfigureAwait(false);
        
        // Triggers are replaced only after a successful response; ThrowIfError stops a failed
        // start from clearing the dispatcher's triggers.
        _eventDispatcher.InitializeTriggers(response.Payload.GetTriggers());
    }

    /// <summary>
    /// Sends the session end event, on its own and sent straight away.
    /// </summary>
    /// <param name="ct">A cancellation token that will trigger when the operation should be canceled.</param>
    public async Task SendEnd(CancellationToken ct)
    {
        // The duration is read again for the event payload below, so the logged value and the sent
        // value can differ by the time between the two reads.
        _logger.LogInformation("Sending Braze event: session end, the session lasted {SessionDuration}", _sessionTracker.CurrentSessionDuration);

        await _eventService.SendEventImmediately(
                EventName.SessionEnd,
                new SessionEndEventData { SessionDuration = _sessionTracker.CurrentSessionDuration },
                ct)
            .ConfigureAwait(false);
    }

    private static EventPayload<T> CreateEvent<T>(EventName eventName, T eventData, Configuration.Internal.BrazeConfiguration config)
        where T : BaseEventData
        => new(eventName)
        {
            Data = eventData,
            Time = DateTimeOffset.UtcNow,
            SessionId = config.SessionId,
            UserId = config.UserId,
        };
}
