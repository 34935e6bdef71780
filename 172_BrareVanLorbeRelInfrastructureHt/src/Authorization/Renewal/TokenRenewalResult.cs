/*
 * Outcome of one renewal call, which TokenService branches on. Success needs a valid token, no
 * error and a status other than 400 or 404.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models;
using System.Net;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization.Renewal;

internal sealed class TokenRenewalResult
{
    public bool Success => Token.IsValid && Error == ErrorType.NoError && !IsExpiredOrInvalid;

    public Token Token { get; }

    public ErrorType Error { get; }

    public bool IsExpiredOrInvalid { get; }

    public TokenRenewalResult(Token token, ErrorType error, HttpStatusCode? statusCode)
    {
        Token = token;
        Error = error;
        // A 400 or 404 status marks the renewal token as rejected, and TokenService then clears
        // storage instead of treating the failure as transient.
        IsExpiredOrInvalid = statusCode is HttpStatusCode.BadRequest or HttpStatusCode.NotFound;
    }
}
