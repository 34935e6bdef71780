/*
 * Requests the user's service credentials with an authorized GET. It repackages the processor
 * result as a ServicesCredentialsApiResponse with the credentials, error type, status code and
 * success flag, and leaves the handling of failure to the caller.
 */
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.UserData.Models;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal class UserCredentialsProvider : IUserCredentialsProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public UserCredentialsProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<ServicesCredentialsApiResponse> GetUserServicesCredentials(CancellationToken ct)
    {
        var httpRequestCommand = HttpRequestCommandFactory.CreateAuthorized(
            (ResourceUri)"v1/users/services/credentials", HttpMethod.Get);

        var result = await _httpRequestProcessor.Execute<ServicesCredentials>(httpRequestCommand, ct)
            .ConfigureAwait(false);

        // ServicesCredentials is not defaulted and can be null, so callers should check IsSuccess
        // before reading it.
        return new ServicesCredentialsApiResponse
        {
            ServicesCredentials = result.Data,
            ErrorType = result.ErrorType,
            StatusCode = result.StatusCode,
            IsSuccess = result.IsSuccess
        };
    }
}
