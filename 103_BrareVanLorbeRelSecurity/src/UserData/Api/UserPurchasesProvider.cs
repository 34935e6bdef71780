/*
 * Loads the user's purchases and maps the HTTP outcome to one of three UserPurchasesResult states:
 * failed, not ready yet, or ready with a purchase list.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Security.Contracts.UserData;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal class UserPurchasesProvider : IUserPurchasesProvider
{
    private readonly ILogger<UserPurchasesProvider> _logger;
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public UserPurchasesProvider(ILogger<UserPurchasesProvider> logger,
        IHttpRequestProcessor httpRequestProcessor)
    {
        _logger = logger;
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<UserPurchasesResult> GetUserPurchases(CancellationToken ct)
    {
        var httpRequestCommand =
            HttpRequestCommandFactory.CreateAuthorized((ResourceUri)"v1/users/purchases", HttpMethod.Get);

        var result = await _httpRequestProcessor
            .Execute<Security.Contracts.Models.Users.Contracts.Purchases.UserPurchasesResponse>(
                httpRequestCommand, ct)
            .ConfigureAwait(false);

        // Any unsuccessful result is logged with its status code and reported as Failed, with no
        // data.
        if (!result.IsSuccess)
        {
            _logger.LogWarning("Failed to get user purchases, status code {StatusCode}", result.StatusCode);

            return UserPurchasesResult.Failed();
        }

        // A 202 Accepted means the list is still being prepared. NotReady gets the Retry-After
        // delta, which is null when the header is absent or gives a date. Every other successful
        // status yields Ready, with an empty array when the body or its list is missing.
        return result.StatusCode == System.Net.HttpStatusCode.Accepted
            ? UserPurchasesResult.NotReady(result.Headers?.RetryAfter?.Delta)
            : UserPurchasesResult.Ready(result.Data?.Data ?? Array.Empty<Security.Contracts.Models.Users.Contracts.Purchases.Purchase>());
    }
}
