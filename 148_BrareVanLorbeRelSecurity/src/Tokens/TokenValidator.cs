/*
 * Asks the server, through an authorized GET to the validation endpoint, whether the current
 * access token is still accepted.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Exceptions;

namespace BrareVan.LorbeRel.Security.Tokens;

internal class TokenValidator : ITokenValidator
{
    private const string ValidateTokenEndpoint = "v1/users/tokens/validate";
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public TokenValidator(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<bool> IsCurrentTokenValid(CancellationToken ct)
    {
        var command = HttpRequestCommandFactory.CreateAuthorized(ValidateTokenEndpoint, HttpMethod.Get);

        var response = await _httpRequestProcessor.Execute(command, ct).ConfigureAwait(false);

        // A success response gives true and an unauthorized response gives false. A null response
        // or any other error is thrown, so a network failure is not mistaken for an invalid token.
        if (response is not null)
        {
            if (response.IsSuccess)
            {
                return true;
            }

            if (response.IsUnauthorized)
            {
                return false;
            }
        }

        throw new TokenValidationException(
            $"Could not check the validity of the current token: {response?.ErrorType}", (int)(response?.ErrorType ?? default));
    }
}
