/*
 * Requests the current user with an authorized GET and repackages the processor result as a
 * CurrentUserApiResponse. That response carries the user, error type, status code and success
 * flag. Failure is not handled here, so callers decide from IsSuccess and ErrorType.
 */
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.UserData.Models;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal class CurrentUserProvider : ICurrentUserProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public CurrentUserProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<CurrentUserApiResponse> GetCurrentUser(CancellationToken ct)
    {
        var httpRequestCommand =
            HttpRequestCommandFactory.CreateAuthorized((ResourceUri)"v1/users/current", HttpMethod.Get);

        var result = await _httpRequestProcessor.Execute<User>(httpRequestCommand, ct)
            .ConfigureAwait(false);

        // User is copied as it comes and is null when the request produced no data.
        return new CurrentUserApiResponse
        {
            User = result.Data,
            ErrorType = result.ErrorType,
            StatusCode = result.StatusCode,
            IsSuccess = result.IsSuccess
        };
    }
}
