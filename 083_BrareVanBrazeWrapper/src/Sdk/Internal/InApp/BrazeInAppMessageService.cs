/*
 * Turns a Braze trigger into an in-app message and hands it to every registered handler of the
 * matching kind. TriggerMessage first looks for message data embedded in the trigger. If there is
 * none, it fetches a template from the SDK API using the trigger ID and condition type. The data
 * then goes through ProcessTemplatedMessage, which builds either a modal (HTML parsed by the
 * injected parser) or a slide-up message. The shared event service is attached to that message,
 * and all handlers of that kind run concurrently. Cancellation is checked before each stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http.Builders;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Models.Responses.Data;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Internal.InApp;

internal class BrazeInAppMessageService : IBrazeInAppMessageService
{
    private readonly IModalMessageHandler[] _modalMessageHandlers;
    private readonly ISlideUpMessageHandler[] _slideUpMessageHandlers;
    private readonly HttpRequestBuilder _httpRequestBuilder;
    private readonly IEventService _eventService;
    private readonly IInAppModalHtmlParser _htmlParser;
    private readonly ILogger<BrazeInAppMessageService> _logger;

    public BrazeInAppMessageService(
        IEnumerable<IModalMessageHandler> modalMessageHandlers,
        IEnumerable<ISlideUpMessageHandler> slideUpMessageHandlers,
        HttpRequestBuilder httpRequestBuilder,
        IEventService eventService,
        IInAppModalHtmlParser htmlParser,
        ILogger<BrazeInAppMessageService> logger)
    {
        // The handler sequences are copied to arrays once, so every dispatch uses the same set.
        // With no handlers, Task.WhenAll over an empty array completes at once and the message is
        // dropped without error.
        _modalMessageHandlers = modalMessageHandlers.ToArray();
        _slideUpMessageHandlers = slideUpMessageHandlers.ToArray();
        _httpRequestBuilder = httpRequestBuilder;
        _eventService = eventService;
        _htmlParser = htmlParser;
        _logger = logger;
    }

    public async Task TriggerMessage(
        TriggerInformation trigger,
        TriggerCondition triggerCondition,
        CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();

        _logger.LogDebug(
            "Braze message trigger received | trigger type={TriggerType}; condition type={ConditionType}.",
            trigger.TriggerType,
            triggerCondition.Type);

        // Embedded data wins over the API, so a trigger that carries its own template never causes
        // a network request.
        var messageType = CheckInlinedMessageData(trigger);
        ct.ThrowIfCancellationRequested();

        if (messageType != InAppMessageTemplateType.Unknown)
        {
            _logger.LogDebug("Trigger contains embedded template data, using it instead of querying the SDK API.");

            // RawTriggerData must also be a TemplatedMessageData here; the cast throws
            // InvalidCastException otherwise.
            await ProcessTemplatedMessage(messageType, (TemplatedMessageData)trigger.RawTriggerData!, ct)
                .ConfigureAwait(false);
            return;
        }

        // A missing or empty ID logs a warning and returns normally, so the caller cannot tell
        // this case from a delivered message.
        if (string.IsNullOrEmpty(trigger.TriggerId))
        {
            _logger.LogWarning("Trigger ID is not set, unable to fetch the template.");
            return;
        }

        var triggerTemplateResponse = await FetchTriggerTemplate(
                trigger.TriggerId,
                triggerCondition.Type,
                ct);

        // The type comes from the fetched payload. Unknown or any type other than Html or SlideUp
        // throws ArgumentOutOfRangeException in the switch below.
        var templateType = triggerTemplateResponse.GetTemplatedMessageType();

        _logger.LogDebug(
            "Processing Braze trigger templated message data " +
            "| trigger type={TriggerType}; condition type={ConditionType}; template type={TemplateType}.",
            trigger.TriggerType,
            triggerCondition.Type,
            templateType);

        await ProcessTemplatedMessage(templateType, triggerTemplateResponse, ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Modal data is checked first, so a trigger holding both modal and slide-up data is treated as
    /// Html.
    /// </summary>
    private InAppMessageTemplateType CheckInlinedMessageData(TriggerInformation trigger)
    {
        if (trigger.RawTriggerData is TriggerData data)
        {
            if (data.ContainsModalMessageData())
            {
                return InAppMessageTemplateType.Html;
            }

            if (data.ContainsSlideUpMessageData())
            {
                return InAppMessageTemplateType.SlideUp;
            }
        }

        return InAppMessageTemplateType.Unknown;
    }

    private Task ProcessTemplatedMessage(
        InAppMessageTemplateType templateType,
        TemplateResponsePayload templatedResponse,
        CancellationToken ct)
    {
        return ProcessTemplatedMessage(templateType, templatedResponse.TemplatedMessage.Data, ct);
    }

    private async Task ProcessTemplatedMessage(
        InAppMessageTemplateType templateType,
        TemplatedMessageData templatedMessage,
        CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();

        // Each arm calls the dispatch method only for its own type, so an unsupported type throws
        // before any handler has started.
        var task = templateType switch
        {
            var t when t == InAppMessageTemplateType.Html => ProcessModalDialogMessage(
                templatedMessage.GetModalMessageData(_htmlParser),
                ct),
            var t when t == InAppMessageTemplateType.SlideUp => ProcessSlideUpMessage(
                templatedMessage.GetSlideUpMessageData(),
                ct),
            _ => throw new ArgumentOutOfRangeException(nameof(templateType), templateType, null),
        };

        await task;
    }

    /// <summary>
    /// Sends the trigger ID and condition type to api/v3/template/. The response goes through
    /// ThrowIfError before its body is read.
    /// </summary>
    private async Task<TemplateResponsePayload> FetchTriggerTemplate(
        string triggerId,
        TriggerConditionType triggerType,
        CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();

        var templateRequest = new TemplateRequest
        {
            TriggerId = triggerId,
            TriggerEventType = triggerType,
        };

        var templateResponse = _httpRequestBuilder
            .PostTo("api/v3/template/")
            .WithTemplateRequestPayload()
            .WithTemplate(templateRequest)
            .Execute(ct)
            .ThrowIfError(ct);

        // The processed response is disposed when the method exits; only its Payload object is
        // returned.
        using var templateResponsePayload =
            await templateResponse
                .ProcessPayload<TemplateResponsePayload>(ct)
                .ConfigureAwait(false);

        return templateResponsePayload.Payload;
    }

    private async Task ProcessModalDialogMessage(
        ModalDialogMessage modalDialogData,
        CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        // Every modal handler receives the same message instance, so the event service is set
        // once, before any of them run.
        modalDialogData.EventService = _eventService;
        _logger.LogDebug("Handling Braze modal dialog in-app notification | trigger id={TriggerId}", modalDialogData.TriggerId);

        // Task.Run starts each handler on the thread pool, so the handlers run in parallel and
        // must tolerate sharing modalDialogData. WhenAll waits for all of them, then
        // PropagateExceptions is applied to the combined task.
        await Task.WhenAll(Array.ConvertAll(_modalMessageHandlers, handler => Task.Run(
            () => handler.HandleModalAsync(modalDialogData, ct),
            ct)))
        .PropagateExceptions()
        .ConfigureAwait(false);
    }

    private async Task ProcessSlideUpMessage(
        SlideUpMessage messageData,
        CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        messageData.EventService = _eventService;
        _logger.LogDebug("Handling Braze slide-up in-app notification | trigger id={TriggerId}", messageData.TriggerId);

        // Same concurrent fan-out as the modal path; the slide-up handlers all share messageData.
        await Task.WhenAll(Array.ConvertAll(_slideUpMessageHandlers, handler => Task.Run(
            () => handler.HandleSlideUpAsync(messageData, ct),
            ct)))
        .PropagateExceptions()
        .ConfigureAwait(false);
    }
}
