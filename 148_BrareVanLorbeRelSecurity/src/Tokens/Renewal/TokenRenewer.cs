/*
 * Sends the renewal token as a form-encoded POST without authorization to the renewal endpoint. It
 * turns the HTTP result into a TokenRenewalResult, using Token.Empty when no body data came back.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Tokens.Renewal.Models;

namespace BrareVan.LorbeRel.Security.Tokens.Renewal;

internal class TokenRenewer : ITokenRenewer
{
    private const string RenewalEndpoint = "v1/users/tokens/renew";
    private const string ParameterName = "renewToken";
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public TokenRenewer(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<TokenRenewalResult> GetRenewed(Token token, CancellationToken ct)
    {
        var command = HttpRequestCommandFactory.CreateUnauthorized(RenewalEndpoint, HttpMethod.Post)
            .WithIdempotency(GetIdempotencyKeyFromToken(token))
            .WithFormEncodedBody(body => { body.AddParameter(ParameterName, token.RenewalToken); })
            .WithDomainRotationOnStatusCodes(new[] { HttpStatusCode.TooManyRequests });

        var result = await _httpRequestProcessor.Execute<TokenResponse>(command, ct).ConfigureAwait(false);

        return CreateResult(result);
    }

    /// <summary>
    /// Derives a stable idempotency key. The SHA-256 of the UTF-8 renewal token is 32 bytes, and
    /// its first 16 fill a Guid. Repeated requests with the same renewal token therefore carry the
    /// same key, while different tokens almost surely get different keys.
    /// </summary>
    private static Guid GetIdempotencyKeyFromToken(Token token)
    {
        var hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(token.RenewalToken));
        var bytes = hash.Take(16).ToArray();
        return new Guid(bytes);
    }

    private static TokenRenewalResult CreateResult(HttpRequestResult<TokenResponse> result)
    {
        // Missing response data becomes Token.Empty, which is not valid, so Success stays false
        // even when no error is reported.
        return new TokenRenewalResult(
            (result.Data is null) ? Token.Empty : new Token(result.Data.Token, result.Data.RenewToken, result.Data.ExpiresAt),
            result.ErrorType,
            result.StatusCode);
    }
}
