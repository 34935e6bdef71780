/*
 * Public event API grouped by message kind. Each method sends one event identified by a trigger,
 * campaign or card id, or a custom event identified by name, and returns a Task the caller can
 * await.
 */
namespace BrareVan.BrazeWrapper.Sdk;

public interface IBrazeEventService
{
    // IAM
    Task SendInAppMessageImpressionEvent(string triggerId, CancellationToken ct);
    /// <summary>
    /// buttonId identifies the button within the in-app message identified by triggerId.
    /// </summary>
    Task SendInAppMessageButtonClickEvent(string triggerId, string buttonId, CancellationToken ct);
    
    // Slide-up
    Task SendSlideUpMessageClickEvent(string triggerId, CancellationToken ct);
    
    // Push
    Task SendPushClickEvent(string campaignId, CancellationToken ct);
    /// <summary>
    /// actionId identifies the action within the push campaign.
    /// </summary>
    Task SendPushClickActionEvent(string campaignId, string actionId, CancellationToken ct);
    
    // Content Cards
    Task SendContentCardImpressionEvent(string cardId, CancellationToken ct);
    Task SendContentCardDismissalEvent(string cardId, CancellationToken ct);
    Task SendContentCardControlImpressionEvent(string cardId, CancellationToken ct);
    Task SendContentCardClickEvent(string cardId, CancellationToken ct);
    
    // Custom events
    Task SendCustomEvent(string customEventName, CancellationToken ct);
    /// <summary>
    /// This overload carries extra data with the named event, while the other overload sends the
    /// name alone.
    /// </summary>
    Task SendCustomEvent(string customEventName, object customEventData, CancellationToken ct);
}
