using System.Net.Http;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Security.Contracts.Messages;
using LorbeRel.Infrastructure.Api;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;

/// <summary>
/// Asks the API for the broker credentials of an app user id (valid for expires_in seconds), and revokes them.
/// </summary>
internal sealed class NotificationCenterApiClient(IHttpRequestProcessor httpRequestProcessor) : INotificationCenterApiClient
{
    private const string TokensUrl = "v1/notifications/tokens";

    public async Task<OptIn?> GetOptInData(string uniqueAppUserId, CancellationToken ct)
    {
        var command = HttpRequestCommandFactory.CreateAuthorized((ResourceUri)TokensUrl, HttpMethod.Post)
            .WithObjectBody(new TokenRequest(uniqueAppUserId))
            .WithErrorResponse();
        var result = await httpRequestProcessor.Execute<TokenContract>(command, ct).ConfigureAwait(false);
        if (result.Data is not { } token)
        {
            return null;
        }

        var issuedAt = DateTime.UtcNow;
        return new OptIn
        {
            Endpoint = new Uri(token.Endpoint), UserName = token.Username, Password = token.Password, AppUserId = uniqueAppUserId,
            IssuedAt = issuedAt, ExpiresAt = issuedAt.AddSeconds(token.ExpiresIn),
        };
    }

    public Task TryRevokeToken(string appUserId) => httpRequestProcessor.Execute(
        HttpRequestCommandFactory.CreateAuthorized((ResourceUri)$"{TokensUrl}/{appUserId}", HttpMethod.Delete).WithErrorResponse());

    private sealed record TokenRequest([property: JsonPropertyName("app_user_id")] string AppUserId);

    private sealed class TokenContract
    {
        [JsonPropertyName("endpoint")] public string Endpoint { get; set; } = string.Empty;
        [JsonPropertyName("username")] public string Username { get; set; } = string.Empty;
        [JsonPropertyName("password")] public string Password { get; set; } = string.Empty;
        [JsonPropertyName("expires_in")] public int ExpiresIn { get; set; }
    }
}
