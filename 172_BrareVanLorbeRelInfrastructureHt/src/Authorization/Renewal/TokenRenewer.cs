/*
 * Renews a token by posting its renewal token as a form field to the renewal endpoint, sending no
 * authorization. The HTTP result is then wrapped in a TokenRenewalResult. The request carries an
 * idempotency key derived from the renewal token, so repeated attempts with the same renewal token
 * share one key. A response without data becomes Token.Empty, which fails the Success check.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models;
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization.Renewal;

internal class TokenRenewer : ITokenRenewer
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    private const string RenewalEndpoint = "v1/users/tokens/renew";
    private const string ParameterName = "renewToken";

    public TokenRenewer(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<TokenRenewalResult> GetRenewed(Token token, CancellationToken ct)
    {
        var command = HttpRequestCommandFactory
            .CreateUnauthorized(RenewalEndpoint, HttpMethod.Post)
            .WithIdempotency(GetIdempotencyKeyFromToken(token))
            .WithFormEncodedBody(o => o.AddParameter(ParameterName, token.RenewalToken));

        var result = await _httpRequestProcessor.Execute<Models.TokenResponse>(command, ct)
            .ConfigureAwait(false);

        return CreateResult(result);
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of the renewal token with SHA-256 and keeps the first 16 of the 32
    /// hash bytes as a Guid. Equal renewal tokens therefore always give the same key.
    /// </summary>
    private static Guid GetIdempotencyKeyFromToken(Token token)
    {
        byte[] hashBytes;

        using (var sha256 = SHA256.Create())
        {
            hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(token.RenewalToken));
        }

        var bytes = hashBytes.Take(16).ToArray();
        return new Guid(bytes);
    }

    private static TokenRenewalResult CreateResult(HttpRequestResult<Models.TokenResponse> result)
    {
        return new TokenRenewalResult(
            result.Data == null
                ? Token.Empty
                : new Token(result.Data.Token, result.Data.RenewToken, result.Data.ExpiresAt),
            result.ErrorType, result.StatusCode);
    }
}
