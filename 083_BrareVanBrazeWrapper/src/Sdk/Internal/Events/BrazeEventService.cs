/*
 * Turns SDK-level interactions into typed event payloads and hands them to
 * IEventService.SendEvent. These interactions are in-app message impressions and button clicks,
 * slide-up clicks, push clicks and push actions, content card impressions, dismissals, control
 * impressions and clicks, and custom events. Every send path follows one order: it asks
 * SessionTracker to throw if there is no session, then logs and returns quietly when a required ID
 * or name is null, empty or whitespace, and only then logs and sends. Batching, timing and HTTP
 * all belong to the injected IEventService, not to this class.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Models.Events;
using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Events;

internal sealed class BrazeEventService : IBrazeEventService
{
    /// <summary>
    /// Receives every built payload. With the EventService in this document, SendEvent only queues
    /// the event, so awaiting these methods completes once the event is queued, not once it reaches
    /// the server.
    /// </summary>
    private readonly IEventService _eventService;
    private readonly SessionTracker _sessionTracker;
    private readonly ILogger<BrazeEventService> _logger;

    public BrazeEventService(
        IEventService eventService,
        SessionTracker sessionTracker,
        ILogger<BrazeEventService> logger)
    {
        _eventService = eventService;
        _sessionTracker = sessionTracker;
        _logger = logger;
    }

    public async Task SendInAppMessageImpressionEvent(string triggerId, CancellationToken ct)
    {
        // The session check runs before argument validation, so with no session this call reaches
        // SessionTracker first, even for a blank ID that would otherwise just be skipped.
        _sessionTracker.ThrowIfNoSession();

        // A blank ID is not an error: the call logs at information level and completes without
        // sending, so a caller cannot tell a skip from a send by the result.
        if (string.IsNullOrWhiteSpace(triggerId))
        {
            _logger.LogInformation("No trigger ID is provided, skipping event sending: in-app message impression");
            return;
        }

        _logger.LogInformation(
            "Sending Braze event: in-app message impression | trigger={TriggerId}",
            triggerId);

        // [triggerId] builds a one-element trigger list; the payload carries a list, but this path
        // only ever sends one ID.
        await _eventService
            .SendEvent(EventName.InAppMessageImpression, new TriggersEventData { TriggerIds = [triggerId] }, ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Both IDs are required and each is checked on its own so the log names the blank one; when
    /// both are blank, only the trigger ID message is logged.
    /// </summary>
    public async Task SendInAppMessageButtonClickEvent(
        string triggerId,
        string buttonId,
        CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        if (string.IsNullOrWhiteSpace(triggerId))
        {
            _logger.LogInformation("No trigger ID is provided, skipping event sending: in-app message button click");
            return;
        }

        if (string.IsNullOrWhiteSpace(buttonId))
        {
            _logger.LogInformation("No button ID is provided, skipping event sending: in-app message button click");
            return;
        }

        _logger.LogInformation(
            "Sending Braze event: in-app message button click | trigger={TriggerId} | button={ButtonId}",
            triggerId, buttonId);

        await _eventService.SendEvent(
            EventName.InAppMessageButtonClick,
            new InAppMessageButtonClickEventData
            {
                TriggerIds = [triggerId],
                ButtonId = buttonId
            },
            ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Uses the same single-trigger TriggersEventData as the impression event; only the event name
    /// differs.
    /// </summary>
    public async Task SendSlideUpMessageClickEvent(string triggerId, CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        if (string.IsNullOrWhiteSpace(triggerId))
        {
            _logger.LogInformation("No trigger ID is provided, skipping event sending: slide-up message click");
            return;
        }

        _logger.LogInformation(
            "Sending Braze event: slide-up message click | trigger={TriggerId}",
            triggerId);

        await _eventService.SendEvent(
            EventName.SlideUpMessageClick,
            new TriggersEventData { TriggerIds = [triggerId] },
            ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Push events key on the campaign ID rather than a trigger ID and use their own payload type.
    /// </summary>
    public async Task SendPushClickEvent(string campaignId, CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        if (string.IsNullOrWhiteSpace(campaignId))
        {
            _logger.LogInformation("No campaign ID is provided, skipping event sending: push notification click");
            return;
        }

        _logger.LogInformation(
            "Sending Braze event: push notification click | campaign id={CampaignId}",
            campaignId);

        await _eventService.SendEvent(
            EventName.PushClick, new PushClickEventData { CampaignId = campaignId }, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Requires both the campaign ID and the action ID; if either is blank, the event is skipped.
    /// </summary>
    public async Task SendPushClickActionEvent(string campaignId, string actionId, CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        if (string.IsNullOrWhiteSpace(campaignId))
        {
            _logger.LogInformation(
                "No campaign ID is provided, skipping event sending: push notification click action");
            return;
        }

        if (string.IsNullOrWhiteSpace(actionId))
        {
            _logger.LogInformation(
                "No action ID is provided, skipping event sending: push notification click action");
            return;
        }

        _logger.LogInformation(
            "Sending Braze event: push notification click action | campaign id={CampaignId} | action={ActionId}",
            campaignId, actionId);

        await _eventService.SendEvent(
            EventName.PushClickAction,
            new PushClickActionEventData { CampaignId = campaignId, ActionId = actionId },
            ct).ConfigureAwait(false);
    }

    /// <summary>
    /// The four content card methods share one payload shape, ContentCardEventData with a
    /// one-element Ids list, and differ only in event name and log text.
    /// </summary>
    public async Task SendContentCardImpressionEvent(string cardId, CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        if (string.IsNullOrWhiteSpace(cardId))
        {
            _logger.LogInformation("No card ID is provided, skipping event sending: content card impression");
            return;
        }

        _logger.LogInformation("Sending Braze event: content card impression | id={ContentCardId}", cardId);

        await _eventService.SendEvent(
            EventName.ContentCardImpression,
            new ContentCardEventData { Ids = [cardId] },
            ct).ConfigureAwait(false);
    }

    public async Task SendContentCardDismissalEvent(string cardId, CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        if (string.IsNullOrWhiteSpace(cardId))
        {
            _logger.LogInformation("No card ID is provided, skipping event sending: content card dismissal");
            return;
        }

        _logger.LogInformation("Sending Braze event: content card dismissal | id={ContentCardId}", cardId);

        await _eventService.SendEvent(
            EventName.ContentCardDismissal,
            new ContentCardEventData { Ids = [cardId] },
            ct).ConfigureAwait(false);
    }

    public async Task SendContentCardControlImpressionEvent(string cardId, CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        if (string.IsNullOrWhiteSpace(cardId))
        {
            _logger.LogInformation(
                "No card ID is provided, skipping event sending: content card control impression");
            return;
        }

        _logger.LogInformation(
            "Sending Braze event: content card control impression | id={ContentCardId}", cardId);

        await _eventService.SendEvent(
            EventName.ContentCardControlImpression,
            new ContentCardEventData { Ids = [cardId] },
            ct).ConfigureAwait(false);
    }

    public async Task SendContentCardClickEvent(string cardId, CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        if (string.IsNullOrWhiteSpace(cardId))
        {
            _logger.LogInformation("No card ID is provided, skipping event sending: content card click");
            return;
        }

        _logger.LogInformation("Sending Braze event: content card click | id={ContentCardId}", cardId);

        await _eventService.SendEvent(
            EventName.ContentCardClick, new ContentCardEventData { Ids = [cardId] }, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Sends a custom event with no data; the null is stored in CustomEventData.Data as is.
    /// </summary>
    public Task SendCustomEvent(string customEventName, CancellationToken ct)
    {
        return InternalSendCustomEvent(customEventName, null, ct);
    }

    /// <summary>
    /// customEventData is typed as object and stored in CustomEventData.Data unchecked; this class
    /// neither inspects nor serializes it.
    /// </summary>
    public Task SendCustomEvent(string customEventName, object customEventData, CancellationToken ct)
    {
        return InternalSendCustomEvent(customEventName, customEventData, ct);
    }

    /// <summary>
    /// Shared body of both overloads, so the session check, blank-name skip and logging stay in one
    /// place; a blank name skips the event, while null data is allowed.
    /// </summary>
    private async Task InternalSendCustomEvent(string customEventName, object? customEventData, CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        if (string.IsNullOrWhiteSpace(customEventName))
        {
            _logger.LogInformation("No custom event name is provided, skipping event sending: custom event");
            return;
        }

        _logger.LogInformation(
            "Sending Braze event: custom event | name={CustomEventName}", customEventName);

        await _eventService.SendEvent(
            EventName.CustomEvent,
            new CustomEventData { Name = customEventName, Data = customEventData },
            ct).ConfigureAwait(false);
    }
}
