/*
 * Exchanges a token's renewal token for a new Token through an unauthorized form-encoded POST to
 * the renewal endpoint. A successful response is mapped field by field into a new Token. A failed
 * one is logged and reported as Token.Empty instead of an exception, so callers must check for
 * that value.
 */
using System;
using System.Net.Http;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization.Models;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using Melranex.Logging.Abstractions;

namespace BrareVan.LorbeRel.Security
{
    internal class TokenRenewer : ITokenRenewer
    {
        private const string RenewalEndpoint = "v1/users/tokens/renew";
        private const string ParameterName = "renewToken";
        private readonly ILog _log;

        public TokenRenewer(ILog log)
        {
            _log = log;
        }

        public async Task<Token> GetRenewed(Token token, IHttpRequestProcessor httpRequestProcessor, CancellationToken ct)
        {
            // The request is created unauthorized, and the form body holds a single field,
            // renewToken, set to token.RenewalToken.
            var response = await httpRequestProcessor.Execute<TokenResponse>(
                    HttpRequestCommandFactory
                        .CreateUnauthorized(RenewalEndpoint, HttpMethod.Post)
                        .WithFormEncodedBody(body => body.AddParameter(ParameterName, token.RenewalToken)),
                    ct)
                .ConfigureAwait(false);

            if (!response.IsSuccess)
            {
                _log.Error("Could not renew token. Error: {errorType}, Code: {code}",
                    response.ErrorType, response.StatusCode);
                // Failure is returned as Token.Empty, not thrown, so the error type and status
                // code only survive in this log line.
                return Token.Empty;
            }

            // UserId from the response is not carried into the Token; only the access token,
            // renewal token and expiry are kept.
            return new Token(response.Data.Token, response.Data.RenewToken, response.Data.ExpiresAt);
        }
    }

    /// <summary>
    /// JSON shape of the renewal response. The snake_case names in the attributes map fields such
    /// as renew_token onto these properties.
    /// </summary>
    internal class TokenResponse
    {
        [JsonPropertyName("user_id")]
        public int UserId { get; set; }

        [JsonPropertyName("expires_at")]
        public DateTimeOffset ExpiresAt { get; set; }
        [JsonPropertyName("token")]
        public string Token { get; set; }
        [JsonPropertyName("renew_token")]
        public string RenewToken { get; set; }
    }
}
