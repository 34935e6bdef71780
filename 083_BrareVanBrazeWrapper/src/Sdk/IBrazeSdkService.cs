using BrareVan.BrazeWrapper.Models.Responses.Data;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk;

/// <summary>
/// Core interface for the Braze SDK, responsible for managing the lifecycle of user sessions
/// and coordinating synchronization across messaging, triggers, and cards..
/// </summary>
public interface IBrazeSdkService
{
    /// <summary>
    /// Provides access to event services.
    /// </summary>
    public IBrazeEventService Events { get; }
    
    /// <summary>
    /// Initializes a new Braze session for the specified user.
    /// </summary>
    /// <remarks>
    /// This method generates a unique session ID and configures the SDK context. 
    /// It serves as the primary entry point for starting a user-specific lifecycle within the SDK.
    /// </remarks>
    Task InitializeSession(string apiKey, Uri sdkBaseUri, string? externalUserId, CancellationToken ct);
    
    /// <summary>
    /// Initializes a new Braze session for the specified user.
    /// </summary>
    /// <remarks>
    /// This method generates a unique session ID and configures the SDK context. 
    /// It serves as the primary entry point for starting a user-specific lifecycle within the SDK.
    /// </remarks>
    Task InitializeSession(string apiKey, Uri sdkBaseUri, string? externalUserId, UserAttributes userAttributes, CancellationToken ct);
    
    /// <summary>
    /// Terminates the active Braze session.
    /// </summary>
    /// <remarks>
    /// Performs a final synchronization of pending data and clears the internal session state.<br/>
    /// This should be called when the user logs out or the application is closing.
    /// </remarks>
    Task TerminateSession(CancellationToken ct);

    /// <summary>
    /// Triggers immediate priority synchronization of content cards.
    /// </summary>
    /// <remarks>
    /// This method refreshes cached cards with the results from any pending synchronization requests.
    /// </remarks>
    void ForceRefreshContentCards();

    /// <summary>
    /// Registers the installation with Braze and initializes session-triggered automation configurations.
    /// </summary>
    /// <remarks>
    /// This method sends the "install" custom event and fetches any automation configurations
    /// tied to session start. Call once when the application launches, before <see cref="InitializeSession"/>.
    /// </remarks>
    Task ApplicationInitialized(CancellationToken ct);

    /// <summary>
    /// Immediately subscribes to push notifications.
    /// </summary>
    Task SubscribeToPushNotifications(CancellationToken ct);

    /// <summary>
    /// Immediately unsubscribes from push notifications.
    /// </summary>
    Task UnsubscribeFromPushNotifications(CancellationToken ct);
}
