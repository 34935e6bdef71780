/*
 * Keeps the current user's in-app message triggers. When an event of a given condition type
 * occurs, it picks the matching trigger with the highest priority and passes it, with its matching
 * condition, to the in-app message service. Triggers are either set directly through
 * InitializeTriggers or fetched from the server by ReloadTriggers; both replace the whole array.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http.Builders;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Internal.InApp;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Events;

internal class EventDispatcher : IEventDispatcher
{
    private readonly HttpRequestBuilder _httpRequestBuilder;
    private readonly IBrazeInAppMessageService _inAppMessageService;
    private readonly ILogger<EventDispatcher> _logger;

    public EventDispatcher(
        HttpRequestBuilder httpRequestBuilder,
        IBrazeInAppMessageService inAppMessageService,
        ILogger<EventDispatcher> logger)
    {
        _httpRequestBuilder = httpRequestBuilder;
        _inAppMessageService = inAppMessageService;
        _logger = logger;

        EventTriggers = [];
    }

    public TriggerInformation[] EventTriggers { get; private set; }

    public void InitializeTriggers(TriggerInformation[] triggers)
    {
        EventTriggers = triggers;
    }

    /// <summary>
    /// If the request or its error check throws, InitializeTriggers is never reached and the
    /// previous triggers stay in place.
    /// </summary>
    public async Task ReloadTriggers(CancellationToken ct)
    {
        using var resultPayload = await _httpRequestBuilder
            .PostTo("api/v3/data/")
            .WithEventRequestPayload()
            .RespondWithTriggers()
            .Execute(ct)
            .ThrowIfError(ct)
            .ProcessPayload<TriggersResponsePayload>(ct)
            .ConfigureAwait(false);

        InitializeTriggers(resultPayload.Payload.GetTriggers());
    }

    public async Task DispatchTrigger(TriggerConditionType conditionType, CancellationToken ct)
    {
        if (EventTriggers.Length < 1)
        {
            _logger.LogDebug("No triggers set for the user.");
            return;
        }

        // OrderByDescending is stable, so among equal priorities the earlier trigger in the array
        // wins. For example, matching triggers A (priority 1), B (5) and C (5) yield B.
        var trigger = EventTriggers
            .Where(t => t.Conditions.Any(tc => tc.Type == conditionType))
            .OrderByDescending(t => t.Priority)
            .FirstOrDefault();
        if (trigger is null)
        {
            _logger.LogDebug("No `{TriggerConditionType}` conditions are defined.", conditionType);
            return;
        }

        // The chosen trigger passed the Any filter, so First cannot throw here; if several of its
        // conditions match, the first one is used.
        var condition = trigger.Conditions.First(tc => tc.Type == conditionType);

        await _inAppMessageService
            .TriggerMessage(trigger, condition, ct)
            .ConfigureAwait(false);
    }
}
