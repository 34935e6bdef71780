/*
 * Holds one renewal response's token, error kind and HTTP status. Success needs a valid token, no
 * error and no 400 or 404 status, since those two statuses mark the token as expired or invalid.
 */
using System.Net;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models;

namespace BrareVan.LorbeRel.Security.Tokens.Renewal;

internal sealed class TokenRenewalResult
{
    public TokenRenewalResult(Token token, ErrorType error, HttpStatusCode? statusCode)
    {
        Token = token;
        Error = error;
        StatusCode = statusCode;
    }

    public bool Success => Token.IsValid && Error == ErrorType.NoError && !IsExpiredOrInvalid;

    public Token Token { get; }

    public ErrorType Error { get; }

    public HttpStatusCode? StatusCode { get; }

    public bool IsExpiredOrInvalid => StatusCode is HttpStatusCode.BadRequest or HttpStatusCode.NotFound;
}
