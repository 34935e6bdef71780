/*
 * Extension methods that turn user activity on a modal in-app dialog into Braze events and into
 * calls on callbacks supplied by the host. Each path that sends an event or runs actions first
 * requires the dialog's EventService and throws BrazeOperationException when it is null. A click
 * on a clickable element runs each of its actions in turn through HandleButtonClickAction. That
 * method routes an action to the URL, deep-link, page-navigation or close callback, to a
 * button-click event, or to an event flush. Impression, button-click and close events are skipped
 * with an information log when the trigger ID or button ID is blank.
 */
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Models.Events;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Exceptions;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;
using BrareVan.BrazeWrapper.Sdk.Models;
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

public static class ModalDialogMessageExtensions
{
    /// <summary>
    /// The button ID that SendMessageCloseEvent reports, so closing the dialog is recorded as a
    /// button-click event with this ID instead of as a separate event type.
    /// </summary>
    private const string CloseMessageButtonId = "Close Message";

    /// <summary>
    /// Sends one in-app message impression event carrying the dialog's trigger ID. The service
    /// check runs before the trigger check, so a dialog without EventService throws even when its
    /// trigger ID is blank; a blank trigger ID returns without sending.
    /// </summary>
    public static async Task SendImpressionEvent(
        this ModalDialogMessage modalDialogMessage,
        ILogger? logger,
        CancellationToken ct)
    {
        ThrowIfNoService(modalDialogMessage.EventService);

        if (string.IsNullOrWhiteSpace(modalDialogMessage.TriggerId))
        {
            logger?.LogInformation("No trigger ID is provided, skipping event sending: in-app message impression");
            return;
        }

        logger?.LogInformation(
            "Sending Braze event: in-app message impression | trigger={TriggerId}",
            modalDialogMessage.TriggerId);

        await modalDialogMessage.EventService.SendEvent(
            EventName.InAppMessageImpression,
            new TriggersEventData { TriggerIds = new[] { modalDialogMessage.TriggerId } },
            ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Requires EventService, then delegates to the private overload, which checks the trigger and
    /// button IDs and does the send.
    /// </summary>
    public static async Task SendButtonClickEvent(
        this ModalDialogMessage modalDialogMessage,
        string buttonId,
        ILogger? logger,
        CancellationToken ct)
    {
        ThrowIfNoService(modalDialogMessage.EventService);

        await SendButtonClickEvent(modalDialogMessage.EventService, modalDialogMessage.TriggerId, buttonId, logger, ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Awaits each action before starting the next, so actions run in their listed order. If one
    /// throws or faults, the remaining actions are not run. An element with no actions only logs.
    /// </summary>
    public static async Task HandleButtonClick(
        this ModalDialogMessage modalDialogMessage,
        ClickableElement clickableElement,
        Func<Uri, CancellationToken, Task> openUrlAction,
        Func<Uri, CancellationToken, Task> openDeepLinkAction,
        Func<string, CancellationToken, Task> navigateToPageAction,
        Func<CancellationToken, Task> closeDialogAction,
        ILogger? logger,
        CancellationToken ct)
    {
        ThrowIfNoService(modalDialogMessage.EventService);

        logger?.LogInformation(
            "Handling Braze modal dialog {ElementType} click event | trigger={TriggerId}",
            clickableElement.Type,
            modalDialogMessage.TriggerId);

        foreach (var buttonAction in clickableElement.Actions)
        {
            await HandleButtonClickAction(
                    clickableElement,
                    buttonAction,
                    modalDialogMessage.TriggerId,
                    modalDialogMessage.EventService,
                    openUrlAction,
                    openDeepLinkAction,
                    navigateToPageAction,
                    closeDialogAction,
                    logger,
                    ct)
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Overload for callers holding a general ContentElement: only ClickableElement instances are
    /// handled. Any other element logs a warning and returns a completed task without checking
    /// EventService or running anything.
    /// </summary>
    public static Task HandleButtonClick(
        this ModalDialogMessage modalDialogMessage,
        ContentElement element,
        Func<Uri, CancellationToken, Task> openUrlAction,
        Func<Uri, CancellationToken, Task> openDeepLinkAction,
        Func<string, CancellationToken, Task> navigateToPageAction,
        Func<CancellationToken, Task> closeDialogAction,
        ILogger? logger,
        CancellationToken ct)
    {
        if (element is not ClickableElement clickableElement)
        {
            logger?.LogWarning(
                $"Invalid element type supplied! Expected `{ElementType.Button}` or `{ElementType.Image}`, received `{element.Type}`.");

            return Task.CompletedTask;
        }

        return HandleButtonClick(
            modalDialogMessage,
            clickableElement,
            openUrlAction,
            openDeepLinkAction,
            navigateToPageAction,
            closeDialogAction,
            logger,
            ct);
    }

    /// <summary>
    /// Picks the action's task by comparing ActionType against each case in order. Each cast
    /// assumes the action object matches its ActionType; for example, an action whose ActionType is
    /// DeepLink must be a DeepLink instance, or the cast throws InvalidCastException. LogClick
    /// sends a button-click event with the action's Value as the button ID. An unrecognised
    /// ActionType throws ArgumentOutOfRangeException from the call itself rather than through a
    /// returned task, because this method is not async.
    /// </summary>
    internal static Task HandleButtonClickAction(
        this ClickableElement clickableElement,
        ButtonAction buttonAction,
        string? triggerId,
        IEventService eventService,
        Func<Uri, CancellationToken, Task> openUrlAction,
        Func<Uri, CancellationToken, Task> openDeepLinkAction,
        Func<string, CancellationToken, Task> navigateToPageAction,
        Func<CancellationToken, Task> closeDialogAction,
        ILogger? logger,
        CancellationToken ct)
    {
        return buttonAction.ActionType switch
        {
            var t when t == ButtonActionType.RedirectToUrl =>
                openUrlAction.Invoke(((RedirectToUrl)buttonAction).ActionTarget, ct),

            var t when t == ButtonActionType.DeepLink =>
                openDeepLinkAction.Invoke(((DeepLink)buttonAction).ActionTarget, ct),

            var t when t == ButtonActionType.GoToPage =>
                navigateToPageAction.Invoke(((GoToPage)buttonAction).TargetPageId, ct),

            var t when t == ButtonActionType.CloseMessage =>
                closeDialogAction.Invoke(ct),

            var t when t == ButtonActionType.LogClick =>
                SendButtonClickEvent(eventService, triggerId, ((LogClick)buttonAction).Value, logger, ct),

            var t when t == ButtonActionType.RequestImmediateDataFlush =>
                eventService.FlushEvents(ct),

            var t when t == ButtonActionType.None =>
                Task.CompletedTask,

            _ => throw new ArgumentOutOfRangeException(
                nameof(buttonAction),
                $"Element's action type is of unknown value: `{buttonAction.ActionType}`."),
        };
    }

    /// <summary>
    /// Records closing the dialog as a button click with the fixed Close Message ID. It therefore
    /// has the same service requirement and blank-trigger skip as any button click.
    /// </summary>
    public static Task SendMessageCloseEvent(
        this ModalDialogMessage modalDialogMessage,
        ILogger? logger,
        CancellationToken ct)
    {
        return SendButtonClickEvent(modalDialogMessage, CloseMessageButtonId, logger, ct);
    }

    /// <summary>
    /// Shared by the public button-click path and by LogClick actions. The trigger ID is checked
    /// before the button ID, so when both are blank only the trigger skip is logged. The event
    /// carries the single trigger ID in a one-element array.
    /// </summary>
    private static async Task SendButtonClickEvent(
        IEventService eventService,
        string? triggerId,
        string? buttonId,
        ILogger? logger,
        CancellationToken ct)
    {
        if (string.IsNullOrWhiteSpace(triggerId))
        {
            logger?.LogInformation("No trigger ID is provided, skipping event sending: in-app message button click");
            return;
        }

        if (string.IsNullOrWhiteSpace(buttonId))
        {
            logger?.LogInformation("No button ID is provided, skipping event sending: in-app message button click");
            return;
        }

        logger?.LogInformation(
            "Sending Braze event: in-app message button click | trigger={TriggerId} | button={ButtonId}",
            triggerId,
            buttonId);

        await eventService.SendEvent(
            EventName.InAppMessageButtonClick,
            new InAppMessageButtonClickEventData { TriggerIds = new[] { triggerId }, ButtonId = buttonId },
            ct);
    }

    /// <summary>
    /// The NotNull attribute tells the compiler that the argument is non-null once this method
    /// returns, which lets callers use EventService afterwards without null warnings.
    /// </summary>
    private static void ThrowIfNoService(
        [System.Diagnostics.CodeAnalysis.NotNull]
        IEventService? eventService)
    {
        if (eventService is null)
        {
            throw new BrazeOperationException("Unable to send Braze event because EventService is not provided!");
        }
    }
}
