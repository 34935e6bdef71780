/*
 * Asks the backend for the signed-in user's multi-factor authentication status with an authorized
 * GET and returns it, falling back to Disabled when the request does not succeed. The small result
 * class binds the JSON "status" field.
 */
using System;
using System.Net.Http;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.UserData;

internal class MfaInformationProvider : IMfaInformationProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public MfaInformationProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<MultiFactorAuthenticationStatus> GetMfaAuthenticationStatus()
    {
        var httpRequest =
            HttpRequestCommandFactory.CreateAuthorized(
                    (ResourceUri)"v1/users/oauth/mfa/status",
                    HttpMethod.Get)
                .WithErrorResponse();

        // Execute deserializes the body into MultiFactorAuthenticationStatusResult, so the JSON
        // status must map onto the enum.
        var result = await _httpRequestProcessor
            .Execute<MultiFactorAuthenticationStatusResult>(httpRequest)
            .ConfigureAwait(false);

        // Data is read only when IsSuccess is true, so a failed result's Data is never
        // dereferenced.
        return result.IsSuccess
            ? result.Data.Status
            : MultiFactorAuthenticationStatus.Disabled;  // HTTP failures default to disabled
    }
}

internal class MultiFactorAuthenticationStatusResult
{
    [JsonPropertyName("status")]
    public MultiFactorAuthenticationStatus Status { get; set; }
}
