/*
 * String constants for in-app message scripts: event type names, the two redirect action kinds,
 * and the fullscreen display type.
 */
namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;

internal static class ScriptConstants
{
    public const string RedirectEventType = "REDIRECT";
    public const string LogClickEventType = "LOG_CLICK";
    public const string CloseMessageEventType = "CLOSE_MESSAGE";
    public const string RequestImmediateDataFlushEventType = "REQUEST_IMMEDIATE_DATA_FLUSH";
    public const string GoToPageEventType = "GO_TO_PAGE";

    /// <summary>
    /// These action values differ from the event types above; REDIRECT_TO_URL is not the REDIRECT
    /// event string.
    /// </summary>
    public const string RedirectAction = "REDIRECT_TO_URL";
    public const string DeepLinkAction = "DEEP_LINK";

    /// <summary>
    /// Lower-case, unlike every other constant here.
    /// </summary>
    public const string FullscreenDisplayType = "fullscreen";
}
