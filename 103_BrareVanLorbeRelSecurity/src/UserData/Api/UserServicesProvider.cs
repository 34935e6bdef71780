/*
 * Requests the user's services with an authorized GET and wraps them with the error type, status
 * code and success flag in a UserServicesApiResponse.
 */
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Security.UserData.Contracts;
using BrareVan.LorbeRel.Security.UserData.Models;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal class UserServicesProvider : IUserServicesProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public UserServicesProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<UserServicesApiResponse> GetUserServices(CancellationToken ct)
    {
        var httpRequestCommand =
            HttpRequestCommandFactory.CreateAuthorized((ResourceUri)"v1/users/services", HttpMethod.Get);

        var result = await _httpRequestProcessor.Execute<UserService[]>(httpRequestCommand, ct)
            .ConfigureAwait(false);

        // A missing payload becomes an empty array, so UserServices is non-null even when
        // IsSuccess is false. An empty list therefore means nothing on its own without checking
        // the flag.
        return new UserServicesApiResponse
        {
            UserServices = result.Data ?? Array.Empty<UserService>(),
            ErrorType = result.ErrorType,
            StatusCode = result.StatusCode,
            IsSuccess = result.IsSuccess
        };
    }
}
