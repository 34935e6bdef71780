using BrareVan.LorbeRel.Security.Contracts.Messages;

namespace LorbeRel.Infrastructure.Api;

/// <summary>
/// The notification-center API: MQTT credentials (opt-in) for an app user id, and their revocation.
/// </summary>
public interface INotificationCenterApiClient
{
    Task<OptIn?> GetOptInData(string uniqueAppUserId, CancellationToken ct);

    Task TryRevokeToken(string appUserId);
}
