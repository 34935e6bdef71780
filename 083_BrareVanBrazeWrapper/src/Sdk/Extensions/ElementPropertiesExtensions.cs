/*
 * Reads parsed element properties into typed results: the button actions an element triggers on
 * click, lists of unsupported or malformed click events, the modal display type and the background
 * image. Click events from every handler are flattened in order and mapped through ToButtonAction;
 * an event it cannot map is dropped from GetActions and can instead be reported by the diagnostic
 * getters.
 */
using System.Diagnostics.CodeAnalysis;

using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

internal static class ElementPropertiesExtensions
{
    /// <summary>
    /// Events that ToButtonAction maps to null are filtered out by OfType, so an element whose
    /// events are all unusable gets an empty array.
    /// </summary>
    public static ButtonAction[] GetActions(this ElementProperties properties) =>
        properties
            .OnClickContract
            .SelectMany(handler => handler.Events)
            .Select(ToButtonAction)
            .OfType<ButtonAction>()
            .ToArray();

    public static string[] GetUnsupportedEventTypes(this ElementProperties properties) => properties
        .OnClickContract
        .SelectMany(handler => handler.Events)
        .Select(scriptEvent => scriptEvent.EventType)
        .Where(eventType => IsSupportedEventType(eventType) is false)
        .ToArray();

    /// <summary>
    /// A REDIRECT counts as malformed when its value is not an absolute URI or its action is
    /// neither REDIRECT_TO_URL nor DEEP_LINK.
    /// </summary>
    public static ScriptEvent[] GetMalformedRedirectEvents(this ElementProperties properties) => properties
        .OnClickContract
        .SelectMany(handler => handler.Events)
        .Where(scriptEvent => scriptEvent.EventType == "REDIRECT" && ToRedirectAction(scriptEvent) is null)
        .ToArray();

    public static ScriptEvent[] GetMalformedLogClickEvents(this ElementProperties properties) => properties
        .OnClickContract
        .SelectMany(handler => handler.Events)
        .Where(scriptEvent => scriptEvent.EventType == "LOG_CLICK" && string.IsNullOrEmpty(scriptEvent.Value))
        .ToArray();

    public static ScriptEvent[] GetMalformedGoToPageEvents(this ElementProperties properties) => properties
        .OnClickContract
        .SelectMany(handler => handler.Events)
        .Where(scriptEvent => scriptEvent.EventType == "GO_TO_PAGE" && string.IsNullOrEmpty(scriptEvent.Value))
        .ToArray();

    /// <summary>
    /// Only the exact string "fullscreen" gives Fullscreen; any other value, including null, gives
    /// Modal.
    /// </summary>
    public static InAppModalType GetDisplayType(this ElementProperties properties) => properties.DisplayType switch
    {
        "fullscreen" => InAppModalType.Fullscreen,

        _ => InAppModalType.Modal,
    };

    /// <summary>
    /// A URI is returned only when the payload is enabled and its source is a non-empty absolute
    /// URI; otherwise null.
    /// </summary>
    public static Uri? GetBackgroundImageSource(this ElementProperties properties) =>
        properties.BackgroundImagePayload switch
        {
            { IsEnabled: true, Source: { Length: > 0 } source } when Uri.TryCreate(source, UriKind.Absolute, out var uri) => uri,

            _ => null,
        };

    [SuppressMessage("Style", "IDE0072:Add missing cases", Justification = "Compiler assures all event types are handled using existing pattern matching")]
    private static ButtonAction? ToButtonAction(ScriptEvent scriptEvent) => scriptEvent.EventType switch
    {
        "REDIRECT" => ToRedirectAction(scriptEvent),

        "LOG_CLICK" when string.IsNullOrEmpty(scriptEvent.Value) is false
            => new LogClick { Value = scriptEvent.Value },

        "CLOSE_MESSAGE" => new CloseMessage(),

        "REQUEST_IMMEDIATE_DATA_FLUSH" => new RequestImmediateDataFlush(),

        "GO_TO_PAGE" when string.IsNullOrEmpty(scriptEvent.Value) is false
            => new GoToPage { TargetPageId = scriptEvent.Value },

        _ => null,
    };

    [SuppressMessage("Style", "IDE0072:Add missing cases", Justification = "Unsupported redirect actions are ignored")]
    private static ButtonAction? ToRedirectAction(ScriptEvent scriptEvent)
    {
        if (Uri.TryCreate(scriptEvent.Value, UriKind.Absolute, out var uri) is false)
        {
            return null;
        }

        return scriptEvent.Action switch
        {
            "REDIRECT_TO_URL" => new RedirectToUrl { ActionTarget = uri },
            "DEEP_LINK" => new DeepLink { ActionTarget = uri },

            _ => null,
        };
    }

    private static bool IsSupportedEventType(string eventType) => eventType switch
    {
        "REDIRECT" => true,
        "LOG_CLICK" => true,
        "CLOSE_MESSAGE" => true,
        "REQUEST_IMMEDIATE_DATA_FLUSH" => true,
        "GO_TO_PAGE" => true,

        _ => false,
    };
}
