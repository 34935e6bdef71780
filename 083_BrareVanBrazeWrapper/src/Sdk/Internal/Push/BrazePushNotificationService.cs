/*
 * Turns push payloads into PushNotification objects through the event service, whether a payload
 * is received directly or pulled from the web push endpoint, and routes received ones to test
 * in-app triggers, dashboard content cards and every registered handler. It also registers and
 * removes the device's push subscription through the data endpoint. The last attribute sent is the
 * only state kept between calls: subscribing sets it and skips a request when the new attribute
 * equals it, and unsubscribing needs it and clears it.
 */
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http.Builders;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Models.Misc;
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Internal.ContentCards;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Push;

internal class BrazePushNotificationService : IBrazePushNotificationService
{
    private readonly IPushNotificationHandler[] _pushNotificationHandlers;
    private readonly IBrazeContentCardService _contentCardService;
    private readonly IEventService _eventService;
    private readonly IEventDispatcher _eventDispatcher;
    private readonly HttpRequestBuilder _httpRequestBuilder;
    private readonly ILogger<BrazePushNotificationService> _logger;
    // The last subscription sent to the server, so an unchanged one is not sent again.
    private PushSubscriptionAttributePayload? _lastSentSubscription;

    public BrazePushNotificationService(
        IEnumerable<IPushNotificationHandler> pushNotificationHandlers,
        IBrazeContentCardService contentCardService,
        IEventService eventService,
        IEventDispatcher eventDispatcher,
        HttpRequestBuilder httpRequestBuilder,
        ILogger<BrazePushNotificationService> logger)
    {
        // Copied into an array once, so every notification is passed to the same fixed set of
        // handlers without enumerating the injected sequence again.
        _pushNotificationHandlers = pushNotificationHandlers.ToArray();
        _contentCardService = contentCardService;
        _eventService = eventService;
        _eventDispatcher = eventDispatcher;
        _httpRequestBuilder = httpRequestBuilder;
        _logger = logger;
    }

    public async Task ReceivePushNotification(PushNotificationPayload payload, CancellationToken ct)
    {
        var pushNotification = GetEnrichedPushNotification(payload);
        await HandlePushNotification(pushNotification, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Pulls the pending payload instead of receiving it; the enriched notification is returned to
    /// the caller and is not passed to HandlePushNotification, unlike in ReceivePushNotification.
    /// </summary>
    public async Task<PushNotification> FetchPushPayload(CancellationToken ct)
    {
        using var response = (await _httpRequestBuilder
                .PostTo("api/v3/web_push/")
                .WithPushDataRequestPayload()
                .Execute(ct)
                .ThrowIfError(ct)
                .ProcessPayload<PushNotificationPayload>(ct)
                .ConfigureAwait(false));

        var payload = response.Payload;
        _logger.LogDebug(
            "Braze data fetched: push payload | campaign id={CampaignId}",
            payload.CampaignId);

        return GetEnrichedPushNotification(payload);
    }

    public async Task SubscribeForPushNotifications(PushSubscriptionParameters parameters, CancellationToken ct)
    {
        var request = _httpRequestBuilder.PostTo("api/v3/data/");
        var attribute = parameters.ToAttributePayload(request.Config.UserId);
        
        // An unchanged subscription is not sent a second time.
        if (attribute == _lastSentSubscription)
        {
            _logger.LogDebug("Braze push subscription unchanged | endpoint={Endpoint}", attribute.PushToken);
            return;
        }

        await request
            .WithPushSubscriptionRequestPayload()
            .WithAttribute(attribute)
            .Execute(ct)
            .ThrowIfError(ct)
            .ConfigureAwait(false);

        // Recorded only after ThrowIfError has passed, so a failed request keeps the earlier value
        // and the same subscription is sent again on the next call.
        _lastSentSubscription = attribute;
        _logger.LogDebug("Braze push subscription registered | endpoint={Endpoint}", attribute.PushToken);
    }

    public async Task UnsubscribeFromPushNotifications(CancellationToken ct)
    {
        // Only a subscription sent through this instance counts, so without an earlier successful
        // subscribe, nothing is posted.
        if(_lastSentSubscription is null)
        {
            _logger.LogDebug("Unsubscribe call rejected. No push subscription currently active");
            return;
        }

        await _httpRequestBuilder
            .PostTo("api/v3/data/")
            .WithPushSubscriptionRequestPayload()
            .WithAttribute(new PushSubscriptionAttributePayload())
            .Execute(ct)
            .ThrowIfError(ct)
            .ConfigureAwait(false);

        // Cleared only after the request succeeds, so a failed unsubscribe leaves the subscription
        // recorded and can be tried again.
        _lastSentSubscription = null;
        _logger.LogDebug("Braze push unsubscription registered.");
    }

    private PushNotification GetEnrichedPushNotification(PushNotificationPayload payload)
    {
        return payload.GetPushNotification(_eventService);
    }
    
    private async Task HandlePushNotification(PushNotification notification, CancellationToken ct)
    {
        _logger.LogDebug(
            "Braze push notification received | campaign id={CampaignId}",
            notification.CampaignId);

        // The steps run in order: test triggers, then the dashboard card, then the handlers. The
        // first two log and swallow their own failures, so the handlers still run when either of
        // them fails.
        if (notification.PushFetchTestTriggersKey)
        {
            await HandleTestInAppMessagePush(ct).ConfigureAwait(false);
        }

        if (notification.CardData is not null)
        {
            await HandleDashboardCardPush(notification.CardData, ct).ConfigureAwait(false);
        }

        // All handlers are started at once and awaited as one task. A failure from any of them
        // reaches PropagateExceptions rather than being logged here.
        await Task.WhenAll(Array.ConvertAll(_pushNotificationHandlers, h => h.HandleAsync(notification, ct)))
            .PropagateExceptions().ConfigureAwait(false);
    }

    private async Task HandleTestInAppMessagePush(CancellationToken ct)
    {
        _logger.LogDebug("Triggering test in-app message");

        try
        {
            // The triggers are reloaded first, so the Test trigger is dispatched against the
            // freshly loaded set rather than the one held before.
            await _eventDispatcher.ReloadTriggers(ct).ConfigureAwait(false);
            await _eventDispatcher.DispatchTrigger(TriggerConditionType.Test, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Every exception is caught here, cancellation included, so a failed or cancelled test
            // trigger never stops the rest of the notification handling.
            _logger.LogError(e, "Triggering test in-app message failed");
        }
    }

    private async Task HandleDashboardCardPush(ContentCard cardData, CancellationToken ct)
    {
        _logger.LogDebug("Handling content card sent from the Braze dashboard");

        try
        {
            await _contentCardService.ShowDashboardCard(cardData, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Handling content card sent from the Braze dashboard failed");
        }
    }
}
