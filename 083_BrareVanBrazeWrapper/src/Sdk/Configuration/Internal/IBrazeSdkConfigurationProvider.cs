/*
 * Provides the current BrazeConfiguration. Initialize sets it up from an API key, base URI,
 * optional user id and session id, and UpdateSessionId changes the session.
 */
namespace BrareVan.BrazeWrapper.Sdk.Configuration.Internal;

internal interface IBrazeSdkConfigurationProvider
{
    public BrazeConfiguration GetConfiguration();
    public Task Initialize(string apiKey, Uri sdkBaseUri, string? externalUserId, Guid sessionId, CancellationToken ct);
    public void UpdateSessionId(Guid sessionId);
}
